/*
 * Fills the attached Text with the application's version string when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Text))]
    public class ShowVersionText : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Text>().text = Application.version;
        }
    }
}
