/*
 * Marks a planet button as selected: it follows Game's current-planet name and shows m_active when
 * that name equals m_strPlanetName, and m_notActive otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Button))]
    public class PlanetSelector : MonoBehaviour
    {
        public string m_strPlanetName;
        public Sprite m_active;
        public Sprite m_notActive;

        // Use this for initialization
        void Start()
        {
            // The init call sets the right sprite at once, before any change happens.
            Game.Instance.m_strCurrPlanet.AddListener(OnChangeCurrPlanet, true);
        }

        void OnDestroy()
        {
            Game.Instance.m_strCurrPlanet.RemoveListener(OnChangeCurrPlanet);
        }

        void OnChangeCurrPlanet(string strName)
        {
            if (strName == m_strPlanetName)
                GetComponent<Button>().image.sprite = m_active;
            else
                GetComponent<Button>().image.sprite = m_notActive;
        }
    }
}
