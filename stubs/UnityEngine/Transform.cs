// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Transform and RectTransform: parent, children and pose; world pose = parent's pose composed with local.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        // World pose, recomputed when dirty. A dirty transform always has dirty descendants.
        internal bool m_WorldDirty = true;
        Vector3 m_WorldPosition;
        Quaternion m_WorldRotation;
        Vector3 m_WorldScale;
        bool m_WorldRotationIsIdentity;

        // Euler angles as last set, kept with the rotation they made, so they read back exactly.
        bool m_HasLocalEuler;
        Quaternion m_LocalEulerQ;
        Vector3 m_LocalEuler;
        bool m_HasWorldEuler;
        Quaternion m_WorldEulerQ;
        Vector3 m_WorldEuler;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            EnsureWorld();
            Vector3 worldPosition = m_WorldPosition;
            Quaternion worldRotation = m_WorldRotation;
            Vector3 worldScale = m_WorldScale;
            bool hadWorldEuler = m_HasWorldEuler;
            Quaternion worldEulerQ = m_WorldEulerQ;
            Vector3 worldEuler = m_WorldEuler;

            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            MarkDirty();
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                if (parent == null)
                {
                    localScale = worldScale;
                }
                else
                {
                    parent.EnsureWorld();
                    localScale = Div(worldScale, parent.m_WorldScale);
                }
                m_HasWorldEuler = hadWorldEuler;
                m_WorldEulerQ = worldEulerQ;
                m_WorldEuler = worldEuler;
            }
            Engine.OnReparented(m_GameObject);
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws List's ArgumentOutOfRangeException here, whereas Unity
            // throws a UnityException.
            return m_Children[index];
        }

        /// <summary>A child by name, or by a path of names ("a/b"); inactive children count; null if none.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current?.m_Children.Find(c => c.m_GameObject.name == part);
            }
            return current;
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set
            {
                m_LocalPosition = value;
                MarkDirty();
            }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set
            {
                m_LocalRotation = value;
                m_HasLocalEuler = false;
                m_HasWorldEuler = false;
                MarkDirty();
            }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set
            {
                m_LocalScale = value;
                MarkDirty();
            }
        }

        public Vector3 position
        {
            get
            {
                EnsureWorld();
                return m_WorldPosition;
            }
            set
            {
                if (m_Parent == null)
                {
                    m_LocalPosition = value;
                }
                else
                {
                    Transform p = m_Parent;
                    p.EnsureWorld();
                    Vector3 v = value - p.m_WorldPosition;
                    if (!p.m_WorldRotationIsIdentity)
                    {
                        v = Quaternion.Inverse(p.m_WorldRotation) * v;
                    }
                    m_LocalPosition = Div(v, p.m_WorldScale);
                }
                MarkDirty();
            }
        }

        public Quaternion rotation
        {
            get
            {
                EnsureWorld();
                return m_WorldRotation;
            }
            set
            {
                if (m_Parent == null)
                {
                    localRotation = value;
                }
                else
                {
                    m_Parent.EnsureWorld();
                    localRotation = m_Parent.m_WorldRotationIsIdentity ? value : Quaternion.Inverse(m_Parent.m_WorldRotation) * value;
                }
            }
        }

        public Vector3 localEulerAngles
        {
            get { return EulerOf(m_LocalRotation); }
            set
            {
                Quaternion q = Quaternion.Euler(value);
                localRotation = q;
                m_HasLocalEuler = true;
                m_LocalEulerQ = q;
                m_LocalEuler = NormalizeAngles(value);
            }
        }

        public Vector3 eulerAngles
        {
            get { return EulerOf(rotation); }
            set
            {
                Quaternion q = Quaternion.Euler(value);
                rotation = q;
                m_HasWorldEuler = true;
                m_WorldEulerQ = q;
                m_WorldEuler = NormalizeAngles(value);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.x == 0f && dir.y == 0f && dir.z == 0f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        Vector3 EulerOf(Quaternion q)
        {
            if (m_HasWorldEuler && SameRotation(q, m_WorldEulerQ))
            {
                return m_WorldEuler;
            }
            if (m_HasLocalEuler && SameRotation(q, m_LocalEulerQ))
            {
                return m_LocalEuler;
            }
            return NormalizeAngles(q.eulerAngles);
        }

        internal void MarkDirty()
        {
            if (m_WorldDirty)
            {
                return;
            }
            m_WorldDirty = true;
            List<Transform> children = m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].MarkDirty();
            }
        }

        void EnsureWorld()
        {
            if (!m_WorldDirty)
            {
                return;
            }
            Transform p = m_Parent;
            if (p == null)
            {
                m_WorldPosition = m_LocalPosition;
                m_WorldRotation = m_LocalRotation;
                m_WorldScale = m_LocalScale;
            }
            else
            {
                p.EnsureWorld();
                Vector3 v = Mul(p.m_WorldScale, m_LocalPosition);
                if (p.m_WorldRotationIsIdentity)
                {
                    m_WorldPosition = p.m_WorldPosition + v;
                    m_WorldRotation = m_LocalRotation;
                }
                else
                {
                    m_WorldPosition = p.m_WorldPosition + p.m_WorldRotation * v;
                    m_WorldRotation = p.m_WorldRotation * m_LocalRotation;
                }
                m_WorldScale = Mul(p.m_WorldScale, m_LocalScale);
            }
            Quaternion r = m_WorldRotation;
            m_WorldRotationIsIdentity = r.x == 0f && r.y == 0f && r.z == 0f && r.w == 1f;
            m_WorldDirty = false;
        }

        // Local pose and the Euler read-back (Instantiate, RectTransform swap).
        internal void CopyPoseFrom(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
            m_HasLocalEuler = source.m_HasLocalEuler;
            m_LocalEulerQ = source.m_LocalEulerQ;
            m_LocalEuler = source.m_LocalEuler;
            m_HasWorldEuler = source.m_HasWorldEuler;
            m_WorldEulerQ = source.m_WorldEulerQ;
            m_WorldEuler = source.m_WorldEuler;
            MarkDirty();
        }

        // The root of a copy: placed at the root of the scene with the given world pose.
        internal void PlaceRoot(Transform source, bool hasPose, Vector3 worldPosition, Quaternion worldRotation)
        {
            if (hasPose)
            {
                m_LocalPosition = worldPosition;
                localRotation = worldRotation;
            }
            else
            {
                m_LocalPosition = source.position;
                m_LocalRotation = source.rotation;
                if (!(m_HasWorldEuler && SameRotation(m_LocalRotation, m_WorldEulerQ)))
                {
                    m_HasWorldEuler = false;
                }
            }
            MarkDirty();
        }

        static bool SameRotation(Quaternion a, Quaternion b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        static Vector3 NormalizeAngles(Vector3 v)
        {
            return new Vector3(NormalizeAngle(v.x), NormalizeAngle(v.y), NormalizeAngle(v.z));
        }

        static float NormalizeAngle(float a)
        {
            float r = a % 360f;
            if (r < 0f)
            {
                r += 360f;
            }
            if (r >= 360f || r == 0f)
            {
                r = 0f;
            }
            return r;
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Both are plain stored values in this stub and never move the transform, whereas in Unity
        /// setting anchoredPosition changes the local position and sizeDelta changes the rect.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }

        internal RectTransform()
        {
        }
    }
}
