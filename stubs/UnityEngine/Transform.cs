// Stand-in for the game engine: position, rotation and scale in a parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.ActiveChanged(gameObject, was);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }

        // A child by name, or a path of names separated by '/'; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Matrix4x4 localToWorldMatrix => m_parent != null ? m_parent.localToWorldMatrix * Matrix4x4.TRS(localPosition, localRotation, localScale) : Matrix4x4.TRS(localPosition, localRotation, localScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => m_parent != null ? m_parent.localToWorldMatrix.MultiplyPoint3x4(localPosition) : localPosition;
            set => localPosition = m_parent != null ? m_parent.worldToLocalMatrix.MultiplyPoint3x4(value) : value;
        }
        public Quaternion rotation
        {
            get => m_parent != null ? m_parent.rotation * localRotation : localRotation;
            set => localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value;
        }
        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, localScale) : localScale;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t) => position += TransformDirection(t);
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }
    }

    // uGUI rectangle: size and the edge offsets derived from it (anchors and pivot at the centre).
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * 0.5f;
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += d * 0.5f; }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f;
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += d * 0.5f; }
        }
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
