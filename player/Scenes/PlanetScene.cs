// The host's part: the "Planet" scene's builder.
using System.Collections.Generic;
using UnityEngine;
using UI;
using Utils;

namespace Player
{
	/// <summary>
	/// What the scene's animation clips do to a panel: it shows while the Animator's "isopen" is set
	/// (the tower menu), or while the Animation plays "MenuShow" (the upper menu).
	/// </summary>
	class PanelClip : MonoBehaviour
	{
		/// <summary>
		/// The panel that this script switches on and off every frame, so setting it active
		/// anywhere else lasts only until the next LateUpdate.
		/// </summary>
		public GameObject m_panel;

		/// <summary>
		/// The object needs an Animation or an Animator; when both are present the Animation wins.
		/// </summary>
		void LateUpdate()
		{
			var anim = GetComponent<Animation>();
			m_panel.SetActive(anim != null ? anim.IsPlaying("MenuShow") : GetComponent<Animator>().GetBool("isopen"));
		}
	}

	public static partial class Scenes
	{
		/// <summary>
		/// Planets sit 10 units apart along x, and each castle and place sits 2.2 units from its
		/// planet's centre, on the edge of the planet's 4 by 4 box.
		/// </summary>
		const float c_fPlanetStep = 10, c_fPlaceRadius = 2.2f;

