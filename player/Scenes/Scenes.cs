// The host's part: one builder per scene, creating what the scene's asset holds.
using UnityEngine;
using UI;

namespace Player
{
	public static partial class Scenes
	{
		public static void RegisterAll()
		{
			Host.RegisterScene("Enter", Enter);
			Host.RegisterScene("Start", Start);
			Host.RegisterScene("About", About);
			Host.RegisterScene("Build", Build);
			Host.RegisterScene("Planet", Planet);
			Host.RegisterScene("Shop", Shop);
		}

		static void Enter()
		{
			Make.Obj("GameEnterScreen").Add<GameEnterScreen>();
		}

		/// <summary>The loading screen: hidden until a load, with its progress bar.</summary>
		public static LoadingScreen Loading(Transform canvas)
		{
			var go = Make.Ui("LoadingScreen", canvas, 240, 400, 480, 800);
			var ls = go.Add<LoadingScreen>();
			ls.m_progress = Make.Image("Progress", go.transform, 240, 100, 400, 20);
			ls.m_progress.fillAmount = 0;
			go.SetActive(false);
			return ls;
		}

		/// <summary>A button at (x, y) with the click sound, as the menus' buttons carry.</summary>
		static UnityEngine.UI.Button SoundButton(string name, Transform parent, float x, float y, Object target = null, string method = null, object arg = null)
		{
			var btn = Make.Button(name, parent, x, y, target, method, arg);
			btn.gameObject.Add<ButtonSound>();
			return btn;
		}

		/// <summary>A prefab of one object (an effect or a tower block).</summary>
		static Transform Effect(string name)
		{
			var go = Host.Prefab(name);
			go.Add<SpriteRenderer>();
			return go.transform;
		}

		/// <summary>A named anchor for the finger and the flying coins: world objects as they are, overlay UI through the camera.</summary>
		static UiAnimAnchor Anchor(GameObject go, string name, bool bWorld)
		{
			var anchor = go.Add<UiAnimAnchor>();
			anchor.m_strName = name;
			anchor.m_bIsUi = !bWorld;
			anchor.m_bUpdate = true;
			return anchor;
		}

		/// <summary>The sound on/off button with its two sprites.</summary>
		static void MuteButton(Transform parent, float x, float y)
		{
			var mute = Make.Button("Sound", parent, x, y).gameObject.Add<ButtonMuteSound>();
			mute.m_on = new Sprite("sound_on");
			mute.m_off = new Sprite("sound_off");
		}

		static void Start()
		{
			Make.Camera();
			var canvas = Make.Canvas().transform;
			var menu = Make.Obj("StartMenu").Add<StartMenu>();
			SoundButton("Play", canvas, 240, 500, menu, "OnPressStart");
			SoundButton("About", canvas, 240, 440, menu, "OnPressAbout");
			SoundButton("Leaderboards", canvas, 240, 380, menu, "ShowLeadbordsUi");
			SoundButton("Achievements", canvas, 240, 320, menu, "ShowAchievementUi");
			SoundButton("BuyFullGame", canvas, 240, 260, menu, "OnPressBuyFullGame");
			SoundButton("ResetSave", canvas, 240, 200, menu, "OnPressResetSave");
			MuteButton(canvas, 440, 760);
			Make.Ui("Version", canvas, 420, 20).Add<ShowVersionText>();
			menu.m_debug = Make.Label("Debug", canvas, 60, 20);

			var logo = Make.Box("Logo", null, 0, 2.5f, 4, 1.5f);
			var body = logo.Add<Rigidbody2D>();
			body.gravityScale = 0;
			body.drag = 3;
			logo.Add<LogoTap>();
			menu.m_loadingScreen = Loading(canvas);
		}

		static void About()
		{
			Make.Camera();
			var canvas = Make.Canvas().transform;
			var credits = Make.Obj("CreditsScreen").Add<CreditsScreen>();
			Make.Label("Credits", canvas, 240, 600, "Design, code and art: the team");
			SoundButton("Back", canvas, 240, 100, credits, "OnPressBack");
			var links = Make.Obj("Links").Add<SocialBtn>();
			SoundButton("Facebook", canvas, 240, 300, links, "OnOpenUrl", "https://facebook.com/");
			SoundButton("Twitter", canvas, 240, 240, links, "OnOpenUrl", "https://twitter.com/");
		}
	}
}
