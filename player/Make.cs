// The host's part: what the editor does when a scene is built, in code (objects, components, field values, wiring).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Make
	{
		/// <summary>A world object at (x, y) under the parent, or a root.</summary>
		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

		/// <summary>A world sprite with a box collider of that size.</summary>
		public static GameObject Box(string name, Transform parent, float x, float y, float w, float h)
		{
			var go = Obj(name, parent, x, y);
			go.Add<SpriteRenderer>();
			go.Add<BoxCollider2D>().size = new Vector2(w, h);
			return go;
		}

		public static Camera Camera(Transform parent = null, float y = 0)
		{
			var go = Obj("Main Camera", parent, 0, y);
			go.transform.localPosition = new Vector3(0, y, -10);
			var cam = go.Add<Camera>();
			return cam;
		}

		/// <summary>An overlay canvas: its children are placed in screen pixels.</summary>
		public static GameObject Canvas(string name = "Canvas")
		{
			var go = new GameObject(name);
			var rt = go.Add<RectTransform>();
			rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			rt.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			go.Add<Canvas>();
			return go;
		}

		/// <summary>A UI element of that size centred at screen pixel (x, y) (world units on a world canvas).</summary>
		public static GameObject Ui(string name, Transform parent, float x, float y, float w = 120, float h = 40)
		{
			var go = new GameObject(name);
			var rt = go.Add<RectTransform>();
			rt.SetParent(parent, false);
			rt.sizeDelta = new Vector2(w, h);
			rt.position = new Vector3(x, y, 0);
			return go;
		}

		public static Image Image(string name, Transform parent, float x, float y, float w = 120, float h = 40)
		{
			return Ui(name, parent, x, y, w, h).Add<Image>();
		}

		public static Text Label(string name, Transform parent, float x, float y, string text = "")
		{
			var t = Ui(name, parent, x, y).Add<Text>();
			t.text = text;
			return t;
		}

		/// <summary>A button wired, as in the editor, to a public method of the target (with its argument).</summary>
		public static Button Button(string name, Transform parent, float x, float y, Object target = null, string method = null, object arg = null)
		{
			var btn = Ui(name, parent, x, y).Add<Button>();
			if (target != null) btn.onClick.AddPersistentListener(target, method, arg);
			return btn;
		}

		public static T[] Arr<T>(params T[] items) { return items; }
	}
}
