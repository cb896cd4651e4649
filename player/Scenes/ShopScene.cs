// The host's part: the "Shop" scene's builder.
using UnityEngine;
using UI;
using Data;

namespace Player
{
	public static partial class Scenes
	{
		static void Shop()
		{
			Make.Camera();
			var canvas = Make.Canvas().transform;
			var shop = Make.Obj("InShop").Add<InShop>();
			Make.Label("Gold", canvas, 240, 770).gameObject.Add<GoldView>();

			// The tabs: the scene opens on the upgrades, so their tab cannot be pressed.
			shop.m_upgradeBtn = SoundButton("Upgrades", canvas, 140, 720, shop, "OnShowUpgrades");
			shop.m_upgradeBtn.interactable = false;
			shop.m_abilitiesBtn = SoundButton("Abilities", canvas, 340, 720, shop, "OnShowAbilities");

			// The upgrades panel: a row for each block of StaticData's table.
			shop.m_upgrades = Make.Ui("UpgradesPanel", canvas, 240, 420, 480, 560).transform;
			for (int i = 0; i < (int)EBlockName.COUNT; i++)
			{
				float y = 670 - i * 60;
				var row = Make.Ui(((EBlockName)i).ToString(), shop.m_upgrades, 240, y, 460, 56);
				var item = row.Add<ShopItem>();
				item.m_eBlockName = (EBlockName)i;
				item.m_hpView = Make.Label("Hp", row.transform, 60, y);
				item.m_progressPreview = Make.Image("Preview", row.transform, 190, y, 120, 12);
				item.m_progress = Make.Image("Progress", row.transform, 190, y, 120, 12);
				item.m_price = Make.Label("Price", row.transform, 310, y);
				item.m_buyBtn = SoundButton("Buy", row.transform, 420, y, item, "OnPressBuy").transform;
				item.m_maxBtn = Make.Button("Max", row.transform, 420, y).transform;
			}

			// The abilities panel, hidden until its tab is pressed (its items refresh when shown).
			var abilities = Make.Ui("AbilitiesPanel", canvas, 240, 420, 480, 560);
			abilities.SetActive(false);
			shop.m_abilities = abilities.transform;
			for (int i = 0; i < (int)EAbilityType.COUNT; i++)
			{
				float y = 640 - i * 100;
				var row = Make.Ui(((EAbilityType)i).ToString(), shop.m_abilities, 240, y, 460, 90);
				var item = row.Add<ShopAbilitieItem>();
				item.m_eAbilityType = (EAbilityType)i;
				item.m_countText = Make.Label("Count", row.transform, 80, y);
				item.m_price = Make.Label("Price", row.transform, 280, y);
				item.m_buyBtn = SoundButton("Buy", row.transform, 400, y, item, "OnPressBuy").image;
			}

			// 100 gold for a video; its disabled part counts the wait down.
			shop.m_viewVideoBtn = SoundButton("Video", canvas, 340, 60, shop, "OnPressWatchVideo");
			shop.m_videoEnable = Make.Label("Enabled", shop.m_viewVideoBtn.transform, 340, 60, "+100").transform;
			shop.m_videoDisable = Make.Label("Disabled", shop.m_viewVideoBtn.transform, 340, 60);
			SoundButton("Back", canvas, 140, 60, shop, "OnBack");
			shop.m_loadingScreen = Loading(canvas);
		}
	}
}
