/*
 * Shows the collected princes of the current planet in a Text, polls the count every frame and,
 * when it changes, briefly enlarges the font.
 */
using UnityEngine;
using System.Collections;

namespace UI
{
    public class PrincesView : MonoBehaviour
    {
        UnityEngine.UI.Text m_text;
        int m_iStartFontSize;
        /// <summary>
        /// Holds the last count seen by Update; because it starts at 0, any nonzero count animates
        /// on the first frame.
        /// </summary>
        int m_iCurrCount;

        void OnEnable()
        {
            // On enable the text is set directly, without the grow animation.
            GetComponent<UnityEngine.UI.Text>().text = Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces.ToString();
        }

        void Start()
        {
            m_text = GetComponent<UnityEngine.UI.Text>();
            m_iStartFontSize = m_text.fontSize;
        }

        void OnDestroy()
        {
        }

        void Update()
        {
            if (Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces != m_iCurrCount)
            {
                m_iCurrCount = Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces;
                OnChangePrinces(Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces);
            }
        }

        void OnChangePrinces(int iNewCount)
        {
            if (!gameObject.activeInHierarchy)
                return;

            m_text.text = iNewCount.ToString();
            StartCoroutine(AnimatePrinces());
        }

        IEnumerator AnimatePrinces()
        {
            // The font jumps 20 points and then shrinks by one each physics step, so it is back to
            // normal after 20 steps.
            m_text.fontSize = m_iStartFontSize + 20;

            while(true)
            {
                m_text.fontSize -= 1;

                if (m_text.fontSize <= m_iStartFontSize)
                    break;

                yield return new WaitForFixedUpdate();
            }

            m_text.fontSize = m_iStartFontSize;
        }
    }
}
