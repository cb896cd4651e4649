/*
 * Wraps a multicast Action: listeners are added and removed, and Invoke returns the combined
 * delegate, which starts as a no-op so it is never null.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class Event<TProc>
    {
        Action<TProc> m_action = (a) => {};

        public Action<TProc> Invoke
        {
            get
            {
                return m_action;
            }
        }

        public void AddListener(Action<TProc> proc)
        {
            m_action += proc;
        }

        public void RemoveListener(Action<TProc> proc)
        {
            m_action -= proc;
        }
    }
}
