/*
 * Button callback that opens the given URL through Application.OpenURL.
 */
using UnityEngine;

namespace UI
{
    public class SocialBtn : MonoBehaviour
    {
        public void OnOpenUrl(string strUrl)
        {
            Application.OpenURL(strUrl);
        }
    }
}
