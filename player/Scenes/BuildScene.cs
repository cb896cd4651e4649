// The host's part: the "Build" scene's builder.
using UnityEngine;
using UI;
using Data;

namespace Player
{
	/// <summary>
	/// The scene's animation of the block spawn: it swings from side to side under the camera pivot,
	/// starting at the middle and moving right, one full swing (there and back) per period. At the ends
	/// a released block misses the tower and the platform.
	/// </summary>
	public class SpawnSwing : MonoBehaviour
	{
		public float m_fAmplitude = 2.8f;
		public float m_fPeriod = 3.0f;

		void Update()
		{
			float fSpeed = 4 * m_fAmplitude / m_fPeriod;
			var pos = transform.localPosition;
			pos.x = Mathf.PingPong(Time.time * fSpeed + m_fAmplitude, 2 * m_fAmplitude) - m_fAmplitude;
			transform.localPosition = pos;
		}
	}

	public static partial class Scenes
	{
		// World layout: the platform's top, where the BEGIN block rests with its centre at -6.16
		// (TowerHeightView's and InGame's zero), the camera pivot at its lowest (-4.65), the spawn
		// three units above the pivot.
		public const float c_fPlatformTop = -6.5f;
		public const float c_fPlatformWidth = 2.6f;
		public const float c_fPivotY = -4.65f;
		public const float c_fSpawnHeight = 3.0f;
		public const float c_fFirstLevelY = -4.16f;

		/// <summary>A block prefab: a sprite (one of two at random) with a box of that size, a body and the Block script.</summary>
		static Block BlockPrefab(EBlockName eName, float w, float h, Transform effect, bool bFinal = false)
		{
			var go = Host.Prefab(eName.ToString());
			var sr = go.Add<SpriteRenderer>();
			string strSprite = "block_" + eName.ToString().ToLowerInvariant();
			sr.sprite = new Sprite(strSprite);
			go.Add<BoxCollider2D>().size = new Vector2(w, h);
			go.Add<Rigidbody2D>();
			var block = go.Add<Block>();
			block.m_eName = eName;
			block.m_bIsFinal = bFinal;
			block.m_fCrushHeight = c_fPlatformTop;
			block.m_abilityEffect = effect;
			go.Add<RandomSprite>().m_arOtherSprites = Make.Arr(new Sprite(strSprite + "_a"), new Sprite(strSprite + "_b"));
			return block;
		}

		/// <summary>A UI panel (a RectTransform with an image) under the canvas.</summary>
		static RectTransform Panel(string name, Transform parent, float x, float y, float w, float h)
		{
			var img = Make.Image(name, parent, x, y, w, h);
			return (RectTransform)img.transform;
		}

		/// <summary>One ability button at the right edge: its count, cooldown fill, background and cast effect.</summary>
		static AbilityBtn AbilityButton(string name, Transform panel, float y, EAbilityType eType, InGame inGame, Transform castEffect, string strAnchor)
		{
			var btn = SoundButton(name, panel, 440, y);
			var bg = Make.Image("Bg", btn.transform, 440, y, 60, 60);
			var progress = Make.Image("Progress", btn.transform, 440, y, 60, 60);
			var count = Make.Label("Count", btn.transform, 460, y - 20);
			var ab = btn.gameObject.Add<AbilityBtn>();
			ab.m_eType = eType;
			ab.m_progress = progress;
			ab.m_count = count;
			ab.m_bg = bg.transform;
			ab.m_ingameMenu = inGame;
			ab.m_castEffect = castEffect;
			ab.m_effectAnchoreName = strAnchor;
			return ab;
		}

