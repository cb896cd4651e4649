/*
 * Rotates the object about m_vAxis by Time.time times m_fSpeed degrees, set absolutely each
 * physics step; for example, speed 90 at 2 s gives 180.
 */
using UnityEngine;

namespace Utils
{
    public class ConstRotation : MonoBehaviour
    {
        public float m_fSpeed;
        public Vector3 m_vAxis;

        void Awake()
        {
            transform.localRotation = Quaternion.AngleAxis(Time.time * m_fSpeed, m_vAxis);
        }

        void FixedUpdate()
        {
            transform.localRotation = Quaternion.AngleAxis(Time.time * m_fSpeed, m_vAxis);
        }
    }
}
