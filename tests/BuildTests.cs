/*
 * Plays the Build screen through a Session that boots the game, then steps simulated time, taps
 * and button presses by script. Each test checks scene objects, HUD texts, state held in
 * Game.Instance, and the log text that Run and Look return. StartBuild always begins at the Start
 * scene and lets a test edit the save before Build loads. It then waits half a second for the base
 * block to settle. The helpers take the waiting block as the last child of BlockSpawn and the
 * tower as the children of GameLogic, and they time each tap from the spawn's swinging local x.
 * The Rule tests call GameLogic directly, one of them through reflection, to pin down single
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The "Build" screen, each job played from the player's start: the boot, the Start menu, then
	/// "Build", which also loads on its own.
	/// </summary>
	public class BuildTests
	{
		/// <summary>
		/// Membership sets for the names of generated blocks: level 0 gives s_set01, levels 1 and 3
		/// give s_set02, and levels 4 and 7 give s_set03, as Rule_BlockSetByLevel samples them.
		/// </summary>
		static readonly EBlockName[] s_set01 = { EBlockName.SIMPLE, EBlockName.SLIM };
		static readonly EBlockName[] s_set02 = { EBlockName.BROAD, EBlockName.BROAD_HARD, EBlockName.BROAD_P };
		static readonly EBlockName[] s_set03 = { EBlockName.BROAD_ZIGZAG, EBlockName.SLIM_ZIGZAG };

		/// <summary>Boots, lets the setup change the save (as the other screens would), loads "Build"; the base settles.</summary>
		static Session StartBuild(Action<GameData> setup = null)
		{
			var s = new Session();
			// The Start scene is asserted so that every test begins at the boot's menu; the setup
			// then edits the live save before Build is loaded, and the half second lets the base
			// land.
			Assert.Equal("Start", Host.SceneName);
			setup?.Invoke(Game.Instance.Data);
			Host.LoadScene("Build");
			s.Run("wait 0.5");
			return s;
		}

		static string Text(Session s, string name) { return s.Get<Text>(name).text; }
		/// <summary>
		/// Strips the " m" suffix of height labels, so "12 m" gives 12; any other text makes
		/// int.Parse throw.
		/// </summary>
		static int Number(Session s, string name) { return int.Parse(Text(s, name).Replace(" m", "")); }
		static GameLogic Logic(Session s) { return s.Get<GameLogic>("GameLogic"); }
		static Transform Spawn(Session s) { return s.Find("BlockSpawn").transform; }
		/// <summary>
		/// Indexes the player's ability array by the enum's integer value, so the array order must
		/// follow EAbilityType.
		/// </summary>
		static Ability Ability(EAbilityType e) { return Game.Instance.Data.m_playerContext.m_arAbilities[(int)e]; }

		/// <summary>The hidden blocks waiting at the spawn (one, when all is well).</summary>
		static List<Block> AtSpawn(Session s) { return Blocks(Spawn(s)); }
		/// <summary>
		/// Null when nothing waits, for example right after a tap or a DestroyBlock press, which
		/// several tests assert.
		/// </summary>
		static Block Waiting(Session s) { return AtSpawn(s).LastOrDefault(); }
		/// <summary>The tower's blocks and those released: GameLogic's children.</summary>
		static List<Block> Released(Session s) { return Blocks(s.Find("GameLogic").transform); }

		static List<Block> Blocks(Transform parent)
		{
			var res = new List<Block>();
			// Adds one entry per child, null for a child without a Block, so the count always
			// covers every child.
			foreach (Transform t in parent) res.Add(t.GetComponent<Block>());
			return res;
		}

		/// <summary>Waits frame by frame, as a user watching the swing would, until the spawn is where wanted.</summary>
		static void WaitForSpawn(Session s, Func<float, bool> where)
		{
			// At most 500 steps of 0.02 s (10 s of game time); the assert after the loop turns a
			// timeout into a failure instead of a hang.
			for (int i = 0; i < 500 && !where(Spawn(s).localPosition.x); i++) s.Run("wait 0.02");
			Assert.True(where(Spawn(s).localPosition.x));
		}

		/// <summary>
		/// A local x within 0.3 of the spawn's centre counts as being over the tower.
		/// </summary>
		static void TapOverTower(Session s) { WaitForSpawn(s, x => Math.Abs(x) < 0.3f); s.Run("tap"); }

		/// <summary>Taps with the spawn over the tower; returns the block once it has landed.</summary>
		static Block DropOnTower(Session s)
		{
			// Read before the tap, because the tap takes the block out of the spawn and Waiting
			// would then give null.
			var block = Waiting(s);
			TapOverTower(s);
			// Up to 100 steps of 0.02 s (2 s) for the block to land.
			for (int i = 0; i < 100 && !block.IsPlaced; i++) s.Run("wait 0.02");
			Assert.True(block.IsPlaced);
			return block;
		}

		/// <summary>Drops on the tower, then waits for the next block.</summary>
		static Block DropAndWait(Session s)
		{
			var block = DropOnTower(s);
			// Returns after 2 s even if no new block has come; callers then get null from Waiting.
			for (int i = 0; i < 100 && Waiting(s) == null; i++) s.Run("wait 0.02");
			return block;
		}

		/// <summary>Taps with the spawn at its far end: the block misses the tower and the platform.</summary>
		static Block DropAside(Session s)
		{
			WaitForSpawn(s, x => Math.Abs(x) > 2.65f);
			// Read before the tap, for the same reason as in DropOnTower.
			var block = Waiting(s);
			s.Run("tap");
			return block;
		}

		static void BuildToResults(Session s, int iBlocks)
		{
			for (int i = 0; i < iBlocks; i++) DropAndWait(s);
			// EndBuild swaps in the end block; dropping it and then waiting 1.6 s covers the 1.5 s
			// delay before Results, as the End button test measures.
			s.Run("press EndBuild");
			DropOnTower(s);
			s.Run("wait 1.6");
			Assert.NotNull(s.Find("Results"));
		}

		[Fact]
		public void Drop_TapReleasesTheBlockOntoTheTower_HudCounts_CameraFollows_MusicPlays()
		{
			using var s = StartBuild();
			Assert.Contains("@MusicManager plays CT2_gameplay", s.Look());
			Assert.NotNull(s.Find("BgBegin"));
			Assert.Null(s.Find("BgSecond"));
			Assert.Null(s.Find("BgFrozen"));
			// The base settled on the platform: its hp, 0 m, one gold.
			var begin = s.Get<Block>("GameLogic/BEGIN");
			Assert.True(begin.IsPlaced);
			Assert.Equal(-6.16f, begin.transform.position.y, 2);
			Assert.Equal("2", Text(s, "Hp"));
			Assert.Equal("0 m", Text(s, "Height"));
			Assert.Equal("51", Text(s, "Gold"));

			// The counters start from the HUD values just read. Each landed block adds its current
			// hp from the save data and one gold, so after three drops the gold reads 54.
			int iHp = 2, iGold = 51;
			for (int i = 0; i < 3; i++)
			{
				var block = Waiting(s);
				Assert.False(block.gameObject.activeSelf);
				TapOverTower(s);
				Assert.Same(s.Find("GameLogic").transform, block.transform.parent);
				Assert.True(block.gameObject.activeSelf);
				Assert.False(block.IsKinematic);
				// The tap empties the spawn at once; the next block only comes later.
				Assert.Null(Waiting(s));
				for (int j = 0; j < 100 && !block.IsPlaced; j++) s.Run("wait 0.02");
				iHp += Game.Instance.Data.GetBlockCurrHp(block.m_eName);
				Assert.Equal((++iGold).ToString(), Text(s, "Gold"));
				Assert.Equal(iHp.ToString(), Text(s, "Hp"));
				s.Run("wait 0.5");
				// Half a second after the landing, the next block sits at the spawn's origin.
				Assert.Equal(Vector3.zero, Waiting(s).transform.localPosition);
			}

			// Each block stands on the one below; the height comes from the top one, and the camera
			// pivot has followed it up, the spawn above it.
			var tower = Released(s);
			for (int i = 1; i < tower.Count; i++) Assert.True(tower[i].transform.position.y > tower[i - 1].transform.position.y);
			float fTop = tower.Last().transform.position.y;
			// The height is the top block's y above the base's -6.16, truncated: a top at -3.5
			// gives (int)2.66 = 2, so "2 m".
			Assert.Equal((int)(fTop + 6.16f) + " m", Text(s, "Height"));
			Assert.True(fTop > -4.65f);
			Assert.Equal(fTop, s.Find("CameraPivot").transform.position.y, 2);
			Assert.True(Spawn(s).position.y > fTop + 2);
		}

		[Fact]
		public void Levels_RiseAboveTheMarker_MarkerMovesUp_TowerIsFixed_NextSetComes()
		{
			using var s = StartBuild();
			var marker = s.Find("TowerLevelUp").transform;
			float fMarker = marker.position.y;
			Assert.Contains(Text(s, "LevelText"), new[] { "Next level", "Higher!", "Reach me!" });
			Block last = null;
			// At most ten drops are allowed to pass the first level, and each block waiting before
			// then must come from s_set01.
			for (int i = 0; i < 10 && Game.Instance.m_iCurrTowerLvl.Value == 0; i++)
			{
				Assert.Contains(Waiting(s).m_eName, s_set01);
				last = DropAndWait(s);
			}
			Assert.Equal(1, Game.Instance.m_iCurrTowerLvl.Value);
			Assert.True(last.transform.position.y > fMarker);
			// Passing the level moves the marker up by 3 units and makes every released block
			// kinematic; blocks placed after that stay dynamic.
			Assert.Equal(fMarker + 3, marker.position.y, 3);
			Assert.All(Released(s), b => Assert.True(b.IsKinematic));
			Assert.Contains(Waiting(s).m_eName, s_set02);
			var next = DropAndWait(s);
			Assert.False(next.IsKinematic);
			Assert.Contains(Waiting(s).m_eName, s_set02);
			Assert.Equal(1, Game.Instance.m_iCurrTowerLvl.Value);
		}

		[Fact]
		public void DestroyBlock_RemovesTheWaitingBlock_NextComesLater_RefusedInCooldown_FillFollows()
		{
			using var s = StartBuild();
			Assert.Equal("3", Text(s, "DestroyBlock/Count"));
			var old = Waiting(s);
			s.Run("press DestroyBlock");
			// The variable still refers to the destroyed block, so the test compares with ==
			// instead of Assert.Null, which checks the reference itself.
			Assert.True(old == null);
			Assert.Null(Waiting(s));
			Assert.Equal("2", Text(s, "DestroyBlock/Count"));
			// Effects at the block and at the button's anchor, over the spawn.
			Assert.NotNull(s.Find("AbilityEffect(Clone)"));
			Assert.Equal(Spawn(s).position.y, s.Find("CastEffect(Clone)").transform.position.y, 2);
			// With no block waiting, these taps release nothing, so only the base stays under
			// GameLogic.
			s.Run("tap", "wait 0.5", "tap");
			Assert.Single(Released(s));
			Assert.Null(Waiting(s));
			// The next block appears between 0.5 s and 1.3 s after the press, and the cast effect
			// is gone within one more second.
			s.Run("wait 0.8");
			Assert.NotNull(Waiting(s));
			s.Run("wait 1");
			Assert.Null(s.Find("CastEffect(Clone)"));

			// Refused in its cooldown (10 placed blocks); each placed block is a step of the fill.
			var waiting = Waiting(s);
			// Pressed again at once, the ability is refused: the waiting block survives and the
			// count stays at 2.
			s.Run("press DestroyBlock", "wait 1.2");
			Assert.True(waiting != null);
			Assert.Equal("2", Text(s, "DestroyBlock/Count"));
			Assert.Equal(0, s.Get<Image>("DestroyBlock/Progress").fillAmount, 2);
			// Each placed block takes one off the cooldown of 10 and adds a tenth to the fill:
			// after two drops the cooldown is 8 and the fill is 0.2.
			for (int i = 1; i <= 2; i++)
			{
				DropAndWait(s);
				s.Run("wait 1.2");
				Assert.Equal(10 - i, Ability(EAbilityType.DESTROY_BLOCK).m_iCooldown);
				Assert.Equal(i / 10f, s.Get<Image>("DestroyBlock/Progress").fillAmount, 2);
			}
		}

		[Fact]
		public void FixTower_MakesEveryPlacedBlockKinematic_RefusedWithNoneLeft()
		{
			// The setup gives the player exactly one fix charge before Build loads.
			using var s = StartBuild(data => data.m_playerContext.m_arAbilities[(int)EAbilityType.FIX_TOWER].m_iCountInPlayer = 1);
			Assert.Equal("1", Text(s, "FixTower/Count"));
			DropAndWait(s);
			DropAndWait(s);
			Assert.All(Released(s), b => Assert.False(b.IsKinematic));
			s.Run("press FixTower", "wait 0.1");
			Assert.All(Released(s), b => Assert.True(b.IsKinematic));
			Assert.Equal("0", Text(s, "FixTower/Count"));
			Assert.NotNull(s.Find("CastEffect(Clone)"));
			Assert.NotNull(s.Find("AbilityEffect(Clone)"));

			var block = DropAndWait(s);
			// A second press with no charge left leaves the new block dynamic and the fill at 0.
			s.Run("press FixTower", "wait 0.1");
			Assert.False(block.IsKinematic);
			Assert.Equal(0, s.Get<Image>("FixTower/Progress").fillAmount);
		}

		[Fact]
		public void SecondLife_OnlyAfterTheEnd_BuildingGoesOnWithANormalBlock_ButtonsSlide()
		{
			using var s = StartBuild(data => data.m_playerContext.m_arAbilities[(int)EAbilityType.SECOND_LIFE].m_iCountInPlayer = 1);
			var destroy = s.Find("DestroyBlock").transform;
			var second = s.Find("SecondLife").transform;
			// The destroy button's x before any sliding marks the shown slot, which is negative on
			// this layout.
			float fShown = destroy.localPosition.x;
			Assert.True(fShown < 0);
			s.Run("wait 2");
			// In play the second life is off and slid away (x 90).
			Assert.Contains("SecondLife [button off]", s.Look());
			Assert.InRange(second.localPosition.x, 89, 90.01f);
			Assert.Equal(fShown, destroy.localPosition.x, 2);
			// Pressed during play it does nothing, so the count stays at 1.
			s.Run("press SecondLife");
			Assert.Equal("1", Text(s, "SecondLife/Count"));

			DropAndWait(s);
			s.Run("press EndBuild", "wait 2");
			Assert.True(Logic(s).IsEnd);
			Assert.Contains("SecondLife [button]", s.Look());
			Assert.Contains("DestroyBlock [button off]", s.Look());
			// After the end the two buttons swap places: the second life takes the shown x, and
			// the destroy button slides out to 90.
			Assert.InRange(second.localPosition.x, fShown - 1, fShown + 1);
			Assert.InRange(destroy.localPosition.x, 89, 90.01f);

			// Using it clears the end state and building goes on: one ordinary block from s_set01
			// waits at the spawn, and no Results appear.
			s.Run("press SecondLife");
			Assert.Equal("0", Text(s, "SecondLife/Count"));
			Assert.False(Logic(s).IsEnd);
			Assert.Single(AtSpawn(s));
			Assert.Contains(Waiting(s).m_eName, s_set01);
			Assert.False(DropAndWait(s).m_bIsFinal);
			Assert.Contains(Waiting(s).m_eName, s_set01);
			Assert.Null(s.Find("Results"));
		}

		[Fact]
		public void End_ButtonGivesTheEndBlock_ResultsComeWithHpGoldHeight_ScoresGoToTheServices()
		{
			using var s = StartBuild();
			DropAndWait(s);
			DropAndWait(s);
			s.Run("press EndBuild");
			// The EndBuild button is removed once pressed, and the end block becomes the single
			// waiting block.
			Assert.Null(s.Find("EndBuild"));
			var end = Waiting(s);
			Assert.True(end.m_bIsFinal);
			Assert.Single(AtSpawn(s));

			// The results come 1.5 s after the end block's release.
			TapOverTower(s);
			// Run returns the log of the steps it ran; joining both parts keeps every line from
			// the release to the Results for the service checks below.
			var log = s.Run("wait 1.4");
			Assert.True(end.IsPlaced);
			Assert.Null(s.Find("Results"));
			// The extra 0.1 s crosses the 1.5 s mark after the release.
			log += s.Run("wait 0.1");
			Assert.NotNull(s.Find("Results"));
			Assert.Null(s.Find("Abilities"));
			int iHp = Game.Instance.m_iCurrTowerHp.Value;
			// Skip(1) leaves out the base, the first child of GameLogic, which stands for the 2;
			// every other released block adds its current hp.
			Assert.Equal(2 + Released(s).Skip(1).Sum(b => Game.Instance.Data.GetBlockCurrHp(b.m_eName)), iHp);
			Assert.Contains("HpAdd \"" + iHp + "\"", s.Look());
			Assert.Equal("+4", Text(s, "GoldAdd"));
			// Same height rule as the HUD: the highest block's y plus 6.16, truncated.
			int iHeight = (int)(Released(s).Max(b => b.transform.position.y) + 6.16f);
			Assert.Equal(iHeight + " m", Text(s, "TowerHeight"));

			Assert.Contains("GameServices: score leaderboard_tower_height = " + iHeight, log);
			Assert.Contains("GameServices: achievement achievement_first_time unlocked", log);
		}

		[Fact]
		public void End_ABlockFallingPastThePlatform_GivesTheEndBlock()
		{
			using var s = StartBuild();
			DropAndWait(s);
			var missed = DropAside(s);
			s.Run("wait 2");
			Assert.False(missed.IsPlaced);
			// The missed block fell below the platform's top without landing, and that alone ends
			// the build.
			Assert.True(missed.transform.position.y < Player.Scenes.c_fPlatformTop);
			Assert.True(Logic(s).IsEnd);
			Assert.Single(AtSpawn(s));
			Assert.True(Waiting(s).m_bIsFinal);
			DropOnTower(s);
			s.Run("wait 1.6");
			Assert.NotNull(s.Find("Results"));
		}

		[Fact]
		public void Pause_OpensTheDialog_ButtonBlinks_AbilitiesHide_TapsDropNothing_ThenCloses()
		{
			using var s = StartBuild();
			var waiting = Waiting(s);
			s.Run("press Pause", "wait 0.3");
			Assert.True(Game.Instance.InPause);
			Assert.NotNull(s.Find("PauseDlg"));
			Assert.Null(s.Find("Abilities"));
			Assert.Null(s.Find("AbilitiesOv"));
			Assert.Contains("Pause [button] alpha=", s.Look());
			// While paused, taps release nothing: the same block waits and only the base has been
			// released.
			s.Run("tap", "wait 0.5", "tap");
			Assert.Same(waiting, Waiting(s));
			Assert.Single(Released(s));

			s.Run("press Resume");
			Assert.Null(s.Find("PauseDlg"));
			Assert.NotNull(s.Find("Abilities"));
			Assert.NotNull(s.Find("AbilitiesOv"));
			Assert.Equal(1, s.Get<Image>("Pause").color.a);
			// Two presses in a row open and close the dialog, so drops work again afterwards.
			s.Run("press Pause", "press Pause");
			Assert.Null(s.Find("PauseDlg"));
			DropOnTower(s);
			Assert.Equal(2, Released(s).Count);
		}

		[Fact]
		public void Restart_PutsGoldBack_LoadsBuildAgain_FourthShowsAnInterstitial()
		{
			using var s = StartBuild();
			DropAndWait(s);
			DropAndWait(s);
			Assert.Equal("53", Text(s, "Gold"));
			for (int i = 1; i <= 4; i++)
			{
				var log = s.Run("press Pause", "press Restart");
				Assert.Contains("[scene Build]", log);
				// Only the fourth restart in the session logs an interstitial; the first three
				// must not.
				Assert.Equal(i == 4, log.Contains("GoogleMobileAd: interstitial shown"));
				// Gold as when the screen began (the new base then brings its one gold).
				Assert.Equal(50, Game.Instance.m_iGold.Value);
				Assert.False(Game.Instance.InPause);
				s.Run("wait 0.5");
				Assert.Equal("51", Text(s, "Gold"));
				Assert.Single(Released(s));
			}
			BuildToResults(s, 1);
			Assert.Contains("[scene Build]", s.Run("press Results/Restart"));
			Assert.Equal(50, Game.Instance.m_iGold.Value);
		}

		[Fact]
		public void ExitFromResults_WritesTheTowerToThePlace_AndLoadsPlanet()
		{
			using var s = StartBuild(data => data.m_iCurrentPlanetPlace = 1);
			var place = Game.Instance.Data.FindPlace(Game.Instance.Data.FindPlanet("Begin"), 1);
			Assert.Equal(EPlaceState.READY, place.m_eState);
			// Four drops must pass at least level 1 here, which the assert below checks before
			// Exit.
			BuildToResults(s, 4);
			int iHp = Game.Instance.m_iCurrTowerHp.Value;
			int iLevel = Game.Instance.m_iCurrTowerLvl.Value;
			Assert.True(iLevel >= 1);

			Assert.Contains("[scene Planet]", s.Run("press Exit"));
			Assert.Equal("Planet", Host.SceneName);
			Assert.Equal(EPlaceState.TOWER, place.m_eState);
			// The tower written to the place takes the built hp as its hp, max hp and gold cap,
			// and keeps the level. Its gold multiplier is the level plus one (level 1 gives 2),
			// and its gold rate is 5.
			Assert.Equal(iHp, place.m_tower.m_iHp);
			Assert.Equal(iHp, place.m_tower.m_iMaxHp);
			Assert.Equal(iHp, place.m_tower.m_iGoldsMax);
			Assert.Equal(iLevel, place.m_tower.m_iLevel);
			Assert.Equal(iLevel + 1, place.m_tower.m_iGoldMult);
			Assert.Equal(5, place.m_tower.m_iGoldsGenRate);
		}

		[Fact]
		public void PlanetButton_GoesBackWithoutATower()
		{
			using var s = StartBuild(data => data.m_iCurrentPlanetPlace = 1);
			DropAndWait(s);
			// Leaving through the pause dialog writes no tower, so the place stays READY.
			Assert.Contains("[scene Planet]", s.Run("press Pause", "press Planets"));
			Assert.Equal("Planet", Host.SceneName);
			Assert.Equal(EPlaceState.READY, Game.Instance.Data.GetCurrentPlace().m_eState);
			Assert.Null(Game.Instance.Data.GetCurrentPlace().m_tower);

			// Leaving while paused ends the pause: the next build takes taps.
			Host.LoadScene("Build");
			s.Run("wait 0.5");
			Assert.Null(s.Find("PauseDlg"));
			DropOnTower(s);
		}

		[Fact]
		public void ShareFromResults_PostsTheHeightWithAScreenSizedTexture()
		{
			using var s = StartBuild();
			BuildToResults(s, 3);
			// 480 x 800 is the texture's size, taken from the screen's width and height.
			Assert.Contains("Share: My tower of " + Number(s, "TowerHeight") + " meters!! #CrazyTower2 [480 x 800]", s.Run("press Share"));
		}

		[Fact]
		public void LeaderboardsFromResults_ShowTheSubmittedHeight_ATallOneAddsToTheTotalHeightAchievement()
		{
			// Earlier games came to 100 m, and the achievement holds them.
			using var s = StartBuild(d => { PlayerPrefs.SetInt("sumheight", 100); UM_GameServiceManager.Instance.IncrementAchievement("achievement_persistent", 100 / 1000000f); });
			// The best height on record is set to 9 m. The 15 m listed on the leaderboard then
			// raises the running sum from 100 to 115. Achievement progress is kept as that sum
			// over 1,000,000.
			Game.Instance.m_fMaxTowerHeight.Value = 9;
			BuildToResults(s, 1);
			var log = s.Run("press Leaderboards");
			Assert.Contains("GameServices: leaderboards (1)", log);
			Assert.Contains("  leaderboard_tower_height = 15", log);
			Assert.Equal(115, PlayerPrefs.GetInt("sumheight", 0));
			Assert.Equal(115 / 1000000f, UM_GameServiceManager.Instance.GetAchievementProgress("achievement_persistent"), 9);
		}

		[Fact]
		public void Rule_BlockSetByLevel()
		{
			using var s = StartBuild();
			// GenBlock is private and is found by name; if it is renamed, gen is null and Invoke
			// throws.
			var gen = typeof(GameLogic).GetMethod("GenBlock", BindingFlags.Instance | BindingFlags.NonPublic);
			// Levels 1 and 3 share s_set02, and levels 4 and 7 share s_set03.
			var sets = new Dictionary<int, EBlockName[]> { { 0, s_set01 }, { 1, s_set02 }, { 3, s_set02 }, { 4, s_set03 }, { 7, s_set03 } };
			foreach (var it in sets)
			{
				Game.Instance.m_iCurrTowerLvl.Value = it.Key;
				var seen = new SortedSet<EBlockName>();
				// At each level, thirty ordinary blocks must cover exactly that level's set, and
				// the 31st, asked for as final, must be FINAL. Each block is destroyed at once so
				// that none pile up at the spawn.
				for (int i = 0; i <= 30; i++)
				{
					var b = (Block)gen.Invoke(Logic(s), new object[] { i == 30 });
					Assert.False(b.gameObject.activeSelf);
					Assert.Same(Spawn(s), b.transform.parent);
					if (i == 30) Assert.Equal(EBlockName.FINAL, b.m_eName);
					else seen.Add(b.m_eName);
					UnityEngine.Object.Destroy(b.gameObject);
				}
				Assert.Equal(it.Value.OrderBy(n => n), seen);
			}
			s.Run("wait 0.02");
		}

		[Fact]
		public void Rule_EndBlockTakesTheWaitingBlocksPlace_Once_OrComesNext()
		{
			using (var s = StartBuild())
			{
				var old = Waiting(s);
				// Called directly, this replaces the waiting block with a hidden end block after
				// one frame; a second call keeps that same end block.
				Logic(s).OnEndBuilding();
				s.Run("wait 0.02");
				Assert.True(old == null);
				var end = Waiting(s);
				Assert.True(end.m_bIsFinal);
				Assert.False(end.gameObject.activeSelf);
				Logic(s).OnEndBuilding();
				s.Run("wait 0.02");
				Assert.Same(end, Waiting(s));
				Assert.Single(AtSpawn(s));
			}
			// With no block waiting (one falls), the next one is the end block.
			using (var s = StartBuild())
			{
				TapOverTower(s);
				// The tap leaves the spawn empty when EndBuild is pressed, and within 1.2 s the
				// end block arrives as the next one.
				s.Run("press EndBuild", "wait 1.2");
				Assert.Single(AtSpawn(s));
				Assert.True(Waiting(s).m_bIsFinal);
			}
		}

		[Fact]
		public void Rule_CrushIsRaisedOnce_AndNotByBlocksThatLand()
		{
			using var s = StartBuild();
			int iCrushes = 0;
			// The listener counts every time the crush event is raised.
			Game.Instance.m_onTowerCrushed.AddListener(b => iCrushes++);
			DropAndWait(s);
			DropAndWait(s);
			s.Run("wait 1");
			Assert.Equal(0, iCrushes);
			DropAside(s);
			// Two landed blocks raise nothing, while one block that misses the platform raises the
			// event exactly once within 4 s.
			s.Run("wait 4");
			Assert.Equal(1, iCrushes);
		}
	}
}
