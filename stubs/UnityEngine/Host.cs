// Stand-in for the Unity engine's player loop: frames, messages, coroutines, destroys, scene loads and
// input, driven by the console player or a test. Own code, plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_fResumeAt;
        internal int m_iFrame;
        internal bool m_bDone;
    }

    public static class Host
    {
        /// <summary>
        /// Each frame advances time by exactly this step times timeScale, and runs FixedUpdate, one
        /// physics step and the WaitForFixedUpdate resumes once. In Unity, deltaTime is the
        /// measured frame time, and FixedUpdate can run zero or several times in one frame.
        /// </summary>
        const float c_fStep = 0.02f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> s_destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_pendingScene;
        static AsyncOperation s_pendingOp;
        static int s_iFrame;
        static bool s_bBuilding;

        public static TextWriter Output = Console.Out;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }

        // Input for the coming frame, set by the player between frames.
        internal static Vector3 s_mouse = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        internal static bool s_bMouseDown, s_bMouseUp;
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static GameObject s_selected;
        static GameObject s_mouseTarget;
        static string s_mouseMessage;
        static Button s_click;

        public static void Log(string line) { Output.WriteLine(line); }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Log("Exception: " + e);
        }

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        /// <summary>A prefab root: an object tree that the scene does not run; Instantiate makes live clones.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static IEnumerable<GameObject> Roots
        {
            get { return s_objects.Where(o => !o.m_destroyed && o.transform.parent == null && o.IsLive).ToList(); }
        }

        public static void SetMouse(Vector3 screenPos) { s_mouse = screenPos; }

        /// <summary>Mouse down for the next frame; the target (if any) gets OnMouseDown, the button is selected.</summary>
        public static void MouseDown(GameObject target, GameObject selected)
        {
            s_bMouseDown = true;
            s_mouseTarget = target;
            s_mouseMessage = "OnMouseDown";
            s_selected = selected;
        }

        /// <summary>Mouse up for the next frame; the target gets OnMouseUp, a button its click.</summary>
        public static void MouseUp(GameObject target, Button click)
        {
            s_bMouseUp = true;
            s_mouseTarget = target;
            s_mouseMessage = "OnMouseUp";
            s_click = click;
            s_selected = click != null ? click.gameObject : null;
        }

        public static void KeyDown(KeyCode key) { s_keysDown.Add(key); }

        public static void LoadScene(string name)
        {
            foreach (var root in Roots)
                if (!root.m_kept) DestroyNow(root);
            SceneName = name;
            Log("[scene " + name + "]");
            if (!s_scenes.TryGetValue(name, out var build)) return;
            // As a scene asset loads: every object with its field values first, then Awake and OnEnable.
            s_bBuilding = true;
            try { build(); }
            finally { s_bBuilding = false; }
            foreach (var b in s_behaviours.ToList())
                if (!b.m_destroyed && b.gameObject.Running) Wake(b);
        }

        internal static AsyncOperation RequestScene(string name)
        {
            s_pendingScene = name;
            s_pendingOp = new AsyncOperation();
            return s_pendingOp;
        }

        /// <summary>Back to a new start: no objects, time 0, input clear, prefs read again, plug-ins new.</summary>
        public static void Reset()
        {
            foreach (var o in s_objects.ToList())
                if (!o.m_destroyed && o.transform.parent == null) DestroyNow(o);
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_destroys.Clear();
            s_pendingScene = null;
            SceneName = null;
            QuitRequested = false;
            Errors.Clear();
            s_iFrame = 0;
            Time.s_fTime = 0;
            Time.timeScale = 1;
            s_keysDown.Clear();
            s_bMouseDown = s_bMouseUp = false;
            s_selected = s_mouseTarget = null;
            s_click = null;
            PlayerPrefs.s_values = null;
            AudioListener.pause = false;
            AudioListener.volume = 1;
            Plugins.Reset();
        }

        public static void Frame()
        {
            s_iFrame++;
            Time.deltaTime = c_fStep * Time.timeScale;
            Time.s_fTime += Time.deltaTime;

            foreach (var b in Running())
                if (!b.m_started)
                {
                    b.m_started = true;
                    if (Messages.Send(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }

            foreach (var b in Started()) Messages.Send(b, "FixedUpdate");
            foreach (var hit in Physics2D.Step(c_fStep))
                foreach (var b in hit.Item1.GetComponents<MonoBehaviour>())
                    Messages.Send(b, "OnCollisionEnter2D", hit.Item2);
            Resume(c => c.m_wait is WaitForFixedUpdate);

            if (s_mouseTarget != null && s_mouseTarget.Running)
                foreach (var b in s_mouseTarget.GetComponents<MonoBehaviour>())
                    if (b.enabled) Messages.Send(b, s_mouseMessage);
            if (s_click != null && s_click.gameObject.Running && s_click.interactable)
                s_click.onClick.Invoke();
            foreach (var b in Started()) Messages.Send(b, "Update");

            Resume(c => c.m_wait == null || (c.m_wait is WaitForSeconds && Time.s_fTime >= c.m_fResumeAt - 1e-4f));
            foreach (var b in Started()) Messages.Send(b, "LateUpdate");
            Resume(c => c.m_wait is WaitForEndOfFrame);

            foreach (var d in s_destroys.ToList())
                if (d.at <= Time.s_fTime + 1e-4f)
                {
                    s_destroys.Remove(d);
                    DestroyNow(d.obj);
                }

            s_keysDown.Clear();
            s_bMouseDown = s_bMouseUp = false;
            s_selected = s_mouseTarget = null;
            s_click = null;

            // A scene requested through RequestScene loads at the end of the frame that asked for
            // it, and its operation counts as done from then on. In Unity, an asynchronous load
            // can take many frames.
            if (s_pendingScene != null)
            {
                var name = s_pendingScene;
                var op = s_pendingOp;
                s_pendingScene = null;
                LoadScene(name);
                op.m_bDone = true;
            }
        }

        static List<MonoBehaviour> Running()
        {
            return s_behaviours.Where(b => !b.m_destroyed && b.enabled && b.gameObject.Running).ToList();
        }

        static IEnumerable<MonoBehaviour> Started()
        {
            foreach (var b in Running())
                if (b.m_started && !b.m_destroyed && b.enabled && b.gameObject.Running) yield return b;
        }

        // ---- objects ----

        internal static void OnCreated(GameObject go) { s_objects.Add(go); }

        internal static void OnRootChanged(GameObject go)
        {
            if (!s_objects.Contains(go)) s_objects.Add(go);
        }

        internal static void Keep(Object obj)
        {
            var go = obj is Component c ? c.gameObject : obj as GameObject;
            if (go != null) go.m_kept = true;
        }

        internal static void OnAdded(Component comp)
        {
            if (!(comp is MonoBehaviour b)) return;
            s_behaviours.Add(b);
            if (b.gameObject.Running) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (s_bBuilding) return;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.enabled && !b.m_onEnabled && !b.m_destroyed && b.gameObject.Running)
            {
                b.m_onEnabled = true;
                Messages.Send(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (!b.m_onEnabled) return;
            b.m_onEnabled = false;
            StopCoroutines(b);
            Messages.Send(b, "OnDisable");
        }

        internal static void OnInstantiated(GameObject go)
        {
            OnCreated(go);
            foreach (var t in Tree(go.transform)) s_behaviours.AddRange(t.gameObject.GetComponents<MonoBehaviour>());
            if (go.Running) OnActivityChanged(go, false);
        }

        static List<Transform> Tree(Transform t)
        {
            var res = new List<Transform> { t };
            foreach (Transform c in t) res.AddRange(Tree(c));
            return res;
        }

        /// <summary>Awake/OnEnable or OnDisable for the behaviours whose running state changed.</summary>
        internal static void OnActivityChanged(GameObject go, bool bWasRunning)
        {
            bool bNow = go.Running;
            if (bNow == bWasRunning) return;
            foreach (var t in Tree(go.transform))
                foreach (var b in t.gameObject.GetComponents<MonoBehaviour>())
                    if (bNow && t.gameObject.Running) Wake(b);
                    else if (!bNow) Sleep(b);
        }

        internal static void OnEnabledChanged(Behaviour beh)
        {
            if (!(beh is MonoBehaviour b)) return;
            // Setting enabled to false goes through Sleep, which stops the behaviour's coroutines.
            // In Unity, disabling a MonoBehaviour leaves its coroutines running; only deactivating
            // or destroying its GameObject stops them.
            if (b.enabled) Wake(b); else Sleep(b);
        }

        internal static void Destroy(Object obj, float fDelay)
        {
            if ((object)obj == null) return;
            s_destroys.Add((obj, Time.s_fTime + fDelay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in Tree(go.transform))
                    foreach (var b in t.gameObject.GetComponents<MonoBehaviour>()) Sleep(b);
                foreach (var t in Tree(go.transform))
                {
                    foreach (var b in t.gameObject.GetComponents<MonoBehaviour>())
                        if (b.m_awoken) Messages.Send(b, "OnDestroy");
                    foreach (var c in t.gameObject.m_components) c.m_destroyed = true;
                    t.gameObject.m_destroyed = true;
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour b)
                {
                    Sleep(b);
                    if (b.m_awoken) Messages.Send(b, "OnDestroy");
                }
                comp.m_destroyed = true;
                comp.gameObject.m_components.Remove(comp);
            }
            else
                obj.m_destroyed = true;
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner };
            co.m_stack.Push(routine);
            if (!owner.gameObject.Running)
            {
                Log("Coroutine couldn't be started because " + owner.name + " is inactive");
                return co;
            }
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_coroutines)
                if (co.m_owner == (object)owner) co.m_bDone = true;
            s_coroutines.RemoveAll(c => c.m_bDone);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in s_coroutines.ToList())
            {
                if (co.m_bDone || co.m_owner.m_destroyed || co.m_iFrame >= s_iFrame && !(co.m_wait is WaitForEndOfFrame)) continue;
                if (co.m_wait is Coroutine other) { if (other.m_bDone) Step(co); continue; }
                if (co.m_wait is AsyncOperation op) { if (op.isDone) Step(co); continue; }
                if (ready(co)) Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_bDone || c.m_owner.m_destroyed);
        }

        static void Step(Coroutine co)
        {
            while (!co.m_bDone)
            {
                var top = co.m_stack.Peek();
                bool bMore;
                try { bMore = top.MoveNext(); }
                catch (Exception e) { Fail(e); co.m_bDone = true; return; }
                if (co.m_bDone) return;
                if (!bMore)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { co.m_bDone = true; return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                co.m_wait = cur;
                co.m_iFrame = s_iFrame;
                if (cur is WaitForSeconds w) co.m_fResumeAt = Time.s_fTime + w.m_fSeconds;
                return;
            }
        }
    }
}
