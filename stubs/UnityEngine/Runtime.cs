// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Camera, Application,
// PlayerPrefs, Resources, audio, rendering components, Debug): own code, plain, no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_fTime;
        public static float time { get { return s_fTime; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { None, Escape, W, X }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.s_mouse; } }
        /// <summary>
        /// Only button 0 can ever report a press in this stub, read from host state; Unity reports
        /// the other mouse buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.s_bMouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Host.s_bMouseUp; }
        public static bool GetKeyDown(KeyCode key) { return Host.s_keysDown.Contains(key); }
        /// <summary>A key is held for the one frame the player presses it.</summary>
        public static bool GetKey(KeyCode key) { return Host.s_keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 by 800 in this stub, whereas Unity's Screen.width and Screen.height report
        /// the size of the real window.
        /// </summary>
        public const int width = 480;
        public const int height = 800;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>
        /// Gives the first enabled, active camera under any root, with no check of the MainCamera
        /// tag that Unity's Camera.main requires.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var root in Host.Roots)
                {
                    var cam = root.GetComponentInChildren<Camera>();
                    if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        /// <summary>
        /// Always maps as an unrotated orthographic camera in this stub, ignoring the transform's
        /// rotation and the orthographic flag, both of which Unity takes into account.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_bDone;
        public bool isDone { get { return m_bDone; } }
        public float progress { get { return m_bDone ? 1f : 0.9f; } }
    }

    public static class Application
    {
        public static string version = "1.0";

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".towergame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static void LoadLevel(string name) { Host.RequestScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestScene(name); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    /// <summary>Preferences kept in a JSON file in the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                    s_values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        /// <summary>The file with that path and any extension under the Resources folder beside the program.</summary>
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                if (Path.GetExtension(file) == ".wav")
                    return new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
                return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] public bool isPlaying;

        /// <summary>
        /// Only records whether a clip is set; no sound plays, unlike Unity's AudioSource.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out var v) && v; }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] string m_playing;
        public bool Play(string animation) { m_playing = animation; return true; }
        public bool IsPlaying(string name) { return m_playing == name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        Sprite() { }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Both do nothing in this stub, so the texture never holds pixels; Unity copies pixels
        /// from the screen and uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Logged like an ordinary message in this stub; Unity marks it as an error.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }
}
