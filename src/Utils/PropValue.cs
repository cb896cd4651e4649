/*
 * Holds a value and calls its listeners with the new value on every set, whether or not it
 * changed; an extra AddListener overload can call the new listener once with the current value.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class PropValue<T>
    {
        T m_value;
        Action<T> m_listeners;

        public T Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;

                if (m_listeners != null)
                {
                    m_listeners(m_value);
                }
            }
        }

        public void AddListener(Action<T> action)
        {
            m_listeners += action;
        }

        public void AddListener(Action<T> action, bool bInitCall)
        {
            AddListener(action);

            // Only the listener being added gets this initial call.
            if (bInitCall)
                action(Value);
        }

        public void RemoveListener(Action<T> action)
        {
            m_listeners -= action;
        }
    }
}
