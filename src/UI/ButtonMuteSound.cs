/*
 * Toggles all game audio and stores the choice in the PlayerPrefs key "sound", which defaults to
 * on. Start reads it, and each click flips it, pauses and mutes the AudioListener, writes the
 * value, swaps the sprite and saves the preferences.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[RequireComponent (typeof(Button))] 
	public class ButtonMuteSound : MonoBehaviour
	{
		public Sprite m_on;
		public Sprite m_off;

		private bool m_bEnable = true;


		// Use this for initialization
		void Start () {
			// Any non-zero stored value counts as on.
			m_bEnable = !(PlayerPrefs.GetInt("sound", 1) == 0);
			UpdateState();

			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		void OnDestroy() {
			GetComponent<Button>().onClick.RemoveListener(OnClick);
		}

		void OnClick() {
			m_bEnable = !m_bEnable;
			UpdateState();

			// UpdateState has already written the key; this call commits it to storage.
			PlayerPrefs.Save();
		}

		private void UpdateState () {
			AudioListener.pause = !m_bEnable;
			AudioListener.volume = m_bEnable ? 1.0f : 0.0f;
			PlayerPrefs.SetInt("sound", m_bEnable ? 1 : 0);

			if(m_bEnable) {
				GetComponent<Button>().image.sprite = m_on;
			} else {
				GetComponent<Button>().image.sprite = m_off;
			}
		}


	}
}
