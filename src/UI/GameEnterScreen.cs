/*
 * Entry screen that sets up ads, crash reporting and the game-service connection, then loads the
 * Start scene once the service reports either a connection or a disconnection, so a failed sign-in
 * still lets the player in.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.CrashLog;
using UnityEngine.UI;

namespace UI
{
	public class GameEnterScreen : MonoBehaviour
	{
		private bool m_bInited;
		void Start () 
		{
			string gameId = "YOUR_UNITY_ADS_GAME_ID";
			
			if (Advertisement.isSupported && !Advertisement.isInitialized) 
			{
				Advertisement.Initialize(gameId);
			}
			if (!GoogleMobileAd.IsInited)
			{
				GoogleMobileAd.Init();
				GoogleMobileAd.LoadInterstitialAd();
			}

			CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID","","");

			UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
			UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
			m_bInited = true;
			
			SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		}

		void EnterToGame()
		{
			Debug.LogError("=========================================> " + SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate.ToString());
			Application.LoadLevel("Start");
		}

		void OnDestroy()
		{
			// The listeners are added only in Start, so they are removed only if Start ran.
			if (m_bInited)
			{
				UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
				UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
			}
		}

		void OnPlayerConnected()
		{
			EnterToGame();
		}
		
		void OnPlayerDisconnected()
		{
			EnterToGame();
		}
	}
}
