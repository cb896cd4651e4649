/*
 * On each press, plays one of three click clips, picked at random, through the music manager's
 * one-shot source. The clips are loaded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[RequireComponent (typeof(Button))] 
	public class ButtonSound : MonoBehaviour
	{
		private AudioClip[] m_clips = new AudioClip[3];

		// Use this for initialization
		void Start () {
			GetComponent<Button>().onClick.AddListener(OnBtnClick);
			m_clips[0] = Resources.Load<AudioClip>("Sound/click_1");
			m_clips[1] = Resources.Load<AudioClip>("Sound/click_2");
			m_clips[2] = Resources.Load<AudioClip>("Sound/click_3");

		}

		void OnDestroy() {
			GetComponent<Button>().onClick.RemoveListener(OnBtnClick);
		}

		void OnBtnClick() {
			// Going through MusicMngr.Instance creates the manager, and starts the planet music,
			// if it does not exist yet. The random index runs from 0 to 2.
			Sound.MusicMngr.Instance.Play(m_clips[Random.Range(0, m_clips.Length)]);
		}

		// Update is called once per frame
		void Update () {

		}
	}
}