		/// <summary>
		/// The prefabs and shared effects are made first because the views, places and planets
		/// below keep references to them; the planets are built next, and InPlanet is created last
		/// and linked to them.
		/// </summary>
		static void Planet()
		{
			var cam = Make.Camera();
			var canvas = Make.Canvas().transform;

			// Prefabs: effects, tower blocks, the place views per state and the castle states.
			var tap = Effect("Tap");
			var coins = Effect("Coins");
			// The coins effect flies to the anchor named "gold", which is added to the gold label
			// further down, with m_fTime 0.5.
			var fly = coins.gameObject.Add<MoveToAncoreAnimator>();
			fly.m_strAnchor = "gold";
			fly.m_fTime = 0.5f;
			var explosion = Effect("Explosion");
			var shield = Effect("Shield");
			// The glow is a child of the shield prefab, so every shield instance carries a glow
			// that turns at speed 90 about the z axis.
			var glow = Make.Obj("Glow", shield);
			glow.Add<SpriteRenderer>();
			var rot = glow.Add<ConstRotation>();
			rot.m_fSpeed = 90;
			rot.m_vAxis = Vector3.forward;

			// Each place view is its own prefab, and every view shares the one tap effect; the
			// bubbles sit at local height 1.2, or 2.6 for the tower's.
			var forSale = View<NeedBuyPlaceState>("ForSale", tap);
			var buy = Bubble("Buy", forSale.transform, 1.2f, forSale, "OnBubbleClick");
			forSale.m_bubbleText = Make.Label("Cost", buy, 0, 1.2f);
			forSale.m_anchor = Anchor(buy.gameObject, "", true);

			var ready = View<ReadyPlaceState>("Ready", tap);
			ready.gameObject.Add<BoxCollider2D>();
			ready.m_bubble = Bubble("Build", ready.transform, 1.2f, ready, "OnPressBubble");
			Make.Obj("Arrow", ready.m_bubble, 0, 0.6f).Add<ArrowAnim>();
			// A world anchor named "tower_ready" sits on the build bubble itself, so a finger or
			// effect that looks up that name finds the bubble.
			Anchor(ready.m_bubble.gameObject, "tower_ready", true);

			// One tower view serves both the TOWER and ATTACKED states (see the place loop); its
			// base, block and top prefabs are bare sprite objects.
			var tower = View<PlanetStateTower>("Tower", tap);
			var t = tower.transform;
			tower.m_towerBeginBlockPref = Effect("Base");
			tower.m_towerBlockPref = Effect("Block");
			tower.m_towerEndPref = Effect("Top");
			// The body is a world canvas 0.8 wide and 1.8 tall, and tapping it calls OnTowerClick
			// on the view.
			WorldUi(Make.Button("Body", t, 0, 0.8f, tower, "OnTowerClick").gameObject, 0.8f, 1.8f);
			tower.m_bubble = Bubble("Bubble", t, 2.6f, tower, "OnBubbleClick");
			tower.m_goldCount = Make.Label("Income", tower.m_bubble, 0, 2.7f);
			tower.m_goldProgress = Make.Image("Fill", tower.m_bubble, 0, 2.4f, 0.8f, 0.1f);
			// The income and hp labels share one spot in the bubble; the hp label starts hidden,
			// so the income shows first.
			tower.m_healsCount = Make.Label("Hp", tower.m_bubble, 0, 2.7f);
			tower.m_healsCount.gameObject.SetActive(false);
			tower.m_anchor = Anchor(tower.m_bubble.gameObject, "", true);
			var knights = WorldUi(Make.Image("Knights", t, 0.7f, 0.4f).gameObject, 0.5f, 0.8f);
			tower.m_heros = knights.transform;
			tower.m_knightHp = Make.Label("KnightHp", knights.transform, 0.7f, 1).transform;
			knights.SetActive(false);
			// The menu's Animator drives PanelClip, so the Boost and Rebuild buttons show only
			// while its "isopen" bool is set, whatever active state they were built with.
			var menu = WorldUi(Make.Ui("Menu", t, 0, 1.4f), 2, 0.6f);
			tower.m_memuAnim = menu.Add<Animator>();
			var buttons = Make.Ui("Buttons", menu.transform, 0, 1.4f, 2, 0.6f);
			Make.Button("Boost", buttons.transform, -0.6f, 1.4f, tower, "OnShowDonatsMenuClick");
			Make.Button("Rebuild", buttons.transform, 0.6f, 1.4f, tower, "OnRebuildTowerClick");
			buttons.SetActive(false);
			menu.Add<PanelClip>().m_panel = buttons;
			// Both collect-coins fields hold the same coins prefab, so either one flies to the
			// "gold" anchor.
			tower.m_collectCoinsEffect = tower.m_collectCoinsEffect2 = coins;
			tower.m_explosionEffect = explosion;
			tower.m_donatsEffectPref = shield;

			// The ruins' timer and repair bubbles share one spot, and the repair bubble starts
			// hidden.
			var ruins = View<PlaceStateCrush>("Ruins", tap);
			ruins.m_timerBubble = Bubble("Timer", ruins.transform, 1.2f, ruins, "OnTimerBubbleClick");
			ruins.m_bubbleText = Make.Label("Left", ruins.m_timerBubble, 0, 1.2f);
			ruins.m_buyBubble = Bubble("Repair", ruins.transform, 1.2f, ruins, "OnBuyBubbleClick");
			ruins.m_moneyBuyText = Make.Label("Price", ruins.m_buyBubble, 0, 1.2f);
			ruins.m_buyBubble.gameObject.SetActive(false);

			// Each planet gets both castle states as prefabs: the waiting one has a take bubble
			// anchored as "castle", with three planet icons stacked at one spot; the regen one has
			// a clock bubble with its label.
			var have = Host.Prefab("Waiting").Add<CastleHaveState>();
			var take = Bubble("Take", have.transform, 1.2f, have, "OnPressBubble");
			Anchor(take.gameObject, "castle", true);
			have.m_bubbleText = Make.Label("Count", take, 0, 1.2f);
			have.m_planet1 = Make.Image("BeginIcon", take, -0.3f, 1.2f, 0.3f, 0.3f);
			have.m_planet2 = Make.Image("SecondIcon", take, -0.3f, 1.2f, 0.3f, 0.3f);
			have.m_planet3 = Make.Image("FrozenIcon", take, -0.3f, 1.2f, 0.3f, 0.3f);
			var regen = Host.Prefab("Regen").Add<CastleRegenState>();
			regen.m_bubble = WorldUi(Make.Ui("Clock", regen.transform, 0, 1.2f), 1, 0.6f).transform;
			regen.m_bubble.gameObject.Add<Buble>();
			regen.m_bubbleText = Make.Label("Next", regen.m_bubble, 0, 1.2f);

			// The planets side by side, each with its castle on top and its places around it.
			var planets = new List<Planet>();
			var sliders = new List<PlanetSlider>();
			// The planet list's count decides how many planets, sliders, backgrounds and selector
			// buttons exist, and each planet's entry gives its number of places.
			var data = new Data.GameData(true).m_arPlanets;
			for (int i = 0; i < data.Count; i++)
			{
				// Planet i sits at x = 10 i. Its rotation speed drops by 0.02 per index, and its
				// green and blue drop by 0.2 and 0.1, so planet 1 turns at 0.08 with colour (1,
				// 0.8, 0.9).
				var go = Make.Box(data[i].m_strName, null, i * c_fPlanetStep, 0, 4, 4);
				var planet = go.Add<Planet>();
				planet.m_strName = data[i].m_strName;
				planet.m_fRotationSpeed = 0.1f - i * 0.02f;
				planet.m_color = new Color(1, 1 - i * 0.2f, 1 - i * 0.1f);
				planet.m_stateHavePref = have.transform;
				planet.m_stateRegenPref = regen.transform;
				planet.m_castle = Make.Box("Castle", go.transform, 0, c_fPlaceRadius, 1, 1).transform;
				int n = data[i].m_arPlaces.Count;
				planet.m_places = new PlanetPlace[n];
				for (int k = 0; k < n; k++)
				{
					// Slot 0 is the castle's; place k takes slot k + 1, turned outwards.
					float fAngle = (k + 1) * 360f / (n + 1), fRad = fAngle * Mathf.Deg2Rad;
					// With three places the slots are at 90, 180 and 270 degrees, so place 0 lands
					// at (-2.2, 0) and place 1 at (0, -2.2). The point (-sin, cos) is the up
					// vector turned by the angle, so the rotation below points the place's up away
					// from the centre; angle 0 would give the castle's (0, 2.2).
					var place = Make.Obj("Place" + k, go.transform, -Mathf.Sin(fRad) * c_fPlaceRadius, Mathf.Cos(fRad) * c_fPlaceRadius);
					place.transform.localRotation = Quaternion.AngleAxis(fAngle, Vector3.forward);
					planet.m_places[k] = place.Add<PlanetPlace>();
					// Every place on every planet gets these same five entries, and TOWER and
					// ATTACKED share the tower view.
					planet.m_places[k].m_arStatePrefabs = Make.Arr(
						State(EPlaceState.NEED_BUY, forSale), State(EPlaceState.READY, ready),
						State(EPlaceState.TOWER, tower), State(EPlaceState.ATTACKED, tower), State(EPlaceState.CRUSH, ruins));
				}
				var slider = go.Add<PlanetSlider>();
				slider.m_planet = planet;
				// These names link each slider to the planets on either side; the first planet's
				// left name and the last planet's right name are left empty.
				slider.m_strLeft = i > 0 ? data[i - 1].m_strName : "";
				slider.m_strRight = i < data.Count - 1 ? data[i + 1].m_strName : "";
				slider.m_bSlide = slider.m_bRotate = true;
				planets.Add(planet);
				sliders.Add(slider);
			}

			// InPlanet only exists after the loop, so the sliders get m_logic in this second pass;
			// its arrays are indexed by planet, in the data's order.
			var logic = Make.Obj("InPlanet").Add<InPlanet>();
			logic.m_planets = planets.ToArray();
			logic.m_cameraBg = new SpriteRenderer[planets.Count];
			logic.m_arPrincesView = new Transform[planets.Count];
			for (int i = 0; i < planets.Count; i++)
			{
				sliders[i].m_logic = logic;
				string name = planets[i].m_strName;
				logic.m_cameraBg[i] = Make.Obj("Bg" + name, cam.transform).Add<SpriteRenderer>();
				// Each planet gets its own princesses label, and all of them sit at the same
				// screen spot.
				logic.m_arPrincesView[i] = Make.Label("Princesses", canvas, 240, 760).transform;
				logic.m_arPrincesView[i].gameObject.Add<PrincesView>();
				// Selector i sits at x 120 + 120 i and passes the planet's name as the argument to
				// OnChangePlanetUI; its sprites are the lower-cased name plus "_on" or "_off".
				var sel = Make.Button("Select" + name, canvas, 120 + i * 120, 40, logic, "OnChangePlanetUI", name).gameObject.Add<PlanetSelector>();
				sel.m_strPlanetName = name;
				sel.m_active = new Sprite(name.ToLower() + "_on");
				sel.m_notActive = new Sprite(name.ToLower() + "_off");
			}

			// The gold label carries the overlay anchor named "gold" that the coins effect flies
			// to.
			var gold = Make.Label("Gold", canvas, 60, 760);
			gold.gameObject.Add<GoldView>().m_bSound = true;
			Anchor(gold.gameObject, "gold", false);

			// The upper menu's Animation drives its PanelClip, so MenuDlg, hidden at first, shows
			// while the "MenuShow" clip plays.
			var upper = Make.Ui("UpperMenu", canvas, 420, 700, 120, 200);
			var um = upper.Add<UpperMenu>();
			upper.Add<Animation>();
			um.m_menuBtn = SoundButton("MenuBtn", upper.transform, 440, 760, um, "SwitchMenuState").transform;
			Anchor(um.m_menuBtn.gameObject, "menu", false);
			var menuDlg = Make.Ui("MenuDlg", upper.transform, 420, 640, 120, 160);
			um.m_menuDlg = menuDlg.transform;
			SoundButton("Back", menuDlg.transform, 420, 700, logic, "OnBack");
			SoundButton("Shop", menuDlg.transform, 420, 640, logic, "OnShop");
			MuteButton(menuDlg.transform, 420, 580);
			menuDlg.SetActive(false);
			upper.Add<PanelClip>().m_panel = menuDlg;

			// Both tower dialogs start hidden and are reached through InPlanet's fields; the
			// destroy dialog reuses the tower view's explosion prefab.
			var boost = Make.Ui("TowerDlg", canvas, 240, 400, 400, 300).Add<TowerDlg>();
			boost.m_price = Make.Label("BoostPrice", boost.transform, 240, 480);
			boost.m_progress = Make.Image("BoostProgress", boost.transform, 240, 430, 300, 20);
			boost.m_time = Make.Label("BoostTime", boost.transform, 240, 380);
			boost.m_buy = Make.Button("BuyBoost", boost.transform, 180, 300, boost, "OnPressBuy");
			Make.Button("CloseBoost", boost.transform, 300, 300, boost, "OnPressClose");
			boost.gameObject.SetActive(false);
			logic.m_towerDlg = boost;

			var destroy = Make.Ui("DestroyTowerDlg", canvas, 240, 400, 400, 300).Add<DestroyTowerDlg>();
			destroy.m_cost = Make.Label("RebuildCost", destroy.transform, 240, 450);
			destroy.m_destroyEffect = explosion;
			Make.Button("BuyRebuild", destroy.transform, 180, 300, destroy, "OnPressBuy");
			Make.Button("CloseRebuild", destroy.transform, 300, 300, destroy, "OnPressClose");
			destroy.gameObject.SetActive(false);
			logic.m_destroyDlg = destroy;

			Dialog(canvas);
			logic.m_loadingScreen = Loading(canvas);
			Make.Button("W", canvas, 20, 20, logic, "__OnPressW");
		}

