/*
 * Drives the Planet screen through a Session and checks scene objects, texts and GameData fields
 * after each step. Each test starts the player, changes the data reached through Game.Instance,
 * presses Play, then runs typed commands such as press, tap, drag, key and wait. Play marks the
 * help as done and turns raids off unless a fresh game is asked for, so help and raids show only
 * where a test turns them back on. Timed rules are reached by moving stored moments back instead
 * of waiting, then letting a short wait run a frame. Many checks accept two neighbouring values
 * because a second can tick between setting a moment and reading it.
 */
using System;
using System.IO;
using Data;
using Player;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The "Planet" screen, reached with Play on the Start menu, played through the player's scene.</summary>
	public class PlanetTests
	{
		/// <summary>
		/// Dialog names Play adds to the played list so that none of them opens; Unplayed takes
		/// single names back out.
		/// </summary>
		static readonly string[] s_dialogs = { "start", "first_grab_princess", "tower_first_attack", "first_attack_knight",
			"first_attack_knight_complite", "first_collect_gold", "first_tower_crush", "need_buy_bonats", "shop_help" };

		static GameData D { get { return Game.Instance.Data; } }
		/// <summary>
		/// The first planet in the list, whose scene object the tests address as "Begin".
		/// </summary>
		static Data.Planet Begin { get { return D.m_arPlanets[0]; } }
		/// <summary>
		/// Goes through Game.Instance.m_iGold.Value rather than a GameData field; the screens' gold
		/// label follows this value.
		/// </summary>
		static int Gold { get { return Game.Instance.m_iGold.Value; } set { Game.Instance.m_iGold.Value = value; } }

		/// <summary>
		/// A new start to the Start menu; unless bNew, the game is one whose help is done (every dialog played, the
		/// help bits set) and whose raids are off; the setup changes it further, as a save would hold it; then Play.
		/// </summary>
		static Session Play(Action<GameData> setup = null, bool bNew = false)
		{
			// The Session boots the player to the Start menu, and the short wait lets it settle
			// before the data is changed.
			var s = new Session();
			s.Run("wait 0.1");
			if (!bNew)
			{
				D.m_playerContext.m_arSuccessfulDialogs.AddRange(s_dialogs);
				// Value 7 sets bits 1, 2 and 4, so every help hint counts as given; Unplayed
				// clears chosen bits again.
				D.m_playerContext.m_iHelpState = 7;
				// An attack chance of zero on every planet, so no raid comes unless a test raises
				// the chance.
				foreach (var p in D.m_arPlanets) p.m_fAttackChansePerSecond = 0;
			}
			// Runs after the defaults and before Play, so the Planet screen reads its changes on
			// its first frame, as it would read a loaded save.
			setup?.Invoke(D);
			s.Run("press Play", "wait 0.1");
			Assert.Equal("Planet", Host.SceneName);
			return s;
		}

		/// <summary>Dialogs not yet played, with their help bits clear.</summary>
		static void Unplayed(int iBits, params string[] names)
		{
			foreach (var n in names) D.m_playerContext.m_arSuccessfulDialogs.Remove(n);
			// Clears only the given bits: Unplayed(6) on 7 leaves 1, and Unplayed(0) leaves the
			// bits as they were and only removes names.
			D.m_playerContext.m_iHelpState &= ~iBits;
		}

		/// <summary>A tower on Begin's place, as the Build screen leaves it.</summary>
		static Place Tower(int i, int iHp = 20, int iMult = 1)
		{
			var place = Begin.m_arPlaces[i];
			place.m_eState = EPlaceState.TOWER;
			// The hp is also the gold cap, and the gold rate is copied from the planet; the gold
			// moment is now, so no gold is owed at the start.
			place.m_tower = new Data.Tower { m_iLevel = 1, m_iHp = iHp, m_iMaxHp = iHp, m_iGoldsMax = iHp, m_iGoldMult = iMult,
				m_iGoldsGenRate = Begin.m_iGoldGenRate, m_iOldGoldsGenTime = D.GetMoment() };
			// Setting the last check to now means no raid check is due until a test moves this
			// moment back.
			place.m_iOldCheckTime = D.GetMoment();
			return place;
		}

		static string Txt(Session s, string path) { return s.Get<Text>(path).text; }
		/// <summary>
		/// Unity's euler angles lie in 0 to 360, so the checks below compare against values such as
		/// 240 rather than negative turns.
		/// </summary>
		static float Rot(Session s, string path) { return s.Find(path).transform.rotation.eulerAngles.z; }

		/// <summary>
		/// Passes when the finger's transform position is within 5 units, on both axes, of the
		/// target's position from Shell.ScreenPos; the finger's own position is therefore read as a
		/// screen position.
		/// </summary>
		static void AtScreenPos(Session s, string finger, string target)
		{
			var a = s.Find(finger).transform.position;
			var b = Shell.ScreenPos(s.Find(target));
			Assert.True(Math.Abs(a.x - b.x) < 5 && Math.Abs(a.y - b.y) < 5, finger + " at " + a + ", " + target + " at " + b);
		}

		[Fact]
		public void Screen_ShowsTheCurrentPlanetTurnsItPlaysItsMusicSavesAndPlaysStartOnce()
		{
			// A fresh game with no help done, so the "start" dialog opens at once.
			using (var s = Play(null, true))
			{
				Assert.NotNull(s.Find("Begin"));
				Assert.Null(s.Find("Second"));
				// The first planet sits at camera x 0, and only its background is opaque.
				Assert.Equal(0f, Camera.main.transform.position.x, 2);
				Assert.Equal(1f, s.Get<SpriteRenderer>("BgBegin").color.a);
				Assert.Equal(0f, s.Get<SpriteRenderer>("BgSecond").color.a);
				Assert.Contains("@MusicManager plays CT2_planet_original", s.Look());
				float fRot = Rot(s, "Begin");
				s.Run("wait 0.5");
				// About half a second of idle turning moves the planet by 2 to 3 degrees.
				Assert.InRange(Rot(s, "Begin") - fRot, 2, 3);

				// Saved at once (the file and the preference), then every 3 s.
				string file = s.Folder + "\\save.xml";
				Assert.True(File.Exists(file));
				Assert.Contains("<GameData", PlayerPrefs.GetString("save"));
				File.Delete(file);
				// After the file is deleted, a 2.3 s wait is not enough for it to come back, but
				// 0.2 s more is, which places the next save between these two waits.
				s.Run("wait 2.3");
				Assert.False(File.Exists(file));
				s.Run("wait 0.2");
				Assert.True(File.Exists(file));

				Assert.Equal("Princess", Txt(s, "Header"));
				// Next closes the dialog and the finger tap ends the help; the 3 s wait covers a
				// save, so the Restart below loads a save that holds "start" as played.
				s.Run("press Next", "wait 0.1", "tap Finger", "wait 3");
				Assert.Contains("start", D.m_playerContext.m_arSuccessfulDialogs);

				s.Restart();
				s.Run("wait 0.1", "press Play", "wait 0.5");
				Assert.Equal("Planet", Host.SceneName);
				// With "start" played in the loaded save, neither the dialog content nor the help
				// opens again.
				Assert.Null(s.Find("Content"));
				Assert.Null(s.Find("Help"));
			}
		}

		[Fact]
		public void Dialogs_ShowTheCharacterPointTheFingerTurnThePlanetApplyBitsAndEventsAndQueue()
		{
			using (var s = Play(null, true))
			{
				Assert.Equal("Princess", Txt(s, "Header"));
				Assert.NotNull(s.Find("Content/Princess"));
				Assert.Null(s.Find("Content/King"));
				// The game stays paused while a dialog is shown.
				Assert.True(D.Paused);
				s.Run("press Next", "wait 0.1");
				Assert.Null(s.Find("Content"));
				Assert.Equal("Tap the castle to take the princess.", Txt(s, "HelpText"));
				// The planet is turned so that the castle faces the player while the finger points
				// at it.
				Assert.InRange(Rot(s, "Begin"), 0, 1);
				AtScreenPos(s, "Finger", "Begin/Take");

				// The tap on the castle is on the finger: it ends "start", and the dialog the castle asks for plays after it.
				s.Run("press Begin/Take", "wait 0.1");
				Assert.Equal(1, Begin.m_iCollectedPrinces);
				Assert.Equal("Tap a free place to build her a tower.", Txt(s, "HelpText"));
				Assert.InRange(Rot(s, "Begin"), 240, 241);
				AtScreenPos(s, "Finger", "Begin/Place1/Build");
				s.Run("tap Finger", "wait 0.1");
				Assert.Null(s.Find("Help"));
				Assert.False(D.Paused);
				Assert.Contains("first_grab_princess", D.m_playerContext.m_arSuccessfulDialogs);

				// A finished dialog never plays again.
				Begin.m_iPrincessCount = 1;
				s.Run("wait 0.1", "press Begin/Take", "wait 0.1");
				Assert.Equal(2, Begin.m_iCollectedPrinces);
				Assert.Null(s.Find("Help"));
			}

			Place p = null;
			// All help bits and the three knight dialogs are cleared, and place 1 holds a 20 hp
			// tower.
			using (var s = Play(d => { Unplayed(7, "tower_first_attack", "first_attack_knight", "first_attack_knight_complite"); p = Tower(1); }))
			{
				// Before bit 1 a tower is raided at once, from now on, and places for sale are hidden.
				Assert.Equal(EPlaceState.ATTACKED, p.m_eState);
				// The raid has only just begun, so the tower has lost at most 1 hp.
				Assert.InRange(p.m_tower.m_iHp, 19, 20);
				Assert.Equal(0f, s.Get<CanvasGroup>("Begin/Place0/ForSale(Clone)").alpha);
				Assert.Equal("Knight", Txt(s, "Header"));
				s.Run("press Next", "wait 0.1");
				AtScreenPos(s, "Finger", "Begin/Place1/Bubble");
				Assert.InRange(Rot(s, "Begin"), 240, 241);
				var finger = s.Find("Finger").transform.position;
				// Even with the planet turned, the finger stays inside a 480 by 800 area.
				Assert.True(finger.x >= 0 && finger.x <= 480 && finger.y >= 0 && finger.y <= 800, "finger at " + finger);
				s.Run("press Begin/Place1/Bubble", "wait 0.1");
				Assert.Equal("Dwarf", Txt(s, "Header"));
				s.Run("press Next");
				// Taps on the bubble defend the tower; the loop stops as soon as the place leaves
				// ATTACKED, or after 15 taps.
				for (int i = 0; i < 15 && p.m_eState == EPlaceState.ATTACKED; i++) s.Run("press Begin/Place1/Bubble");
				Assert.Equal(EPlaceState.TOWER, p.m_eState);
				Assert.Equal("King", Txt(s, "Header"));
				s.Run("press Next", "wait 0.1");
				// The knight dialogs end with help state 1 set.
				Assert.Equal(1, D.m_playerContext.m_iHelpState);
				Assert.InRange(Rot(s, "Begin"), 300, 301);
				AtScreenPos(s, "Finger", "Begin/Place0/Buy");
				// The place for sale, hidden before bit 1, now fades in.
				Assert.InRange(s.Get<CanvasGroup>("Begin/Place0/ForSale(Clone)").alpha, 0.01f, 0.5f);
			}

			// Unplayed(6) leaves only bit 1 set; with two towers built, the boost hint is due.
			using (var s = Play(d => { Unplayed(6, "need_buy_bonats", "shop_help"); Tower(1); Tower(3); }))
			{
				// Two towers: the boost hint sets bit 2 and gives 50 gold.
				Assert.StartsWith("Boost a tower", Txt(s, "HelpText"));
				Assert.Equal(3, D.m_playerContext.m_iHelpState);
				// The starting 50 gold plus the 50 the hint gives.
				Assert.Equal(100, Gold);
				AtScreenPos(s, "Finger", "Gold");
				// Over 150 gold the shop hint is asked for while the other shows: it plays after.
				s.Run("press W", "wait 0.1");
				Assert.StartsWith("Boost a tower", Txt(s, "HelpText"));
				s.Run("tap Finger", "wait 0.1");
				Assert.StartsWith("Spend your gold", Txt(s, "HelpText"));
				// Value 7 means bit 4 is set on top of 3.
				Assert.Equal(7, D.m_playerContext.m_iHelpState);
				AtScreenPos(s, "Finger", "MenuBtn");
				s.Run("tap Finger", "wait 0.1");
				Assert.Null(s.Find("Help"));
				// 100 gold plus the 100 from W; the shop hint gives no gold.
				Assert.Equal(200, Gold);
			}
		}

		[Fact]
		public void Switching_BySelectorsSlidingAndDraggingTurnsThePlanet()
		{
			using (var s = Play())
			{
				// Planets sit 10 units apart on the camera's x axis: Begin at 0, Second at 10,
				// Frozen at 20.
				s.Run("press SelectSecond", "wait 0.6");
				Assert.Null(s.Find("Begin"));
				Assert.NotNull(s.Find("Second"));
				Assert.Equal("Second", D.m_playerContext.m_strCurrentPlanet);
				Assert.Equal(10f, Camera.main.transform.position.x, 2);
				Assert.Equal(1f, s.Get<SpriteRenderer>("BgSecond").color.a);
				Assert.Equal(0f, s.Get<SpriteRenderer>("BgBegin").color.a);
				Assert.Equal("second_on", s.Get<Image>("SelectSecond").sprite.name);
				Assert.Equal("begin_off", s.Get<Image>("SelectBegin").sprite.name);

				// A short slide springs back, a tap on the way too; a far one goes to the neighbour on that side.
				s.Run("drag Second -200 0", "tap Second", "wait 1");
				Assert.Equal("Second", D.m_playerContext.m_strCurrentPlanet);
				Assert.Equal(10f, Camera.main.transform.position.x, 2);
				// Two slides released while moving, the second while the first's glide runs: the camera follows the
				// finger, then glides on with no pull from the first, then comes back.
				var second = s.Find("Second");
				var vAt = Shell.ScreenPos(second);
				for (int r = 0; r < 2; r++)
				{
					Host.MouseDown(second, null);
					for (int i = 0; i <= 5; i++)
					{
						Host.SetMouse(vAt - new Vector3(20 * i, 0, 0));
						if (i == 5) Host.MouseUp(second, null);
						float fLast = Camera.main.transform.position.x;
						Host.Frame();
						// While the finger moves left, each frame the camera x either stays or
						// grows, never falls back.
						Assert.True(Camera.main.transform.position.x >= fLast);
					}
					// This short wait lets the first release's glide run before the second slide
					// begins.
					s.Run("wait 0.06");
				}
				s.Run("wait 1");
				Assert.Equal(10f, Camera.main.transform.position.x, 2);
				// A 460 px drag left is far enough to go to the right-hand neighbour, Frozen at x
				// 20.
				s.Run("drag Second -460 0", "wait 0.6");
				Assert.Equal("Frozen", D.m_playerContext.m_strCurrentPlanet);
				Assert.Equal(20f, Camera.main.transform.position.x, 2);
				s.Run("drag Frozen 460 0", "wait 0.6");
				Assert.Equal("Second", D.m_playerContext.m_strCurrentPlanet);
				Assert.Equal(10f, Camera.main.transform.position.x, 2);

				// A drag up on the planet's right side turns it 45 degrees to the left.
				float fRot = Rot(s, "Second");
				s.Run("drag Second 0 100 100 0");
				// The turn must land between 44.5 and 47.5 degrees while the camera stays on
				// Second.
				Assert.InRange(Rot(s, "Second") - fRot, 44.5f, 47.5f);
				Assert.Equal(10f, Camera.main.transform.position.x, 2);
			}
		}

		[Fact]
		public void Castle_CountsDownToTheNextPrincessAndATapCollectsThem()
		{
			using (var s = Play())
			{
				// One princess is waiting at the start.
				Assert.Equal("1", Txt(s, "Begin/Waiting(Clone)/Count"));
				Assert.NotNull(s.Find("Begin/BeginIcon"));
				Assert.Equal("0", Txt(s, "Princesses"));
				s.Run("press Begin/Take", "wait 0.1");
				Assert.Equal(1, Begin.m_iCollectedPrinces);
				Assert.Equal("1", Txt(s, "Princesses"));
				Assert.Null(s.Find("Begin/Waiting(Clone)"));
				// Putting the last princess 30 s back shows 0:30 still to go, so a princess comes
				// every 60 s.
				Begin.m_iOldPrincessGenTime = D.GetMoment() - 30;
				s.Run("wait 0.1");
				Assert.Contains(Txt(s, "Begin/Regen(Clone)/Next"), new[] { "0:30", "0:29" });

				// Now 61 s since the last princess, so one more is waiting.
				Begin.m_iOldPrincessGenTime -= 31;
				s.Run("wait 0.1");
				Assert.Equal("1", Txt(s, "Begin/Waiting(Clone)/Count"));
				s.Run("press Begin/Take", "wait 0.1");
				Assert.Equal("2", Txt(s, "Princesses"));

				// Five collected is the maximum, so the countdown shows MAX.
				Begin.m_iCollectedPrinces = 5;
				s.Run("wait 0.1");
				Assert.Equal("MAX", Txt(s, "Begin/Regen(Clone)/Next"));
			}
		}

		[Fact]
		public void Buying_APlaceWithEnoughGoldMakesItReadyElseTheGoldPulsesRed()
		{
			using (var s = Play())
			{
				Assert.Equal("25", Txt(s, "Begin/Place0/Cost"));
				s.Run("press Begin/Place0/Buy", "wait 0.1");
				// The starting 50 gold less the place's cost of 25.
				Assert.Equal(25, Gold);
				Assert.Equal(EPlaceState.READY, Begin.m_arPlaces[0].m_eState);
				var view = s.Get<CanvasGroup>("Begin/Place0/Ready(Clone)");
				// The Ready view fades in, with its alpha between 0.01 and 0.5 now and reaching 1
				// within a second.
				Assert.InRange(view.alpha, 0.01f, 0.5f);
				s.Run("wait 1");
				Assert.Equal(1f, view.alpha);

				var gold = s.Get<Text>("Gold");
				// The 25 gold left is not enough, so the place stays NEED_BUY, the gold is kept,
				// and the label pulses red and larger.
				s.Run("press Begin/Place2/Buy");
				Assert.Equal(EPlaceState.NEED_BUY, Begin.m_arPlaces[2].m_eState);
				Assert.Equal(25, Gold);
				Assert.Equal(Color.red, gold.color);
				Assert.True(gold.fontSize > 14);
				s.Run("wait 0.3");
				Assert.Equal(Color.white, gold.color);
				// After 0.3 s the label is back to white at size 14.
				Assert.Equal(14, gold.fontSize);
				// Presses during the pulse end white too.
				s.Run("press Begin/Place2/Buy", "press Begin/Place2/Buy", "press Begin/Place2/Buy", "wait 0.3");
				Assert.Equal(Color.white, gold.color);
			}
		}

		[Fact]
		public void Building_SpendsACollectedPrincessAndLoadsBuild()
		{
			using (var s = Play())
			{
				// No Build button shows while no princess has been collected, and tapping the
				// Ready view does not leave the scene.
				Assert.Null(s.Find("Begin/Place1/Build"));
				s.Run("tap Begin/Place1/Ready(Clone)", "wait 0.1");
				Assert.Equal("Planet", Host.SceneName);

				// Take collects the one waiting princess, and Build spends her: the collected
				// count goes back to 0 and place index 1 is stored for the Build screen.
				s.Run("press Begin/Take", "wait 0.1", "press Begin/Place1/Build");
				Assert.Equal("Build", Host.SceneName);
				Assert.Equal(0, D.FindPlanet("Begin").m_iCollectedPrinces);
				Assert.Equal(1, D.m_iCurrentPlanetPlace);
			}
		}

		[Fact]
		public void TowerGold_AccruesAtRateTimesMultiplierUpToTheCapAndFliesToTheLabel()
		{
			Place p = null;
			// A tower with 30 hp, so a gold cap of 30, and a multiplier of 2, with its gold moment
			// set 12 s back.
			using (var s = Play(d => { p = Tower(1, 30, 2); p.m_tower.m_iOldGoldsGenTime -= 12; }))
			{
				Assert.Equal("+4", Txt(s, "Begin/Place1/Income"));
				// The fill is the pending gold over the cap, 4 of 30.
				Assert.Equal(4 / 30f, s.Get<Image>("Begin/Place1/Fill").fillAmount, 3);
				s.Run("press Begin/Place1/Bubble");
				var coins = s.Find("Coins(Clone)");
				Assert.NotNull(coins);
				Assert.Null(s.Find("Begin/Place1/Bubble"));
				// The gold is not added at the tap; it is added once the coins have flown, 0.3 s
				// later, taking 50 to 54.
				Assert.Equal(50, Gold);
				s.Run("wait 0.3");
				Assert.Equal(54, Gold);
				s.Run("wait 0.4");
				Assert.False(coins.activeSelf);
				// The coins land on the gold label.
				var vCoins = Camera.main.WorldToScreenPoint(coins.transform.position);
				Assert.Equal(s.Find("Gold").transform.position, new Vector3(vCoins.x, vCoins.y, 0));

				// Far more time than the cap needs, so the income stops at 30 and the fill at 1.
				p.m_tower.m_iOldGoldsGenTime -= 1000;
				s.Run("wait 0.1");
				Assert.Equal("+30", Txt(s, "Begin/Place1/Income"));
				Assert.Equal(1f, s.Get<Image>("Begin/Place1/Fill").fillAmount);
			}
		}

		[Fact]
		public void Raids_ComeEvery3sTapsDefendTheTowerAndZeroHpCrushesIt()
		{
			Place p = null;
			// A chance of 100 per second makes a raid certain at the next check, and removing
			// "first_tower_crush" lets its dialog play at the crush.
			using (var s = Play(d => { p = Tower(1); Begin.m_fAttackChansePerSecond = 100; Begin.m_iPrincessCount = 0; Unplayed(0, "first_tower_crush"); }))
			{
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.TOWER, p.m_eState);
				// Checks come every 3 s, so moving the last check 3 s back makes one due at the
				// next frame.
				p.m_iOldCheckTime -= 3;
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.ATTACKED, p.m_eState);
				int iHero = p.m_tower.m_iHeroHp;
				// The knight's hp is drawn between 4 and 14.
				Assert.InRange(iHero, 4, 14);
				Assert.Equal(iHero.ToString(), Txt(s, "Begin/Place1/Knights/KnightHp"));
				// The raid began at the start of the 3 s since the last check, and has hit for 1 hp a second since.
				int iAgo = D.GetMoment() - p.m_iStateTime;
				Assert.InRange(iAgo, 3, 4);
				// The tower's 20 hp, less one for each second since the raid began.
				Assert.Equal((20 - iAgo).ToString(), Txt(s, "Begin/Place1/Hp"));
				// iHero minus one taps leave the knight with 1 hp, and the next tap ends the raid.
				for (int i = 1; i < iHero; i++) s.Run("press Begin/Place1/Bubble");
				Assert.Equal("1", Txt(s, "Begin/Place1/KnightHp"));
				s.Run("press Begin/Place1/Bubble", "wait 0.1");
				Assert.Equal(EPlaceState.TOWER, p.m_eState);
				Assert.Null(s.Find("Begin/Place1/Knights"));

				p.m_iOldCheckTime -= 3;
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.ATTACKED, p.m_eState);
				// Moving the raid 21 s back lets its 1 hp a second outrun the tower's 20 hp, so
				// the place is crushed.
				p.m_iStateTime -= 21;
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.CRUSH, p.m_eState);
				Assert.NotNull(s.Find("Explosion(Clone)"));
				Assert.NotNull(s.Find("Begin/Place1/Ruins(Clone)"));
				// The first crush's dialog gives a princess to build again.
				Assert.Equal("Princess Big", Txt(s, "Header"));
				// The crush dialog raises the waiting princesses from 0 to 1.
				Assert.Equal(1, Begin.m_iPrincessCount);
			}
		}

		[Fact]
		public void TowerMenu_OpensAndClosesBoostsUpToFiveAndRebuildFreesThePlace()
		{
			Place p = null;
			using (var s = Play(d => { p = Tower(1); Begin.m_fAttackChansePerSecond = 100; Gold = 400; }))
			{
				s.Run("press Begin/Place1/Body");
				Assert.NotNull(s.Find("Begin/Place1/Boost"));
				// A tap anywhere else closes the tower menu within 0.2 s.
				s.Run("tap", "wait 0.2");
				Assert.Null(s.Find("Begin/Place1/Boost"));

				s.Run("press Begin/Place1/Body", "press Begin/Place1/Boost");
				Assert.Equal("50", Txt(s, "BoostPrice"));
				// The boost dialog pauses the game, so the due raid check below finds nothing.
				Assert.True(D.Paused);
				// No raid while the dialog is open.
				p.m_iOldCheckTime -= 3;
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.TOWER, p.m_eState);
				s.Run("press BuyBoost", "wait 0.1");
				// Boost prices rise by 10 per boost: 50, 60, 70, 80 and 90 add up to the 350 spent
				// from 400.
				Assert.Equal(350, Gold);
				Assert.Equal("60", Txt(s, "BoostPrice"));
				Assert.Contains(Txt(s, "BoostTime"), new[] { "2:00:00", "1:59:59" });
				// Each boost lasts 2:00:00, and one of five fills 0.2 of the bar.
				Assert.InRange(s.Get<Image>("BoostProgress").fillAmount, 0.199f, 0.2f);
				Assert.NotNull(s.Find("Begin/Place1/Shield(Clone)/Glow"));
				s.Run("press BuyBoost", "press BuyBoost", "press BuyBoost", "press BuyBoost");
				Assert.Equal(5, p.m_tower.m_iDonats);
				Assert.Equal(50, Gold);
				Assert.Equal("MAX", Txt(s, "BoostPrice"));
				Assert.False(s.Get<Button>("BuyBoost").interactable);
				s.Run("press CloseBoost", "wait 0.1");
				Assert.Null(s.Find("TowerDlg"));
				Assert.False(D.Paused);
				// Never raided while boosted.
				p.m_iOldCheckTime -= 3;
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.TOWER, p.m_eState);

				Gold = 20;
				s.Run("press Begin/Place1/Body", "wait 0.2", "press Begin/Place1/Rebuild");
				// The rebuild costs 25; with 20 gold its price is red and pressing buy leaves the
				// dialog open.
				Assert.Equal("25", Txt(s, "RebuildCost"));
				Assert.Equal(Color.red, s.Get<Text>("RebuildCost").color);
				s.Run("press BuyRebuild");
				Assert.NotNull(s.Find("DestroyTowerDlg"));
				Gold = 30;
				s.Run("press BuyRebuild", "wait 0.1");
				Assert.Null(s.Find("DestroyTowerDlg"));
				// 30 gold less the rebuild cost of 25, and the place is free to build again.
				Assert.Equal(5, Gold);
				Assert.Equal(EPlaceState.READY, p.m_eState);
				Assert.NotNull(s.Find("Begin/Place1/Ready(Clone)"));
			}
		}

		[Fact]
		public void CrushedPlace_TimerFreesItWhenItRunsOutOrATapBuysItAtOnce()
		{
			Place p1 = null, p2 = null;
			// Crushes a place of Begin now, as the raid does, so its cooldown starts in full.
			Func<int, Place> crush = i => { var p = Begin.m_arPlaces[i]; p.m_eState = EPlaceState.CRUSH; p.m_iStateTime = D.GetMoment(); return p; };
			using (var s = Play(d => { p1 = crush(1); p2 = crush(2); }))
			{
				Assert.Contains(Txt(s, "Begin/Place1/Left"), new[] { "10:00", "9:59" });
				s.Run("press Begin/Place1/Timer");
				Assert.Null(s.Find("Begin/Place1/Timer"));
				var price = s.Get<Text>("Begin/Place1/Price");
				// The repair price starts at 60 or 61, more than the starting 50 gold, so it shows
				// red.
				Assert.Contains(price.text, new[] { "61", "60" });
				Assert.Equal(Color.red, price.color);
				s.Run("press Begin/Place1/Repair");
				Assert.Equal(Color.red, s.Get<Text>("Gold").color);
				Assert.Equal(EPlaceState.CRUSH, p1.m_eState);
				s.Run("wait 0.1");
				Assert.NotNull(s.Find("Begin/Place1/Timer"));

				Gold = 100;
				s.Run("press Begin/Place1/Timer");
				Assert.Equal(Color.white, price.color);
				s.Run("press Begin/Place1/Repair", "wait 0.1");
				Assert.Equal(EPlaceState.READY, p1.m_eState);
				// 100 gold less the 60 or 61 repair.
				Assert.InRange(Gold, 39, 40);
				Assert.NotNull(s.Find("Begin/Place1/Ready(Clone)"));

				// Moving the crush 1201 s back passes well beyond the 10:00 cooldown, so the place
				// becomes free on its own.
				p2.m_iStateTime -= 1201;
				s.Run("wait 0.1");
				Assert.Equal(EPlaceState.READY, p2.m_eState);
				Assert.NotNull(s.Find("Begin/Place2/Ready(Clone)"));

				// Long past its cooldown the price stays at 1 gold.
				p2.m_iStateTime -= 2000;
				// However long ago the crush was, the price never drops below 1.
				Assert.Equal(1, D.CalcTowerCrushedPrice(p2));
			}
		}

		[Fact]
		public void Leaving_ByBackEscapeAndShopWithTheMenuAndTheDebugGold()
		{
			using (var s = Play())
			{
				s.Run("press W");
				// W adds 100 gold to the starting 50.
				Assert.Equal(150, Gold);
				s.Run("press MenuBtn");
				Assert.NotNull(s.Find("MenuDlg/Back"));
				// A second press of MenuBtn closes the menu.
				s.Run("press MenuBtn");
				Assert.Null(s.Find("MenuDlg"));
				s.Run("press MenuBtn", "press Back", "wait 0.1");
				Assert.Equal("Start", Host.SceneName);
				// Escape leaves for Start, just as Back does.
				s.Run("press Play", "wait 0.1", "key Escape", "wait 0.1");
				Assert.Equal("Start", Host.SceneName);
				s.Run("press Play", "wait 0.1", "press MenuBtn", "press Shop");
				Assert.Equal("Shop", Host.SceneName);
			}
		}

		[Fact]
		public void Rules_PrincessesComeOnePerRateOnlyWithABoughtPlaceAndNeverPastTheMaximum()
		{
			// Begin's last princess is moved 121 s back, which at 60 s each adds 2 to the one
			// waiting; Second's is moved 1000 s back but gains none.
			using (var s = Play(d => { Begin.m_iOldPrincessGenTime -= 121; d.m_arPlanets[1].m_iOldPrincessGenTime -= 1000; }))
			{
				Assert.Equal(3, Begin.m_iPrincessCount);
				s.Run("press SelectSecond", "wait 0.1");
				// No princesses come on Second, because it has no bought place.
				Assert.Equal(0, D.m_arPlanets[1].m_iPrincessCount);
				s.Run("press SelectBegin", "wait 0.1");

				// Collected and waiting together stop at the maximum.
				Begin.m_iCollectedPrinces = 1;
				Begin.m_iPrincessCount = 2;
				Begin.m_iOldPrincessGenTime = D.GetMoment() - 181;
				s.Run("wait 0.1");
				// 181 s would bring 3 more, but collected plus waiting stops at 5, so waiting
				// reaches only 4.
				Assert.Equal(4, Begin.m_iPrincessCount);
				Assert.Equal("4", Txt(s, "Begin/Count"));
			}
		}

		[Fact]
		public void Rules_EachBoostLastsItsSpanAndARaidCanBeginWhenTheLastEnds()
		{
			Place p = null;
			using (var s = Play(d => { p = Tower(1); Begin.m_fAttackChansePerSecond = 100;
				// Two boosts bought 7201 s ago, so the first 7200 s span has ended, and a raid
				// check is due.
				p.m_tower.m_iDonats = 2; p.m_tower.m_iBuyDonatsMoment = d.GetMoment() - 7201; p.m_iOldCheckTime -= 3; }))
			{
				Assert.Equal(1, p.m_tower.m_iDonats);
				// One boost is still running, so the due check brings no raid.
				Assert.Equal(EPlaceState.TOWER, p.m_eState);
				Assert.NotNull(s.Find("Begin/Place1/Shield(Clone)"));
				// Moving the boosts back 7201 s more puts them 14402 s ago; both 7200 s spans have
				// ended, the last one 2 s ago.
				p.m_tower.m_iBuyDonatsMoment -= 7201;
				p.m_iOldCheckTime -= 3;
				s.Run("wait 0.1");
				Assert.Equal(0, p.m_tower.m_iDonats);
				Assert.Null(s.Find("Begin/Place1/Shield(Clone)"));
				// The 2 s since the last boost ended were open to raids: this one began at its end.
				Assert.Equal(EPlaceState.ATTACKED, p.m_eState);
				Assert.Equal(p.m_tower.m_iEndDonatsMoment, p.m_iStateTime);
				Assert.InRange(D.GetMoment() - p.m_iStateTime, 2, 3);
			}
		}
	}
}
