/*
 * While the game is paused and the dialog is shown, the pause button pulses its alpha; hiding the
 * dialog stops the pulse and restores the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace UI
{
    public class PauseDlg : MonoBehaviour
    {
        public Button m_pauseBtn;

        public void OnSuccessBuild()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnEnable()
        {
            if (Game.Instance.InPause)
            {
                StartCoroutine(AnimatePauseBtn());
            }
        }

        void OnDisable()
        {
            StopAllCoroutines();

            // Restores full opacity, so the button isn't left faded at whatever alpha the pulse
            // had reached.
            m_pauseBtn.image.color = Color.white;
        }

        IEnumerator AnimatePauseBtn()
        {
            yield return null;

            while (true)
            {
                // PingPong sweeps alpha from 0 to 1 and back over two seconds; for example, time
                // 1.5 gives 0.5.
                var fVal = Mathf.PingPong(Time.time, 1.0f);
                m_pauseBtn.image.color = new Color(1.0f, 1.0f, 1.0f, fVal);

                yield return null;
            }
        }
    }
}
