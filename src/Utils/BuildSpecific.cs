/*
 * Deactivates its GameObject at start when m_bHideIfFreeBuild is set.
 */
using UnityEngine;

namespace Utils
{
    public class BuildSpecific : MonoBehaviour
    {
        public bool m_bHideIfFreeBuild;
        public bool m_bHideIfFullBuild;

        void Start()
        {
            if (m_bHideIfFreeBuild)
                gameObject.SetActive(false);
        }
    }
}
