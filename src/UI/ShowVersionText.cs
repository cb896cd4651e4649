using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Text))]
    public class ShowVersionText : MonoBehaviour
    {
        public ShowVersionText()
        {
        }

        void Start()
        {
            // Shows the application version string set in the player settings.
            GetComponent<Text>().text = Application.version;
        }
    }
}
