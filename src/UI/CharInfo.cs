/*
 * Serializable record pairing a character kind with its image and display name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    [System.Serializable]
    public struct CharInfo
    {
        public ECharacter m_eType;
        public Image m_image;
        public string m_strName;
    }
}
