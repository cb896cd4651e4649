// The host's part: runs the engine stand-in's frames and takes the player's typed commands.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Each command runs whole frames through Host, so the next command reads the state those
	/// frames left.
	/// </summary>
	public static class Shell
	{
		/// <summary>
		/// When this is false, Wait runs its frames back to back without sleeping.
		/// </summary>
		public static bool Paced = true;

		/// <summary>Runs one command line; returns false when the player should end.</summary>
		public static bool Execute(string line)
		{
			// Everything after a '#' is dropped, so "press Play # go" runs as "press Play"; a
			// blank or comment-only line does nothing and keeps the player running.
			int iHash = line.IndexOf('#');
			if (iHash >= 0) line = line.Substring(0, iHash);
			var args = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (args.Length == 0) return true;
			// These commands need no object lookup, and returning false from quit ends the read
			// loop in Main.
			switch (args[0])
			{
				case "quit":
					return false;
				case "look":
					Host.Log(args.Length > 1 ? Describe(Find(args[1])) : Look());
					return true;
				case "wait":
					// The number is parsed with the invariant culture, so "0.5" reads the same in
					// any locale.
					Wait(float.Parse(args[1], CultureInfo.InvariantCulture));
					return !Host.QuitRequested;
				case "key":
					// Key names ignore case, so "key escape" gives KeyCode.Escape, and one frame
					// runs after the key goes down.
					Host.KeyDown(Enum.Parse<KeyCode>(args[1], true));
					Host.Frame();
					return !Host.QuitRequested;
			}

			// A name that finds no active object is logged and the player keeps going; with no
			// name the target stays null.
			GameObject target = args.Length > 1 ? Find(args[1]) : null;
			if (args.Length > 1 && target == null)
			{
				Host.Log("no active object " + args[1]);
				return true;
			}
			switch (args[0])
			{
				case "press":
					var btn = target.GetComponent<Button>();
					if (btn == null) { Host.Log(args[1] + " is not a button"); return true; }
					// A button that is not interactable is only reported, and the press is still
					// sent.
					if (!btn.interactable) Host.Log(args[1] + " is not interactable");
					// Down and up land in separate frames; press passes the object as the second
					// argument, while tap and drag pass it as the first.
					Host.SetMouse(ScreenPos(target));
					Host.MouseDown(null, target);
					Host.Frame();
					Host.MouseUp(null, btn);
					Host.Frame();
					break;
				case "tap":
					// With no object named, the tap goes to screen pixel (20, 20) with no target.
					Host.SetMouse(target != null ? ScreenPos(target) : new Vector3(20, 20, 0));
					Host.MouseDown(target, null);
					Host.Frame();
					Host.MouseUp(target, null);
					Host.Frame();
					break;
				case "drag":
					// The form is "drag name dx dy [ox oy]": the offset is added only when both
					// parts are given. The pointer then moves in 15 equal one-frame steps, so dx
					// 150 moves 10 pixels per frame, 17 frames in all.
					var vFrom = ScreenPos(target);
					if (args.Length > 5) vFrom += new Vector3(float.Parse(args[4], CultureInfo.InvariantCulture), float.Parse(args[5], CultureInfo.InvariantCulture), 0);
					var vBy = new Vector3(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture), 0);
					Host.SetMouse(vFrom);
					Host.MouseDown(target, null);
					Host.Frame();
					for (int i = 1; i <= 15; i++)
					{
						Host.SetMouse(vFrom + vBy * (i / 15f));
						Host.Frame();
					}
					Host.MouseUp(target, null);
					Host.Frame();
					break;
				default:
					Host.Log("unknown command " + args[0]);
					break;
			}
			return !Host.QuitRequested;
		}

		/// <summary>Runs frames for that much game time, paced to the wall clock.</summary>
		public static void Wait(float fSeconds)
		{
			var clock = Stopwatch.StartNew();
			// Each frame is 20 ms of game time, so 1 second runs 50 frames; frame i is due i × 20
			// ms after the start, the loop sleeps only when it is ahead, and it catches up after a
			// slow frame without sleeping.
			int iFrames = (int)Math.Round(fSeconds / 0.02f);
			for (int i = 1; i <= iFrames && !Host.QuitRequested; i++)
			{
				Host.Frame();
				int iAhead = (int)(i * 20 - clock.ElapsedMilliseconds);
				if (Paced && iAhead > 0) Thread.Sleep(iAhead);
			}
		}

		/// <summary>Where the object is on the screen: pixels on an overlay canvas, else through the camera.</summary>
		public static Vector3 ScreenPos(GameObject go)
		{
			// The nearest Canvas up the chain decides: an overlay canvas already holds screen
			// pixels, any other mode goes through the main camera, and with no camera the world
			// position is returned.
			for (var t = go.transform; t != null; t = t.parent)
			{
				var canvas = t.GetComponent<Canvas>();
				if (canvas != null)
				{
					if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) return go.transform.position;
					break;
				}
			}
			var cam = Camera.main;
			return cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
		}

		/// <summary>The live active object with that name, or the path of names ending in it.</summary>
		public static GameObject Find(string path)
		{
			// Roots are searched in Host.Roots order, and the first depth-first match wins.
			var names = path.Split('/');
			foreach (var root in Host.Roots)
			{
				var found = Find(root.transform, names);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject Find(Transform t, string[] names)
		{
			// An inactive object hides its whole subtree from the search.
			if (!t.gameObject.activeSelf) return null;
			// The last name must match exactly, and the earlier names must appear among the
			// ancestors in order, with gaps allowed: "Results/Restart" finds Restart anywhere
			// under Results but not the one in PauseDlg.
			if (t.name == names[names.Length - 1])
			{
				var p = t.parent;
				int i = names.Length - 2;
				for (; i >= 0 && p != null; p = p.parent)
					if (p.name == names[i]) i--;
				if (i < 0) return t.gameObject;
			}
			foreach (Transform c in t)
			{
				var found = Find(c, names);
				if (found != null) return found;
			}
			return null;
		}

		public static string Look()
		{
			var sb = new StringBuilder("scene " + Host.SceneName + "\n");
			foreach (var root in Host.Roots) Look(root.transform, 1, sb);
			return sb.ToString().TrimEnd();
		}

		/// <summary>
		/// Inactive objects and their children are left out; roots are indented two spaces and each
		/// level two more.
		/// </summary>
		static void Look(Transform t, int iDepth, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf) return;
			sb.Append(new string(' ', iDepth * 2)).Append(t.name).Append(Summary(t.gameObject)).Append('\n');
			foreach (Transform c in t) Look(c, iDepth + 1, sb);
		}

		/// <summary>
		/// Numbers keep up to two decimals in the invariant culture, so 0.333 gives "0.33" and 1
		/// gives "1".
		/// </summary>
		static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		static string Summary(GameObject go)
		{
			var sb = new StringBuilder();
			var text = go.GetComponent<Text>();
			if (text != null) sb.Append(" \"").Append(text.text).Append('"');
			var btn = go.GetComponent<Button>();
			if (btn != null) sb.Append(btn.interactable ? " [button]" : " [button off]");
			var img = go.GetComponent<Image>();
			if (img != null && img.fillAmount < 1) sb.Append(" fill=").Append(F(img.fillAmount));
			// The alpha is the lowest of the Graphic colour, the sprite colour and the CanvasGroup
			// alpha, with any missing one counting as 1, and it is shown only when below 1.
			float fAlpha = Math.Min(go.GetComponent<Graphic>()?.color.a ?? 1, go.GetComponent<SpriteRenderer>()?.color.a ?? 1);
			fAlpha = Math.Min(fAlpha, go.GetComponent<CanvasGroup>()?.alpha ?? 1);
			if (fAlpha < 1) sb.Append(" alpha=").Append(F(fAlpha));
			foreach (var a in go.GetComponents<AudioSource>())
				if (a.isPlaying) sb.Append(" plays ").Append(a.clip.name);
			return sb.ToString();
		}

		public static string Describe(GameObject go)
		{
			if (go == null) return "no such active object";
			var t = go.transform;
			var sb = new StringBuilder(go.name + Summary(go));
			sb.Append("\n  position ").Append(t.position).Append("  rotation ").Append(F(t.rotation.eulerAngles.z))
				.Append("  scale ").Append(t.localScale);
			var g = go.GetComponent<Graphic>();
			if (g != null) sb.Append("\n  colour ").Append(g.color);
			var sr = go.GetComponent<SpriteRenderer>();
			// An object with both a Graphic and a SpriteRenderer prints two colour lines.
			if (sr != null) sb.Append("\n  colour ").Append(sr.color).Append("  sprite ").Append(sr.sprite?.name ?? "none");
			var img = go.GetComponent<Image>();
			if (img != null) sb.Append("\n  fill ").Append(F(img.fillAmount)).Append("  sprite ").Append(img.sprite?.name ?? "none");
			var txt = go.GetComponent<Text>();
			if (txt != null) sb.Append("\n  text \"").Append(txt.text).Append("\" size ").Append(txt.fontSize);
			return sb.ToString();
		}
	}
}
