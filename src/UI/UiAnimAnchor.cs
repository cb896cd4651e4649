/*
 * Keeps a static registry from anchor name to world position, with z set to 0, which other code
 * reads through GetPos. Each named anchor registers in Start, and anchors with m_bUpdate rewrite
 * their entry after every frame's movement.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
    public class UiAnimAnchor : MonoBehaviour
    {
        /// <summary>
        /// Shared by every anchor in every scene; a later anchor with the same name replaces the
        /// earlier entry.
        /// </summary>
        public static Dictionary<string, Vector3> m_arElements = new Dictionary<string, Vector3>();

        public string m_strName;

        public bool m_bUpdate;
        public bool m_bIsUi;

        /// <summary>
        /// Returns false and a zero vector for unknown names instead of throwing.
        /// </summary>
        public static bool GetPos(string strName, out Vector3 pos)
        {
            if (!m_arElements.ContainsKey(strName))
            {
                pos = Vector3.zero;
                return false;
            }

            pos = m_arElements[strName];
            return true;
        }

        // Use this for initialization
        void Start()
        {
            // Anchors with an empty name never register.
            if (m_strName.Length > 0)
            {
                Vector3 vPos = Vector3.zero;

                // UI elements are at screen points and are converted with ScreenToWorldPoint; other
                // objects keep their transform position.
                if (!m_bIsUi)
                    vPos = transform.position;
                else
                    vPos = Camera.main.ScreenToWorldPoint(transform.position);

                if(m_arElements.ContainsKey(m_strName))
                {
                    // Subtracting z moves the point onto z 0; for example, (3, 2, -10) becomes (3,
                    // 2, 0).
                    m_arElements[m_strName] = vPos - new Vector3(0,0, vPos.z);
                }
                else
                {
                    m_arElements.Add(m_strName, vPos - new Vector3(0, 0, vPos.z));
                }
            }
        }


        /// <summary>
        /// LateUpdate reads the position after the frame's Update moves have been applied.
        /// </summary>
        void LateUpdate()
        {
            if (m_bUpdate && m_strName.Length > 0)
            {
                Vector3 vPos = Vector3.zero;

                if (!m_bIsUi)
                    vPos = transform.position;
                else
                    vPos = Camera.main.ScreenToWorldPoint(transform.position);

                if (m_arElements.ContainsKey(m_strName))
                {
                    m_arElements[m_strName] = vPos - new Vector3(0, 0, vPos.z);
                }
                else
                {
                    m_arElements.Add(m_strName, vPos - new Vector3(0, 0, vPos.z));
                }
            }
        }
    }
}
