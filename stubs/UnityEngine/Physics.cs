// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Colliders (axis-aligned spheres and boxes), Rigidbody, raycasts, overlap queries and trigger events.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        bool m_IsTrigger;

        // World shape cache: a sphere (center, radius) or a box (bounds); valid while the transform's world pose is.
        internal bool m_IsSphere;
        internal float m_Cx, m_Cy, m_Cz, m_Radius;
        internal float m_MinX, m_MinY, m_MinZ, m_MaxX, m_MaxY, m_MaxZ;
        internal bool m_ShapeDirty = true;
        Transform m_ShapeTransform;
        int m_ShapeVersion;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal bool Usable
        {
            get { return m_Active && m_Enabled && !m_Destroyed; }
        }

        internal override void CopySettingsFrom(Component source)
        {
            Collider s = (Collider)source;
            isTrigger = s.isTrigger;
            enabled = s.enabled;
        }

        internal void UpdateShape()
        {
            Transform t = m_GameObject.m_Transform;
            if (!m_ShapeDirty && !t.m_WorldDirty && ReferenceEquals(t, m_ShapeTransform) && t.m_WorldVersion == m_ShapeVersion)
            {
                return;
            }
            Vector3 p = t.position;
            m_ShapeTransform = t;
            m_ShapeVersion = t.m_WorldVersion;
            m_ShapeDirty = false;
            ComputeShape(p);
        }

        // Rotation and scale are ignored: a sphere, or a box aligned with the world axes.
        internal virtual void ComputeShape(Vector3 position)
        {
            SetSphere(position, Vector3.zero, 0f);
        }

        internal void SetSphere(Vector3 p, Vector3 center, float radius)
        {
            m_IsSphere = true;
            m_Cx = p.x + center.x;
            m_Cy = p.y + center.y;
            m_Cz = p.z + center.z;
            m_Radius = radius;
            m_MinX = m_Cx - radius;
            m_MinY = m_Cy - radius;
            m_MinZ = m_Cz - radius;
            m_MaxX = m_Cx + radius;
            m_MaxY = m_Cy + radius;
            m_MaxZ = m_Cz + radius;
        }

        internal void SetBox(Vector3 p, Vector3 center, Vector3 size)
        {
            m_IsSphere = false;
            m_Cx = p.x + center.x;
            m_Cy = p.y + center.y;
            m_Cz = p.z + center.z;
            float hx = Math.Abs(size.x) * 0.5f, hy = Math.Abs(size.y) * 0.5f, hz = Math.Abs(size.z) * 0.5f;
            m_MinX = m_Cx - hx;
            m_MinY = m_Cy - hy;
            m_MinZ = m_Cz - hz;
            m_MaxX = m_Cx + hx;
            m_MaxY = m_Cy + hy;
            m_MaxZ = m_Cz + hz;
        }
    }

    public sealed class SphereCollider : Collider
    {
        float m_RadiusSetting = 0.5f;
        Vector3 m_Center;

        public float radius
        {
            get { return m_RadiusSetting; }
            set { m_RadiusSetting = value; m_ShapeDirty = true; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; m_ShapeDirty = true; }
        }

        internal override void CopySettingsFrom(Component source)
        {
            base.CopySettingsFrom(source);
            SphereCollider s = (SphereCollider)source;
            radius = s.radius;
            center = s.center;
        }

        internal override void ComputeShape(Vector3 position)
        {
            SetSphere(position, m_Center, Math.Abs(m_RadiusSetting));
        }
    }

    public sealed class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;
        Vector3 m_Center;

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; m_ShapeDirty = true; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; m_ShapeDirty = true; }
        }

        internal override void CopySettingsFrom(Component source)
        {
            base.CopySettingsFrom(source);
            BoxCollider s = (BoxCollider)source;
            size = s.size;
            center = s.center;
        }

        internal override void ComputeShape(Vector3 position)
        {
            SetBox(position, m_Center, m_Size);
        }
    }

    public sealed class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;

        /// <summary>A force over one fixed step (0.02 s): velocity += force / mass * 0.02.</summary>
        public void AddForce(Vector3 force)
        {
            float m = mass <= 0f ? 1f : mass;
            velocity = velocity + force * (0.02f / m);
        }

        internal override void CopySettingsFrom(Component source)
        {
            Rigidbody s = (Rigidbody)source;
            mass = s.mass;
            useGravity = s.useGravity;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public float distance
        {
            get { return m_Distance; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>The nearest collider hit (triggers too); a collider the ray starts inside is ignored.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float len = (float)Math.Sqrt((double)direction.x * direction.x + (double)direction.y * direction.y + (double)direction.z * direction.z);
            if (len < 1e-5f)
            {
                return false;
            }
            float ox = origin.x, oy = origin.y, oz = origin.z;
            float dx = direction.x / len, dy = direction.y / len, dz = direction.z / len;
            // Bounds of the ray's reach, to skip colliders out of it cheaply.
            bool bounded = !float.IsInfinity(maxDistance) && maxDistance < 1e6f;
            float ex = ox + dx * maxDistance, ey = oy + dy * maxDistance, ez = oz + dz * maxDistance;
            float loX = Math.Min(ox, ex), hiX = Math.Max(ox, ex);
            float loY = Math.Min(oy, ey), hiY = Math.Max(oy, ey);
            float loZ = Math.Min(oz, ez), hiZ = Math.Max(oz, ez);

            Collider best = null;
            float bestT = maxDistance;
            List<Collider> all = Engine.Colliders;
            int count = all.Count;
            for (int i = 0; i < count; i++)
            {
                Collider c = all[i];
                if (!c.m_Active || !c.m_Enabled || c.m_Destroyed)
                {
                    continue;
                }
                c.UpdateShape();
                if (bounded && (c.m_MaxX < loX || c.m_MinX > hiX || c.m_MaxY < loY || c.m_MinY > hiY || c.m_MaxZ < loZ || c.m_MinZ > hiZ))
                {
                    continue;
                }
                float t;
                if (c.m_IsSphere)
                {
                    float px = ox - c.m_Cx, py = oy - c.m_Cy, pz = oz - c.m_Cz;
                    float cc = px * px + py * py + pz * pz - c.m_Radius * c.m_Radius;
                    if (cc < 0f)
                    {
                        continue;   // starts inside
                    }
                    float b = px * dx + py * dy + pz * dz;
                    if (b > 0f)
                    {
                        continue;   // pointing away
                    }
                    float disc = b * b - cc;
                    if (disc < 0f)
                    {
                        continue;
                    }
                    t = -b - (float)Math.Sqrt(disc);
                    if (t < 0f)
                    {
                        t = 0f;
                    }
                }
                else
                {
                    if (ox > c.m_MinX && ox < c.m_MaxX && oy > c.m_MinY && oy < c.m_MaxY && oz > c.m_MinZ && oz < c.m_MaxZ)
                    {
                        continue;   // starts inside
                    }
                    float tMin = 0f, tMax = float.PositiveInfinity;
                    if (!Slab(ox, dx, c.m_MinX, c.m_MaxX, ref tMin, ref tMax)
                        || !Slab(oy, dy, c.m_MinY, c.m_MaxY, ref tMin, ref tMax)
                        || !Slab(oz, dz, c.m_MinZ, c.m_MaxZ, ref tMin, ref tMax))
                    {
                        continue;
                    }
                    t = tMin;
                }
                if (t <= bestT && (best == null || t < bestT))
                {
                    best = c;
                    bestT = t;
                }
            }
            if (best == null)
            {
                return false;
            }
            hitInfo.m_Collider = best;
            hitInfo.m_Distance = bestT;
            hitInfo.m_Point = new Vector3(ox + dx * bestT, oy + dy * bestT, oz + dz * bestT);
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        /// <summary>Every usable collider touching the sphere (triggers too), in creation order.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = null;
            List<Collider> all = Engine.Colliders;
            int count = all.Count;
            float px = position.x, py = position.y, pz = position.z;
            for (int i = 0; i < count; i++)
            {
                Collider c = all[i];
                if (!c.m_Active || !c.m_Enabled || c.m_Destroyed)
                {
                    continue;
                }
                c.UpdateShape();
                if (c.m_MaxX < px - radius || c.m_MinX > px + radius || c.m_MaxY < py - radius || c.m_MinY > py + radius
                    || c.m_MaxZ < pz - radius || c.m_MinZ > pz + radius)
                {
                    continue;
                }
                if (SphereTouches(px, py, pz, radius, c))
                {
                    if (found == null)
                    {
                        found = new List<Collider>();
                    }
                    found.Add(c);
                }
            }
            return found == null ? new Collider[0] : found.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-12f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            if (t1 > t2)
            {
                float tmp = t1;
                t1 = t2;
                t2 = tmp;
            }
            if (t1 > tMin)
            {
                tMin = t1;
            }
            if (t2 < tMax)
            {
                tMax = t2;
            }
            return tMin <= tMax;
        }

        // A sphere against a collider's cached shape.
        internal static bool SphereTouches(float x, float y, float z, float r, Collider c)
        {
            if (c.m_IsSphere)
            {
                float dx = x - c.m_Cx, dy = y - c.m_Cy, dz = z - c.m_Cz;
                float rr = r + c.m_Radius;
                return dx * dx + dy * dy + dz * dz <= rr * rr;
            }
            float ex = Math.Max(c.m_MinX - x, Math.Max(0f, x - c.m_MaxX));
            float ey = Math.Max(c.m_MinY - y, Math.Max(0f, y - c.m_MaxY));
            float ez = Math.Max(c.m_MinZ - z, Math.Max(0f, z - c.m_MaxZ));
            return ex * ex + ey * ey + ez * ez <= r * r;
        }

        internal static bool Overlap(Collider a, Collider b)
        {
            if (a.m_MaxX < b.m_MinX || a.m_MinX > b.m_MaxX || a.m_MaxY < b.m_MinY || a.m_MinY > b.m_MaxY
                || a.m_MaxZ < b.m_MinZ || a.m_MinZ > b.m_MaxZ)
            {
                return false;
            }
            if (a.m_IsSphere)
            {
                return SphereTouches(a.m_Cx, a.m_Cy, a.m_Cz, a.m_Radius, b);
            }
            if (b.m_IsSphere)
            {
                return SphereTouches(b.m_Cx, b.m_Cy, b.m_Cz, b.m_Radius, a);
            }
            return true;    // two boxes whose bounds meet
        }
    }

    /// <summary>The per-frame physics step: rigidbodies move, then trigger pairs are compared with last frame's.</summary>
    internal static class PhysicsStep
    {
        struct Pair
        {
            public Collider A;
            public Collider B;
        }

        static readonly List<Collider> s_Usable = new List<Collider>();
        static readonly List<Collider> s_Triggers = new List<Collider>();
        static Dictionary<long, Pair> s_Previous = new Dictionary<long, Pair>();
        static Dictionary<long, Pair> s_Current = new Dictionary<long, Pair>();
        static readonly List<long> s_Entered = new List<long>();
        static readonly List<Pair> s_Exited = new List<Pair>();

        internal static void Clear()
        {
            s_Previous.Clear();
            s_Current.Clear();
        }

        internal static void Run(float dt)
        {
            List<Rigidbody> bodies = Engine.Rigidbodies;
            if (dt != 0f)
            {
                for (int i = 0; i < bodies.Count; i++)
                {
                    Rigidbody rb = bodies[i];
                    if (!rb.m_Active || rb.m_Destroyed)
                    {
                        continue;
                    }
                    if (rb.useGravity)
                    {
                        rb.velocity = rb.velocity + Physics.Gravity * dt;
                    }
                    Transform t = rb.transform;
                    t.position = t.position + rb.velocity * dt;
                }
            }
            Triggers();
        }

        static void Triggers()
        {
            List<Collider> all = Engine.Colliders;
            s_Usable.Clear();
            s_Triggers.Clear();
            for (int i = 0; i < all.Count; i++)
            {
                Collider c = all[i];
                if (!c.Usable)
                {
                    continue;
                }
                c.UpdateShape();
                if (c.isTrigger)
                {
                    s_Triggers.Add(c);
                }
                s_Usable.Add(c);
            }

            s_Current.Clear();
            s_Entered.Clear();
            for (int i = 0; i < s_Triggers.Count; i++)
            {
                Collider a0 = s_Triggers[i];
                for (int j = 0; j < s_Usable.Count; j++)
                {
                    Collider b0 = s_Usable[j];
                    // A pair of two triggers is looked at once, from the one with the lower id.
                    if (ReferenceEquals(a0, b0) || (b0.isTrigger && b0.m_Id < a0.m_Id) || !Physics.Overlap(a0, b0))
                    {
                        continue;
                    }
                    if (ReferenceEquals(BodyOf(a0), BodyOf(b0)))
                    {
                        continue;
                    }
                    Collider a = a0.m_Id < b0.m_Id ? a0 : b0;
                    Collider b = a0.m_Id < b0.m_Id ? b0 : a0;
                    long key = ((long)a.m_Id << 32) | (uint)b.m_Id;
                    if (s_Current.ContainsKey(key))
                    {
                        continue;
                    }
                    s_Current.Add(key, new Pair { A = a, B = b });
                    if (!s_Previous.ContainsKey(key))
                    {
                        s_Entered.Add(key);
                    }
                }
            }

            s_Exited.Clear();
            foreach (KeyValuePair<long, Pair> kv in s_Previous)
            {
                if (!s_Current.ContainsKey(kv.Key))
                {
                    s_Exited.Add(kv.Value);
                }
            }
            Dictionary<long, Pair> swap = s_Previous;
            s_Previous = s_Current;
            s_Current = swap;
            s_Current.Clear();

            // A pair whose collider was destroyed or deactivated is dropped without an exit.
            foreach (Pair p in s_Exited)
            {
                if (p.A.Usable && p.B.Usable)
                {
                    Send(p.A, p.B, false);
                    if (p.A.Usable && p.B.Usable)
                    {
                        Send(p.B, p.A, false);
                    }
                }
            }
            foreach (long key in s_Entered)
            {
                Pair p = s_Previous[key];
                if (!(p.A.Usable && p.B.Usable))
                {
                    s_Previous.Remove(key);
                    continue;
                }
                Send(p.A, p.B, true);
                if (p.A.Usable && p.B.Usable)
                {
                    Send(p.B, p.A, true);
                }
            }
        }

        static void Send(Collider receiver, Collider other, bool enter)
        {
            GameObject go = receiver.m_GameObject;
            List<Component> comps = go.m_Components;
            int count = comps.Count;
            for (int i = 0; i < count && i < comps.Count; i++)
            {
                if (comps[i] is MonoBehaviour mb && mb.m_Awoken && mb.Live && go.m_HierActive)
                {
                    ScriptInfo info = ScriptInfo.Get(mb.GetType());
                    System.Reflection.MethodInfo m = enter ? info.OnTriggerEnter : info.OnTriggerExit;
                    if (m != null)
                    {
                        Engine.Call(mb, m, new object[] { other });
                    }
                }
            }
        }

        // Colliders under the same Rigidbody (or on one object without one) never trigger each other.
        static object BodyOf(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.m_Parent)
            {
                Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
                if (rb != null && !rb.m_Destroyed)
                {
                    return rb;
                }
            }
            return c.m_GameObject;
        }
    }
}