		/// <summary>The dialog window: the replica panel with the five characters, the help panel with the finger.</summary>
		static void Dialog(Transform canvas)
		{
			// The replica content and the help panel both start hidden under one DialogWnd, and
			// the character images are stacked at one spot in the content.
			var dlg = Make.Ui("DialogWnd", canvas, 240, 150, 480, 300).Add<DialogWnd>();
			var content = Make.Ui("Content", dlg.transform, 240, 150, 460, 280);
			content.SetActive(false);
			dlg.m_content = content.transform;
			dlg.m_header = Make.Label("Header", content.transform, 240, 270);
			dlg.m_text = Make.Label("Text", content.transform, 280, 160);
			Make.Image("Rays", content.transform, 80, 160, 120, 120).gameObject.Add<UiRorator>().m_fSpeed = 1;
			// Character i gets ECharacter value i, so these names must stay in the enum's order;
			// the image names drop their spaces, so "Princess Big" becomes "PrincessBig".
			var names = Make.Arr("Dwarf", "Princess", "Princess Big", "Knight", "King");
			dlg.m_arCharInfo = new CharInfo[names.Length];
			for (int i = 0; i < names.Length; i++)
				dlg.m_arCharInfo[i] = new CharInfo { m_eType = (ECharacter)i, m_strName = names[i], m_image = Make.Image(names[i].Replace(" ", ""), content.transform, 80, 160, 100, 100) };
			Make.Button("Next", content.transform, 400, 40, dlg, "OnPressNext");

			var help = Make.Ui("Help", dlg.transform, 240, 400, 480, 800);
			help.SetActive(false);
			dlg.m_helpContext = help.transform;
			dlg.m_helpDlg = Make.Image("HelpDlg", help.transform, 240, 120, 400, 100).transform;
			dlg.m_helpText = Make.Label("HelpText", dlg.m_helpDlg, 240, 120);
			// The finger's two frame images overlap at one spot, and the finger and the dialog
			// window each hold a link to the other.
			var finger = Make.Ui("Finger", help.transform, 240, 400, 80, 80).Add<Finger>();
			finger.m_frames = Make.Arr(Make.Image("Frame1", finger.transform, 240, 400, 80, 80), Make.Image("Frame2", finger.transform, 240, 400, 80, 80));
			finger.m_anchor = "";
			finger.m_dialogs = dlg;
			dlg.m_finger = finger;
		}

