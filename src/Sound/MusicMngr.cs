/*
 * A lazily created singleton on its own object that survives scene loads. One looping source plays
 * background music, switching between the gameplay and planet tracks. A second source plays
 * one-shot clips such as button clicks.
 */
using UnityEngine;

namespace Sound
{
	public class MusicMngr : MonoBehaviour
	{
		private  static MusicMngr s_inst = null;
		public static MusicMngr Instance {
			get
			{
				if(s_inst == null)
				{
					GameObject go = new GameObject("@MusicManager");
					DontDestroyOnLoad(go);
					s_inst = go.AddComponent<MusicMngr>();
					s_inst.Init();
				}
				return s_inst;
			}
		}
		
		/// <summary>
		/// Runs once, when the singleton is created, and starts the planet track immediately.
		/// </summary>
		protected void Init ()
		{
			m_musicGamePlay = Resources.Load<AudioClip>("Sound/CT2_gameplay");
			m_musicPlanet = Resources.Load<AudioClip>("Sound/CT2_planet_original");
			m_audio = gameObject.AddComponent<AudioSource>();
			m_audioTemp = gameObject.AddComponent<AudioSource>();

			m_audio.clip = m_musicPlanet;
			m_audio.Play();
			// Looping is set after Play but still applies to the clip that is playing.
			m_audio.loop = true;

		}

		public void Play(AudioClip clip) {
			m_audioTemp.clip = clip;
			// Calling Play on the shared temporary source restarts it, so any clip still sounding
			// there is cut off.
			m_audioTemp.Play();
		}

		private AudioSource m_audio;
		private AudioSource m_audioTemp;
		private AudioClip m_musicGamePlay;
		private AudioClip m_musicPlanet;
		

		// Update is called once per frame
		void Update ()
		{
		}

		public void OnStartBuild()
		{
			// Returns early when this track is already playing, so entering another scene with the
			// same music does not restart it.
			if(m_audio.clip == m_musicGamePlay) {
				return;
			}

			m_audio.clip = m_musicGamePlay;
			m_audio.Play();
		}

		public void OnStartPlanet()
		{
			if(m_audio.clip == m_musicPlanet) {
				return;
			}

			m_audio.clip = m_musicPlanet;
			m_audio.Play();
		}
	}
	
}
