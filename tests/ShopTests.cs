/*
 * Checks the Shop screen's tabs, block upgrades, ability purchases, rewarded video timer, debug
 * gold and Back. Each test boots a Session, sets the gold and any player context it needs, and
 * only then loads the Shop scene, so the screen draws from those values. Prices, counts and text
 * colours are read from named scene objects after each press. The video wait is kept in the
 * "video_moment" preference, and moving that value back stands for time passing across a restart.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The "Shop" screen: tabs, block upgrades, abilities, the rewarded video, back.</summary>
	public class ShopTests
	{
		/// <summary>Boots, sets the gold (and what else the test needs), opens the Shop.</summary>
		static Session Shop(int iGold, Action<PlayerContext> setup = null)
		{
			var s = new Session();
			Game.Instance.m_iGold.Value = iGold;
			setup?.Invoke(Game.Instance.Data.m_playerContext);
			Host.LoadScene("Shop");
			// A short wait gives the Shop scene a frame to build its rows.
			s.Run("wait 0.02");
			return s;
		}

		static int Gold { get { return Game.Instance.m_iGold.Value; } }
		static PlayerContext Ctx { get { return Game.Instance.Data.m_playerContext; } }
		static Text T(Session s, string path) { return s.Get<Text>(path); }
		/// <summary>
		/// Reads "m:ss" text as seconds, so "29:58" gives 1798.
		/// </summary>
		static int Secs(string t) { var p = t.Split(':'); return int.Parse(p[0]) * 60 + int.Parse(p[1]); }

		[Fact]
		public void TabsSwitchAndTheShownOneCannotBePressed()
		{
			using (var s = Shop(50))
			{
				Assert.NotNull(s.Find("UpgradesPanel"));
				Assert.Null(s.Find("AbilitiesPanel"));
				// Look prints the scene, and the shown tab's button is listed as off.
				Assert.Contains("Upgrades [button off]", s.Look());
				s.Run("press Abilities");
				Assert.Null(s.Find("UpgradesPanel"));
				Assert.NotNull(s.Find("AbilitiesPanel"));
				Assert.False(s.Get<Button>("Abilities").interactable);
				Assert.True(s.Get<Button>("Upgrades").interactable);
				s.Run("press Upgrades");
				Assert.NotNull(s.Find("UpgradesPanel"));
				Assert.Null(s.Find("AbilitiesPanel"));
				Assert.Contains("Upgrades [button off]\n    Abilities [button]", s.Look());
			}
		}

		[Fact]
		public void BuyingABlockUpgradeRaisesItsHpUpToMax()
		{
			// SLIM starts at level 4, so a single purchase takes it to its last level.
			using (var s = Shop(50, c => c.m_arBlocksLevel[(int)EBlockName.SLIM] = 4))
			{
				Assert.Equal("15", T(s, "SIMPLE/Price").text);
				Assert.Equal("2", T(s, "SIMPLE/Hp").text);
				Assert.Equal(Color.white, T(s, "SIMPLE/Price").color);
				Assert.Equal(Color.red, T(s, "FINAL/Price").color);
				s.Run("press SIMPLE/Buy");
				// 50 gold less the first SIMPLE price of 15; its hp rises from 2 to 5 and its next
				// price is 25.
				Assert.Equal(35, Gold);
				Assert.Equal(1, Ctx.m_arBlocksLevel[(int)EBlockName.SIMPLE]);
				Assert.Equal("5", T(s, "SIMPLE/Hp").text);
				Assert.Equal("25", T(s, "SIMPLE/Price").text);
				Assert.Equal(5, Game.Instance.Data.GetBlockCurrHp(EBlockName.SIMPLE));

				Assert.Equal("420", T(s, "SLIM/Price").text);
				Assert.Equal(Color.red, T(s, "SLIM/Price").color);
				Game.Instance.m_iGold.Value = 420;
				// The price colour follows the gold with no wait or press: at 420 gold it turns
				// white at once.
				Assert.Equal(Color.white, T(s, "SLIM/Price").color);
				s.Run("press SLIM/Buy");
				Assert.Equal(0, Gold);
				// After the last level the price reads MAX and the Buy button gives way to Max.
				Assert.Equal("MAX", T(s, "SLIM/Price").text);
				Assert.Equal("60", T(s, "SLIM/Hp").text);
				Assert.NotNull(s.Find("SLIM/Max"));
				Assert.Null(s.Find("SLIM/Buy"));
				Assert.Equal(60, Game.Instance.Data.GetBlockCurrHp(EBlockName.SLIM));
			}
		}

		[Fact]
		public void BuyingAnAbilityAddsOneAndRaisesItsPrice()
		{
			using (var s = Shop(45))
			{
				s.Run("press Abilities");
				// Ability prices rise with the count held: DESTROY_BLOCK is 10 plus 1 a count, so
				// 3 held gives 13 and 7 give 17.
				Assert.Equal("13", T(s, "DESTROY_BLOCK/Price").text);
				Assert.Equal("3", T(s, "DESTROY_BLOCK/Count").text);
				Assert.Equal(Color.red, T(s, "SECOND_LIFE/Price").color);
				Assert.Equal("20", T(s, "FIX_TOWER/Price").text);
				// On this tab an affordable price is black rather than white.
				Assert.Equal(Color.black, T(s, "FIX_TOWER/Price").color);
				s.Run("press FIX_TOWER/Buy");
				Assert.Equal(25, Gold);
				Assert.Equal("1", T(s, "FIX_TOWER/Count").text);
				// FIX_TOWER costs 20 plus 6 a count, so 1 held gives 26 and 3 give 38.
				Assert.Equal("26", T(s, "FIX_TOWER/Price").text);
				Assert.Equal(Color.red, T(s, "FIX_TOWER/Price").color);
			}
		}

		[Fact]
		public void AFinishedVideoGives100GoldThenAHalfHourWait()
		{
			using (var s = Shop(50))
			{
				// The press output holds the advertisement line, and the finished video adds 100
				// gold.
				Assert.Contains("Advertisement: rewardedVideoZone shown", s.Run("press Video"));
				Assert.Equal(150, Gold);
				Assert.False(s.Get<Button>("Video").interactable);
				Assert.Null(s.Find("Video/Enabled"));
				s.Run("wait 1.1");
				// The wait starts at half an hour, 1800 s, less the second or two already gone.
				Assert.InRange(Secs(T(s, "Video/Disabled").text), 1798, 1800);
				s.Run("press Video");
				Assert.Equal(150, Gold);

				// Ten minutes later, after quitting and coming back, twenty are left.
				PlayerPrefs.SetInt("video_moment", PlayerPrefs.GetInt("video_moment", 0) - 600);
				PlayerPrefs.Save();
				s.Restart();
				Host.LoadScene("Shop");
				s.Run("wait 1.1");
				Assert.False(s.Get<Button>("Video").interactable);
				Assert.InRange(Secs(T(s, "Video/Disabled").text), 1198, 1200);

				// After the half hour, leaving and coming back shows the button again.
				PlayerPrefs.SetInt("video_moment", PlayerPrefs.GetInt("video_moment", 0) - 1201);
				s.Run("press Back", "wait 0.1");
				Host.LoadScene("Shop");
				s.Run("wait 0.02");
				Assert.True(s.Get<Button>("Video").interactable);
				Assert.NotNull(s.Find("Video/Enabled"));
				Assert.Null(s.Find("Video/Disabled"));
			}
		}

		[Fact]
		public void BackLoadsPlanetAndWAddsTenPerShownRow()
		{
			using (var s = Shop(50))
			{
				s.Run("key W");
				// W adds 10 gold for each of the EBlockName.COUNT rows on the upgrades tab, and
				// nothing while the Abilities tab is shown.
				Assert.Equal(50 + 10 * (int)EBlockName.COUNT, Gold);
				s.Run("press Abilities", "key W");
				Assert.Equal(50 + 10 * (int)EBlockName.COUNT, Gold);
				s.Run("press Back", "wait 0.1");
				Assert.Equal("Planet", Host.SceneName);
			}
		}

		[Fact]
		public void AbilityPriceGrowsWithCountAndIsChargedBeforeTheCountRises()
		{
			using (var s = Shop(38, c =>
			{
				// Counts of 7, 3 and 1 give prices of 17, 38 and 70.
				c.m_arAbilities[(int)EAbilityType.DESTROY_BLOCK].m_iCountInPlayer = 7;
				c.m_arAbilities[(int)EAbilityType.FIX_TOWER].m_iCountInPlayer = 3;
				c.m_arAbilities[(int)EAbilityType.SECOND_LIFE].m_iCountInPlayer = 1;
			}))
			{
				s.Run("press Abilities");
				Assert.Equal("17", T(s, "DESTROY_BLOCK/Price").text);
				Assert.Equal("70", T(s, "SECOND_LIFE/Price").text);
				// Exactly the price in hand: it can be bought, for the price before the count rises.
				Assert.Equal("38", T(s, "FIX_TOWER/Price").text);
				Assert.Equal(Color.black, T(s, "FIX_TOWER/Price").color);
				s.Run("press FIX_TOWER/Buy");
				// Buying with exactly 38 takes all 38; the count then rises to 4 and the price to
				// 44.
				Assert.Equal(0, Gold);
				Assert.Equal("4", T(s, "FIX_TOWER/Count").text);
				Assert.Equal("44", T(s, "FIX_TOWER/Price").text);

				// Short by one: nothing is taken, nothing is added.
				Game.Instance.m_iGold.Value = 69;
				// With 69 gold, one short of 70, both the check and the attempt refuse, and the
				// gold and count stay as they were.
				Assert.False(Game.Instance.Data.CanBuyAbility(EAbilityType.SECOND_LIFE));
				Assert.False(Game.Instance.Data.TryBuyAbility(EAbilityType.SECOND_LIFE));
				s.Run("press SECOND_LIFE/Buy");
				Assert.Equal(69, Gold);
				Assert.Equal(1, Ctx.m_arAbilities[(int)EAbilityType.SECOND_LIFE].m_iCountInPlayer);
			}
		}
	}
}