		static void Build()
		{
			// Prefabs: the ability effects, then one block per name, by set.
			var abilityEffect = Effect("AbilityEffect");
			var castEffect = Effect("CastEffect");

			var logic = Make.Obj("GameLogic").Add<GameLogic>();
			logic.m_arBlocks01 = Make.Arr(
				BlockPrefab(EBlockName.SIMPLE, 1.6f, 0.6f, abilityEffect),
				BlockPrefab(EBlockName.SLIM, 1.0f, 0.9f, abilityEffect));
			logic.m_arBlocks02 = Make.Arr(
				BlockPrefab(EBlockName.BROAD, 2.2f, 0.6f, abilityEffect),
				BlockPrefab(EBlockName.BROAD_HARD, 2.2f, 0.7f, abilityEffect),
				BlockPrefab(EBlockName.BROAD_P, 2.4f, 0.5f, abilityEffect));
			logic.m_arBlocks03 = Make.Arr(
				BlockPrefab(EBlockName.BROAD_ZIGZAG, 2.0f, 0.8f, abilityEffect),
				BlockPrefab(EBlockName.SLIM_ZIGZAG, 1.2f, 1.0f, abilityEffect));
			logic.m_endBlock = BlockPrefab(EBlockName.FINAL, 1.6f, 1.2f, abilityEffect, true);

			// The tower's base: it falls the last bit onto the platform at start, a child of GameLogic
			// like every released block.
			var begin = Make.Box("BEGIN", logic.transform, 0, c_fPlatformTop + 0.34f + 0.2f, 2.4f, 0.68f);
			begin.GetComponent<SpriteRenderer>().sprite = new Sprite("block_begin");
			begin.Add<Rigidbody2D>();
			var beginBlock = begin.Add<Block>();
			beginBlock.m_eName = EBlockName.BEGIN;
			beginBlock.m_fCrushHeight = c_fPlatformTop;
			beginBlock.m_abilityEffect = abilityEffect;

			// The platform: a static collider.
			var platform = Make.Box("Platform", null, 0, c_fPlatformTop - 0.5f, c_fPlatformWidth, 1);
			platform.GetComponent<SpriteRenderer>().sprite = new Sprite("platform");

			// The camera pivot: the main camera with the planet's backgrounds, and the swinging spawn.
			var pivot = Make.Obj("CameraPivot", null, 0, c_fPivotY);
			var cam = Make.Camera(pivot.transform);
			var bg = Make.Obj("Background", cam.transform);
			bg.transform.localPosition = new Vector3(0, 0, 10);
			var planetBg = bg.Add<PlanetBg>();
			planetBg.m_planetBegin = Make.Obj("BgBegin", bg.transform).transform;
			planetBg.m_planetSecond = Make.Obj("BgSecond", bg.transform).transform;
			planetBg.m_planetEnd = Make.Obj("BgFrozen", bg.transform).transform;
			planetBg.m_planetBegin.gameObject.Add<SpriteRenderer>().sprite = new Sprite("bg_begin");
			planetBg.m_planetSecond.gameObject.Add<SpriteRenderer>().sprite = new Sprite("bg_second");
			planetBg.m_planetEnd.gameObject.Add<SpriteRenderer>().sprite = new Sprite("bg_frozen");
			var spawn = Make.Obj("BlockSpawn", pivot.transform, 0, c_fSpawnHeight);
			spawn.Add<SpawnSwing>();
			logic.m_cameraPivot = pivot.transform;
			logic.m_blockSpawn = spawn.transform;

			// The level marker: the level rises when the last block stands above it.
			var levelUp = Make.Obj("TowerLevelUp", null, 0, c_fFirstLevelY);
			levelUp.Add<SpriteRenderer>().sprite = new Sprite("level_line");
			var tlu = levelUp.Add<TowerLevelUp>();
			tlu.m_gameLogic = logic;
			tlu.m_levelOffsets = new[] { 2, 3, 3, 3, 4, 4, 5 };
			tlu.m_text = Make.Obj("LevelText", levelUp.transform, 1.5f, 0.3f).Add<UnityEngine.UI.Text>();
			tlu.m_arTextes = new[] { "Next level", "Higher!", "Reach me!" };

			// The HUD.
			var canvas = Make.Canvas().transform;
			var inGame = Make.Obj("InGame").Add<InGame>();
			inGame.m_logic = logic;

			Make.Label("Height", canvas, 60, 770).gameObject.Add<TowerHeightView>();
			Make.Label("Hp", canvas, 60, 740).gameObject.Add<TowerSizeView>();
			Make.Label("Gold", canvas, 60, 710).gameObject.Add<GoldView>().m_bSound = true;

			var pauseBtn = SoundButton("Pause", canvas, 440, 770, inGame, "OnShowPauseDlg");
			var planets = SoundButton("Planets", canvas, 440, 720);
			planets.onClick.AddPersistentListener(planets.gameObject.Add<InSelectPlanet>(), "OnLoadPlanetScreen");

			// The end-building button is wired to two calls, as the editor wires them.
			var endBtn = SoundButton("EndBuild", canvas, 240, 60, inGame, "OnPressEndBuild");
			endBtn.onClick.AddPersistentListener(logic, "OnEndBuilding");
			inGame.m_endBuildBtn = endBtn;

			// The abilities: a backdrop at the right edge, the buttons (hidden ones slide to x 90 from
			// the panel's centre, off screen), and the world spots of their cast effects.
			inGame.m_abilitiesDlgOv = Panel("AbilitiesOv", canvas, 460, 400, 60, 200);
			var abilities = Make.Ui("Abilities", canvas, 480, 400, 120, 200).transform;
			inGame.m_abilitiesDlg = abilities;
			AbilityButton("DestroyBlock", abilities, 460, EAbilityType.DESTROY_BLOCK, inGame, castEffect, "DestroyBlockFx");
			AbilityButton("FixTower", abilities, 400, EAbilityType.FIX_TOWER, inGame, castEffect, "FixTowerFx");
			AbilityButton("SecondLife", abilities, 340, EAbilityType.SECOND_LIFE, inGame, castEffect, "SecondLifeFx");
			float fSpawnScreenY = Screen.height / 2 + c_fSpawnHeight * Screen.height / (2 * cam.orthographicSize);
			// UI points over the world spots where the cast effects show; they follow the camera.
			Anchor(Make.Ui("DestroyBlockFx", canvas, 240, fSpawnScreenY, 10, 10), "DestroyBlockFx", false);
			Anchor(Make.Ui("FixTowerFx", canvas, 240, Screen.height / 2, 10, 10), "FixTowerFx", false);
			Anchor(Make.Ui("SecondLifeFx", canvas, 240, fSpawnScreenY, 10, 10), "SecondLifeFx", false);

			// The pause dialog: its button blinks while it shows.
			var pause = Panel("PauseDlg", canvas, 240, 400, 300, 300);
			pause.gameObject.SetActive(false);
			pause.gameObject.Add<PauseDlg>().m_pauseBtn = pauseBtn;
			SoundButton("Resume", pause, 240, 440, inGame, "OnShowPauseDlg");
			SoundButton("Restart", pause, 240, 360, inGame, "OnRestart");
			inGame.m_pauseDlg = pause;

			// The results: gold gained, tower hp and height; exit, restart, share, leaderboards.
			var results = Panel("Results", canvas, 240, 400, 400, 500);
			Make.Label("ResultsTitle", results, 240, 600, "Tower built!");
			inGame.m_goldsAdd = Make.Label("GoldAdd", results, 240, 540);
			inGame.m_hpAdd = Make.Label("HpAdd", results, 240, 500);
			inGame.m_towerHeight = Make.Label("TowerHeight", results, 240, 460);
			SoundButton("Exit", results, 240, 380, inGame, "OnExit");
			SoundButton("Restart", results, 240, 320, inGame, "OnRestart");
			SoundButton("Share", results, 240, 260, inGame, "OnShared");
			SoundButton("Leaderboards", results, 240, 200, inGame, "ShowLeadbordsUi");
			results.gameObject.SetActive(false);
			inGame.m_compliteDlg = results;

			inGame.m_loadingScreen = Loading(canvas);
		}
	}
}
