/*
 * Toggles a menu by playing the MenuShow or HideShow animation clip, alternating on each call and
 * starting with MenuShow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class UpperMenu : MonoBehaviour
    {
        public Transform m_menuDlg;
        public Transform m_menuBtn;

        bool m_bActiveMenu;

        public void SwitchMenuState()
        {
            if(!m_bActiveMenu)
                GetComponent<Animation>().Play("MenuShow");
            else
                GetComponent<Animation>().Play("HideShow");

            m_bActiveMenu = !m_bActiveMenu;
        }
    }
}
