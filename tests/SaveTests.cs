/*
 * Saves a game with changed values, restarts the player in the same save folder and checks that
 * every value came back. The first load has the "save" preference available; the second load runs
 * after that preference is emptied, so the game can only read it from the save file.
 */
using Data;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SaveTests
	{
		/// <summary>
		/// Checks each value the test set, along with the list sizes the game starts with.
		/// </summary>
		static void AssertWhole(GameData data)
		{
			Assert.Equal(321, data.m_iGolds);
			Assert.Equal(3, data.m_arPlanets.Count);
			Assert.Equal(5, data.m_arPlanets[0].m_arPlaces.Count);
			var place = data.m_arPlanets[0].m_arPlaces[1];
			Assert.Equal(EPlaceState.TOWER, place.m_eState);
			Assert.Equal(40, place.m_tower.m_iHp);
			Assert.Equal(2, place.m_tower.m_iLevel);
			Assert.Null(data.m_arPlanets[0].m_arPlaces[0].m_tower);
			var ctx = data.m_playerContext;
			Assert.Equal("Second", ctx.m_strCurrentPlanet);
			// Only index 3 was raised, to 2; every other block level stays 0.
			Assert.Equal(new[] { 0, 0, 0, 2, 0, 0, 0, 0, 0 }, ctx.m_arBlocksLevel);
			Assert.Equal(3, ctx.m_arAbilities.Length);
			Assert.Equal(4, ctx.m_arAbilities[1].m_iCountInPlayer);
			Assert.Equal(new[] { "start" }, ctx.m_arSuccessfulDialogs);
			Assert.Equal(5, ctx.m_iHelpState);
		}

		[Fact]
		public void ASavedGameLoadsBackWholeFromThePreferenceAndElseFromTheFile()
		{
			using (var s = new Session())
			{
				var data = Game.Instance.Data;
				// The gold and the planet are set through these values; AssertWhole then reads
				// them as m_iGolds and m_strCurrentPlanet.
				Game.Instance.m_iGold.Value = 321;
				Game.Instance.m_strCurrPlanet.Value = "Second";
				var place = data.m_arPlanets[0].m_arPlaces[1];
				place.m_eState = EPlaceState.TOWER;
				place.m_tower = new Tower { m_iHp = 40, m_iLevel = 2 };
				data.m_playerContext.m_arBlocksLevel[3] = 2;
				data.m_playerContext.m_arAbilities[1].m_iCountInPlayer = 4;
				data.m_playerContext.m_arSuccessfulDialogs.Add("start");
				data.m_playerContext.m_iHelpState = 5;
				data.Save();

				s.Restart();
				AssertWhole(Game.Instance.Data);
				Assert.Equal(321, Game.Instance.m_iGold.Value);

				// Emptying the preference leaves the save.xml file as the only copy to load from.
				PlayerPrefs.SetString("save", string.Empty);
				PlayerPrefs.Save();
				s.Restart();
				AssertWhole(Game.Instance.Data);
			}
		}
	}
}
