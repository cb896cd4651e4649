// Stand-in for the Unity engine's UI parts (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// own code, plain; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call wired in the scene (the editor's persistent call): Instantiate points its target at the clone.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object m_target;
        public string m_method;
        public object m_arg;
    }

    public class UnityEvent
    {
        public List<PersistentCall> m_calls = new List<PersistentCall>();
        [NonSerialized] UnityAction m_runtime;

        public void AddListener(UnityAction call) { m_runtime += call; }
        public void RemoveListener(UnityAction call) { m_runtime -= call; }

        /// <summary>What the editor does when a button is wired to a public method (with its argument, if any).</summary>
        public void AddPersistentListener(Object target, string method, object arg = null)
        {
            m_calls.Add(new PersistentCall { m_target = target, m_method = method, m_arg = arg });
        }

        public void Invoke()
        {
            foreach (var call in new List<PersistentCall>(m_calls))
            {
                var m = call.m_target.GetType().GetMethod(call.m_method, BindingFlags.Instance | BindingFlags.Public);
                try { m.Invoke(call.m_target, m.GetParameters().Length == 0 ? null : new[] { call.m_arg }); }
                catch (TargetInvocationException e) { Host.Fail(e.InnerException); }
            }
            m_runtime?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    [RequireComponent(typeof(Image))]
    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static readonly EventSystem s_current = new EventSystem();
        public static EventSystem current { get { return s_current; } }

        /// <summary>The UI button pressed in this frame, else null.</summary>
        public GameObject currentSelectedGameObject { get { return Host.s_selected; } }
    }
}
