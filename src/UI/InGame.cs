/*
 * Runs the Build scene HUD: pause toggling, restart with occasional interstitial ads, exit to the
 * planet screen, ability use, screenshot sharing, leaderboards and the results panel on tower
 * success. Start pauses game data, clears ability cooldowns and records the gold held on entry;
 * restart resets gold to that amount and the results panel shows the gain above it. Level loads
 * requested through m_onNeedLoadLevel go through the loading screen while this object listens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace UI
{
	public class InGame : MonoBehaviour
	{
		public Button m_endBuildBtn;
		public RectTransform m_pauseDlg;
		public RectTransform m_crushDlg;
		public RectTransform m_compliteDlg;
		public Text m_goldsAdd;
		public Text m_hpAdd;
		public Text m_towerHeight;
		public GameLogic m_logic;
		public LoadingScreen m_loadingScreen;
		public Transform m_abilitiesDlg;
		public Transform m_abilitiesDlgOv;

		bool m_bSuccessBuild;
		int m_iBeginGoldsCount;
		
		public void OnPressEndBuild()
		{
			m_endBuildBtn.gameObject.SetActive(false);
		}

		/// <summary>
		/// Static, so the restart counters persist across Build scene reloads.
		/// </summary>
		static int s_iAddIteration = 1;
		static int s_iAdsShowCount = 3;
		
		public void OnRestart()
		{
			// When GoogleMobileAd is initialized an ad shows on every fourth restart (3, 2, 1, 0,
			// then -1 triggers and the counter returns to 3). Otherwise the counter resets to 2,
			// then 4, then 6, so the gaps between triggers grow and no ad is shown.
			s_iAdsShowCount--;
			if (s_iAdsShowCount < 0)
			{
				s_iAdsShowCount = 2 * s_iAddIteration;
				s_iAddIteration++;
				
				if (GoogleMobileAd.IsInited)
				{
					s_iAdsShowCount = 3;
					GoogleMobileAd.ShowInterstitialAd();
				}
				RestartLevel();
			}
			else
			{
				RestartLevel();
			}
		}

		void RestartLevel()
		{
			// Restores the gold held on entering the scene, so gold collected in the failed
			// attempt is dropped before Build reloads.
			Game.Instance.m_iGold.Value = m_iBeginGoldsCount;
			Game.Instance.m_iCurrTowerLvl.Value = 0;
			m_abilitiesDlg.gameObject.SetActive(true);
			m_abilitiesDlgOv.gameObject.SetActive(true);
			Game.Instance.InPause = false;
			Application.LoadLevel("Build");
		}
		
		public void OnExit()
		{
			Game.Instance.InPause = false;
			// The tower is saved to the current place before the planet screen loads; the load
			// request comes back to OnNeedLoadLevel here, which hands it to the loading screen.
			WriteCompliteData();
			Game.Instance.m_onNeedLoadLevel.Invoke("Planet");
		}

		void OnNeedLoadLevel(string strLevelName)
		{
			m_loadingScreen.Load(strLevelName);
		}

		public bool OnPressUseAbility(Data.EAbilityType eAbilityTypeId)
		{
			if (Game.Instance.Data.TryUseAbility(eAbilityTypeId))
			{
				m_logic.CastAbility(eAbilityTypeId);
				return true;
			}
			return false;
		}

		// Use this for initialization
		void Start ()
		{
			Sound.MusicMngr.Instance.OnStartBuild();

			foreach(var it in Game.Instance.Data.m_playerContext.m_arAbilities)
			{
				it.m_iCooldown = 0;
			}
			Game.Instance.m_onTowerSuccess.AddListener(OnTowerSuccess);
			Game.Instance.m_onNeedLoadLevel.AddListener(OnNeedLoadLevel);
			Game.Instance.Data.Pause(true);

			m_iBeginGoldsCount = Game.Instance.m_iGold.Value;
		}

		void OnDestroy()
		{
			Game.Instance.m_onTowerSuccess.RemoveListener(OnTowerSuccess);
			Game.Instance.m_onNeedLoadLevel.RemoveListener(OnNeedLoadLevel);
			Game.Instance.Data.Pause(false);
		}

		void Update()
		{
		}

		public void OnShared()
		{
			// Stops a capture still waiting for end of frame, so one tap gives one share.
			StopAllCoroutines();
			StartCoroutine(PostScreenshot());
		}

		IEnumerator PostScreenshot()
		{
			// We should only read the screen buffer after rendering is complete
			yield return new WaitForEndOfFrame();
			
			// Create a texture the size of the screen, RGB24 format
			int width = Screen.width;
			int height = Screen.height;
			Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );

			// Read screen contents into the texture
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex.Apply();

			// Adds 6.16 to the recorded maximum height and truncates, e.g. 93.9 becomes 100; the
			// results panel uses the same formula.
			int towerHeight = (int)(Game.Instance.m_fMaxTowerHeight.Value + 6.16f);
			string strMsg = "My tower of " + towerHeight.ToString() + " meters!! #CrazyTower2";
			UM_ShareUtility.ShareMedia(strMsg, strMsg, tex);
			
			Object.Destroy( tex );
		}

		public void ShowLeadbordsUi()
		{
			// Starts connecting if needed but asks for the leaderboard UI straight away, without
			// waiting for the connection.
			if(!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected) 
			{
				SA_Singleton<UM_GameServiceManager>.Instance.Connect();
			}
			SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
		}

		public void OnShowPauseDlg()
		{
			// Once the tower has succeeded the results panel owns the screen, so the pause toggle
			// does nothing.
			if (m_bSuccessBuild)
			{
				return;
			}
			Game.Instance.InPause = !Game.Instance.InPause;
			if (Game.Instance.InPause)
			{
				m_abilitiesDlg.gameObject.SetActive(false);
				m_abilitiesDlgOv.gameObject.SetActive(false);
				m_pauseDlg.gameObject.SetActive(true);
			}
			else
			{
				m_abilitiesDlg.gameObject.SetActive(true);
				m_abilitiesDlgOv.gameObject.SetActive(true);
				m_pauseDlg.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Turns the current place into a standing tower: it starts with no stored gold, its gold
		/// multiplier is tower level + 1 (level 2 gives 3), HP, max HP and gold cap all equal the
		/// final tower HP, and each timestamp is the current moment.
		/// </summary>
		void WriteCompliteData()
		{
			var place = Game.Instance.Data.GetCurrentPlace();
			place.m_eState = EPlaceState.TOWER;
			place.m_iStateTime = Game.Instance.Data.GetMoment();
			place.m_tower = new Data.Tower();
			place.m_tower.m_iGolds = 0;
			place.m_tower.m_iGoldsGenRate = Game.Instance.Data.GetCurrentPlanet().m_iGoldGenRate;
			place.m_tower.m_iGoldMult = Game.Instance.m_iCurrTowerLvl.Value+1;
			place.m_tower.m_iHp = Game.Instance.m_iCurrTowerHp.Value;
			place.m_tower.m_iMaxHp = Game.Instance.m_iCurrTowerHp.Value;
			place.m_tower.m_iGoldsMax = Game.Instance.m_iCurrTowerHp.Value;
			place.m_tower.m_iOldGoldsGenTime = Game.Instance.Data.GetMoment();
			place.m_tower.m_iLevel = Game.Instance.m_iCurrTowerLvl.Value;
			place.m_iOldCheckTime = Game.Instance.Data.GetMoment();
		}

		void OnTowerSuccess(Block end)
		{
			m_abilitiesDlg.gameObject.SetActive(false);
			m_abilitiesDlgOv.gameObject.SetActive(false);
			m_bSuccessBuild = true;
			m_compliteDlg.gameObject.SetActive(true);
			m_hpAdd.text = Game.Instance.m_iCurrTowerHp.Value.ToString();
			// Gain is the gold now minus the gold held when Start ran, e.g. 340 - 250 shows +90.
			m_goldsAdd.text = "+" + (Game.Instance.m_iGold.Value - m_iBeginGoldsCount).ToString();
			int iCurrTowerHeight = (int)(Game.Instance.m_fMaxTowerHeight.Value + 6.16f);
			m_towerHeight.text = iCurrTowerHeight.ToString() + " m";

			// Scores and achievements are sent only while connected; otherwise they are skipped
			// for this run.
			if (SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
			{
				SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(
					"leaderboard_tower_height", iCurrTowerHeight);
			
				SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_first_time");

				if (Game.Instance.CurrPlanet == EPlanet.FIRE)
				{
					SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_mountain_king");

					Game.Instance.ShowRateDlg();
				}
			
				if (Game.Instance.CurrPlanet == EPlanet.COLD)
				{
					SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_emperor");

					Game.Instance.ShowRateDlg();
				}
			
				// Only towers above 10 m add to the running total kept in PlayerPrefs.
				if (iCurrTowerHeight > 10)
				{
					int iSumHeight = PlayerPrefs.GetInt("sumheight", 0);
					iSumHeight += iCurrTowerHeight;
					PlayerPrefs.SetInt("sumheight", iSumHeight);
					PlayerPrefs.Save();
					// Progress is the total height over 1e6 m, e.g. 50 m in total gives 0.00005; only
					// the part not yet counted is added.
					float curentProgress = SA_Singleton<UM_GameServiceManager>.Instance
							.GetAchievementProgress("achievement_persistent");
					float addProgress = iSumHeight / 1000000f;
					if (addProgress > curentProgress)
					{
						SA_Singleton<UM_GameServiceManager>.Instance
						.IncrementAchievement("achievement_persistent", addProgress - curentProgress);
					}
				}
				
				// The height checks are independent, so a 600 m tower unlocks all three, and
				// ShowRateDlg can run several times in one success, planet checks included.
				if (iCurrTowerHeight > 80)
				{
					SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_high_tower");
					
					Game.Instance.ShowRateDlg();
				}
				
				if (iCurrTowerHeight > 150)
				{
					SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_skyscraper");
					
					Game.Instance.ShowRateDlg();
				}
				
				if (iCurrTowerHeight > 500)
				{
					SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_mr._awesome"); 
					
					Game.Instance.ShowRateDlg();
				}
			}
		}
	}
}
