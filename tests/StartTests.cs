/*
 * Runs xUnit tests that drive the game's boot and Start menu through a test session and host, then
 * check scene names, plug-in state, the text log that commands return, saved data, audio settings
 * and raycasts. Each test opens a Session in a using block so it is disposed at the end. Scripted
 * commands such as "press", "tap", "key" and "wait" go through Run. Restart is called in the
 * middle of some tests to begin again from the Start menu, which checks which settings and saves
 * carry over.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UI;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void BootStartsThePlugInsSignsInAndLoadsTheStartMenu()
		{
			// Unlike the other tests, this one passes false and loads the Enter scene itself, then
			// waits so boot can initialise the plug-ins and sign in before Start is loaded.
			using (var s = new Session(false))
			{
				Host.LoadScene("Enter");
				var log = s.Run("wait 0.1");
				Assert.True(Advertisement.isInitialized);
				Assert.True(GoogleMobileAd.IsInited);
				Assert.Contains("CrashReporting", log);
				Assert.True(UM_GameServiceManager.Instance.IsConnected);
				Assert.Equal("Start", Host.SceneName);
				Assert.NotNull(s.Find("Play"));
			}
		}

		[Fact]
		public void PlayLoadsThePlanetBehindTheFilledBarAndAboutGoesThereAndBack()
		{
			using (var s = new Session())
			{
				s.Get<Button>("Play").onClick.Invoke();
				// The bar is already full before any frame runs, but the Planet scene only becomes
				// current after Host.Frame.
				Assert.Equal(1f, s.Get<Image>("LoadingScreen/Progress").fillAmount, 3);
				Host.Frame();
				Assert.Equal("Planet", Host.SceneName);

				// Restarting brings the test back to the Start menu, so About is pressed there and
				// not on Planet.
				s.Restart();
				s.Run("press About");
				Assert.Equal("About", Host.SceneName);
				s.Run("press Back");
				Assert.Equal("Start", Host.SceneName);
			}
		}

		[Fact]
		public void TheMenuOpensTheStoreShowsTheServicesAndReadsTheBestKills()
		{
			using (var s = new Session())
			{
				Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=YOUR_APP_ID", s.Run("press BuyFullGame"));
				UM_GameServiceManager.Instance.SubmitScore("leaderboard_best_warrior", 7);
				UM_GameServiceManager.Instance.UnlockAchievement("achievement_defender");
				Assert.Contains("leaderboard_best_warrior = 7", s.Run("press Leaderboards"));
				Assert.Contains("achievement_defender", s.Run("press Achievements"));

				// Returning to Start and waiting lets the menu read the submitted score of 7 into
				// the best kills count.
				s.Run("press About", "press Back", "wait 0.02");
				Assert.Equal(7, Game.Instance.m_leadbordKillsCount);
			}
		}

		[Fact]
		public void EscapeQuitsAndResetSaveDeletesTheSaveSoTheNextStartIsNew()
		{
			using (var s = new Session())
			{
				s.Run("key Escape");
				Assert.True(Host.QuitRequested);

				// Restart so the save test begins from a fresh Start menu after the quit request.
				s.Restart();
				Game.Instance.m_iGold.Value = 999;
				Game.Instance.Data.Save();
				var file = Application.persistentDataPath + "\\save.xml";
				Assert.True(File.Exists(file));
				s.Run("press ResetSave");
				Assert.True(Host.QuitRequested);
				Assert.False(File.Exists(file));

				s.Restart();
				// Gold of 50 rather than the saved 999 shows the next start began from new data.
				Assert.Equal(50, Game.Instance.m_iGold.Value);
			}
		}

		[Fact]
		public void VersionSoundButtonClicksAndLinks()
		{
			using (var s = new Session())
			{
				Assert.Contains("Version \"" + Application.version + "\"", s.Look());

				s.Run("press Sound");
				Assert.True(AudioListener.pause);
				Assert.Equal(0f, AudioListener.volume);
				Assert.Equal("sound_off", s.Get<Image>("Sound").sprite.name);
				// The sound-off state and its sprite must still hold after a restart.
				s.Restart();
				Assert.True(AudioListener.pause);
				Assert.Equal("sound_off", s.Get<Image>("Sound").sprite.name);

				// The pattern accepts any of click_1, click_2 or click_3.
				Assert.Matches("@MusicManager plays CT2_planet_original plays click_[123]", s.Run("press About", "look"));
				Assert.Contains("OpenURL https://twitter.com/", s.Run("press Twitter"));
			}
		}

		[Fact]
		public void EachLogoTapPushesItAndTheSixthOpensTheRatePageOnce()
		{
			using (var s = new Session())
			{
				var logo = s.Find("Logo").transform;
				var vStart = logo.position;
				// A tap left of its centre pushes it to the right.
				Host.SetMouse(Player.Shell.ScreenPos(logo.gameObject) - new Vector3(40, 0, 0));
				// The press lands 40 screen pixels left of the logo's centre.
				Host.MouseDown(logo.gameObject, null);
				var log = s.Run("wait 0.1");
				Assert.True(logo.position.x > vStart.x);
				Assert.Equal(vStart.y, logo.position.y, 3);
				Assert.DoesNotContain("OpenURL", log);
				// With the first press, these seven taps make eight in total, yet the log must
				// hold exactly one rate-page link.
				log = s.Run("tap Logo", "tap Logo", "tap Logo", "tap Logo", "tap Logo", "tap Logo", "tap Logo");
				Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "OpenURL https://play.google.com"));
			}
		}

		[Fact]
		public void RaycastBetweenTwoPointsHitsTheColliderInFrontUnlessIgnoredAndRestoresLayers()
		{
			using (var s = new Session())
			{
				var front = Player.Make.Box("Front", null, 0, 0, 1, 1);
				front.transform.position = new Vector3(0, 0, -2);
				var child = Player.Make.Obj("Child", front.transform);
				child.layer = 5;
				var back = Player.Make.Box("Back", null, 0, 0, 1, 1);

				RaycastHit hit;
				var vFrom = new Vector3(0, 0, -10);
				// With nothing ignored, the ray from z = -10 toward the origin meets Front at z =
				// -2 first.
				Assert.True(Utils.Raycast.Cast(vFrom, Vector3.zero, out hit, 100, new Transform[0]));
				Assert.Equal("Front", hit.transform.name);
				// Ignoring Front lets the same ray reach Back at the origin.
				Assert.True(Utils.Raycast.Cast(vFrom, Vector3.zero, out hit, 100, front.transform));
				Assert.Equal("Back", hit.transform.name);
				Assert.False(Utils.Raycast.Cast(new Vector3(3, 0, -10), new Vector3(3, 0, 0), out hit, 100, new Transform[0]));
				// After a cast that ignored Front, both Front's layer and its child's layer 5 must
				// be back as before.
				Assert.Equal(0, front.layer);
				Assert.Equal(5, child.layer);
			}
		}

		[Fact]
		public void AnObjectMarkedHideIfFreeBuildHidesAtStart()
		{
			using (var s = new Session())
			{
				var go = Player.Make.Obj("FullOnly");
				go.AddComponent<Utils.BuildSpecific>().m_bHideIfFreeBuild = true;
				// The short wait lets the component's start-up code run before the check.
				s.Run("wait 0.02");
				Assert.False(go.activeSelf);
			}
		}
	}
}