		/// <summary>A place view's prefab: its view script (with the CanvasGroup it requires) and the tap effect.</summary>
		static T View<T>(string name, Transform tap) where T : PlaceStateView
		{
			var view = Host.Prefab(name).Add<T>();
			view.m_tapEffect = tap;
			return view;
		}

		static StatePrefab State(EPlaceState state, Component view)
		{
			// The view's transform is the prefab that the place spawns for that state.
			return new StatePrefab { m_state = state, m_pref = view.transform };
		}

		/// <summary>A world-space canvas of that size (world units) on a UI object.</summary>
		static GameObject WorldUi(GameObject go, float w, float h)
		{
			// The object must come from Make.Ui, directly or through Make.Image or Make.Button,
			// because that adds the RectTransform this cast needs; any other object makes the cast
			// throw.
			go.Add<Canvas>().renderMode = RenderMode.WorldSpace;
			((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
			return go;
		}

		/// <summary>A bubble over a place or castle: kept upright (Buble), a button wired to the view's method.</summary>
		static Transform Bubble(string name, Transform parent, float y, Object target, string method)
		{
			// The bubble is a button centred over its parent at local height y, on a world canvas
			// 1 by 0.6 units, and a click calls the method on the target.
			var go = WorldUi(Make.Button(name, parent, 0, y, target, method).gameObject, 1, 0.6f);
			go.Add<Buble>();
			return go.transform;
		}
	}
}
