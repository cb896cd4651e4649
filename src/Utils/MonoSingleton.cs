/*
 * Lazily creates one persistent GameObject per T that holds the T component, and hands that
 * component out.
 */
using UnityEngine;

namespace Utils
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static GameObject m_ownerObject = null;
        protected static bool m_bInited;

        public static T Instance
        {
            get
            {
                if (m_ownerObject == null)
                {
                    // After the first creation, a destroyed owner makes this return null rather
                    // than being rebuilt.
                    if (m_bInited)
                        return null;

                    m_bInited = true;

                    m_ownerObject = new GameObject("#" + typeof(T).Name);
                    // The owner is kept across scene loads.
                    DontDestroyOnLoad(m_ownerObject);

                    return m_ownerObject.AddComponent<T>();
                }

                return m_ownerObject.GetComponent<T>();
            }
        }
    }
}
