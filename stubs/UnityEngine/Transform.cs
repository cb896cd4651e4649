// Stand-in for the Unity engine's Transform and RectTransform: hierarchy and pose, own code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();

        internal void CopyPose(Transform dst)
        {
            dst.m_localPosition = m_localPosition;
            dst.m_localRotation = m_localRotation;
            dst.m_localScale = m_localScale;
            if (this is RectTransform src && dst is RectTransform rt) rt.sizeDelta = src.sizeDelta;
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_parent) return;
            Vector3 vPos = position, vScale = lossyScale;
            Quaternion qRot = rotation;
            bool bWas = gameObject.Running;
            bool bWasRoot = m_parent == null;

            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = newParent;
            if (newParent != null) newParent.m_children.Add(this);

            if (worldPositionStays)
            {
                position = vPos;
                rotation = qRot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                m_localScale = new Vector3(Div(vScale.x, ps.x), Div(vScale.y, ps.y), Div(vScale.z, ps.z));
            }
            if (bWasRoot != (m_parent == null)) Host.OnRootChanged(gameObject);
            Host.OnActivityChanged(gameObject, bWas);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(m_children).GetEnumerator(); }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }
    }

    /// <summary>
    /// A UI transform: its position is in screen pixels (on an overlay canvas) and it has a size,
    /// centred on the position.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal void TakeOver(Transform old)
        {
            m_gameObject = old.m_gameObject;
            old.CopyPose(this);
            m_parent = old.m_parent;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            m_children = old.m_children;
            foreach (var c in m_children) c.m_parent = this;
        }

        /// <summary>
        /// Same corner order as Unity (bottom-left, top-left, top-right, bottom-right), but the
        /// rect is always centred on the position, whereas Unity places it by its pivot and
        /// anchors.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            corners[0] = TransformPoint(new Vector3(-w, -h, 0));
            corners[1] = TransformPoint(new Vector3(-w, h, 0));
            corners[2] = TransformPoint(new Vector3(w, h, 0));
            corners[3] = TransformPoint(new Vector3(w, -h, 0));
        }
    }
}
