using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

namespace UI
{
	public class StartMenu : MonoBehaviour 
	{

		
		public LoadingScreen		m_loadingScreen;
		public Text					m_debug;

		#region unity_methods


		
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start () 
		{
			// The best kill score is fetched only if the game service is already connected when
			// the menu starts.
			if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
				OnPlayerConnected();
			}
		}//start()


		/// <summary>
		/// Raises the show every play event.
		/// </summary>
		public void OnShowEveryPlay() {

		}
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy() {
			
		}
	
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update () 
		{
			// On Android the back button arrives as Escape, so back on the main menu quits.
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				Application.Quit ();
			}//if
		}//update()

		#endregion

		#region outlets



		/// <summary>
		/// Raises the press buy full game event.
		/// </summary>
		public void OnPressBuyFullGame()
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");

		}
		/// <summary>
		/// Raises the press start event.
		/// </summary>
		public void OnPressStart()
		{
			// Scene names must match scenes added to the build settings.
			m_loadingScreen.Load("Planet");
		}//OnPressStart()
		
		
		/// <summary>
		/// Raises the press about event.
		/// </summary>
		public void OnPressAbout()
		{
			Application.LoadLevel ("About");
		}//OnPressAbout()
		
		
		/// <summary>
		/// Raises the press reset save event.
		/// </summary>
		public void OnPressResetSave()
		{
			
			try
			{
				if (File.Exists (Application.persistentDataPath + "\\save.xml"))
				{
					File.Delete(Application.persistentDataPath + "\\save.xml");
				}//if
				// Both the save file and the "save" preference are cleared; Save writes the
				// preference to disk before the quit.
				PlayerPrefs.SetString ("save", string.Empty);
				PlayerPrefs.Save();
			}
			catch(Exception )
			{
				FileStream wr = new FileStream(Application.persistentDataPath + "\\save.xml", FileMode.Create);
				wr.Close();

			}//try-catch
			
			// The game always quits after a reset, even when deleting failed.
			Application.Quit();
		}//OnPressResetSave()

		#endregion

		#region leadbords

		public void ShowLeadbordsUi()
		{
			UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		}

		public void ShowAchievementUi()
		{
			UM_GameServiceManager.Instance.ShowAchievementsUI();
		}

		void ShowPlayerPanel()
		{

		}

		void OnPlayerConnected()
		{
			Game.Instance.m_leadbordKillsCount = UM_GameServiceManager.Instance.GetCurrentPlayerScore("leaderboard_best_warrior", UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).LongScore;
			ShowPlayerPanel();
		}

		#endregion
		
	}//StartMenu
}//ns
