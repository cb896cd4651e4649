/*
 * Runs the shop screen: two tabs switch between upgrades and abilities, game data stays paused
 * while the screen exists, and a rewarded video grants 100 gold at most once per 1800 units of
 * Data.GetMoment, with the last viewing moment kept in PlayerPrefs under video_moment.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

namespace UI
{
	public class InShop : MonoBehaviour 
	{
		public Transform m_upgrades;
		public Transform m_abilities;
		public Button m_upgradeBtn;
		public Button m_abilitiesBtn;
		public LoadingScreen m_loadingScreen;
		public Button m_viewVideoBtn;
		public Transform m_videoEnable;
		public Text m_videoDisable;

		public void OnShowUpgrades()
		{
			m_upgrades.gameObject.SetActive(true);
			m_abilities.gameObject.SetActive(false);
			m_upgradeBtn.interactable = false;
			m_abilitiesBtn.interactable = true;
		}

		public void OnShowAbilities()
		{
			m_upgrades.gameObject.SetActive(false);
			m_abilities.gameObject.SetActive(true);
			m_upgradeBtn.interactable = true;
			m_abilitiesBtn.interactable = false;
		}

		public void OnBack()
		{
			m_loadingScreen.Load("Planet");
		}

		// Use this for initialization
		void Start () 
		{
			Game.Instance.Data.Pause(true);
			int iViewVideoMoment = PlayerPrefs.GetInt("video_moment", 0);
			// E.g. a last viewing at 1000 and a moment of 2500 give 1500, under 1800, so the
			// button stays off and the countdown shows the remaining 300.
			if (Game.Instance.Data.GetMoment() - iViewVideoMoment < 1800)
			{
				DisableVideoBtn();
			}
			else
			{
				m_viewVideoBtn.interactable = true;
				m_videoEnable.gameObject.SetActive(true);
				m_videoDisable.gameObject.SetActive(false);
			}
				
		}

		void DisableVideoBtn()
		{
			m_viewVideoBtn.interactable = false;
			m_videoEnable.gameObject.SetActive(false);
			m_videoDisable.gameObject.SetActive(true);
			StartCoroutine(WatchVideoCooldown());
		}
		
		IEnumerator WatchVideoCooldown()
		{
			int iViewVideoMoment = PlayerPrefs.GetInt("video_moment", 0);
			m_videoDisable.text = string.Empty;
			while (true)
			{
				// Checks once per second; the text stays empty for the first second, then shows
				// the remaining time as formatted by Time2Str.
				yield return new WaitForSeconds(1);
				if (Game.Instance.Data.GetMoment() - iViewVideoMoment > 1800)
				{
					break;
				}
				m_videoDisable.text = Game.Instance.Time2Str(1800 - (Game.Instance.Data.GetMoment() - iViewVideoMoment));
			}
			m_viewVideoBtn.interactable = true;
			m_videoEnable.gameObject.SetActive(true);
			m_videoDisable.gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			Game.Instance.Data.Pause(false);
		}

		public void OnPressWatchVideo()
		{
			if (Advertisement.IsReady()) 
			{
				Advertisement.Show("rewardedVideoZone", new ShowOptions {
					resultCallback = result => {
						// Only a fully watched video pays; a skipped or failed one changes
						// nothing, and nothing happens at all if no ad is ready.
						if(result == ShowResult.Finished) 
						{
							Game.Instance.m_iGold.Value += 100;
							PlayerPrefs.SetInt("video_moment", Game.Instance.Data.GetMoment());
							PlayerPrefs.Save();
							DisableVideoBtn();
						}
					}
				});
			}
		}	
		
		// Update is called once per frame
		void Update () 
		{
		}
	}
}
