// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Colliders (axis-aligned spheres and boxes), Rigidbody, raycasts, overlap queries and trigger events.

using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;

        // World shape: a sphere (center, radius) or a box (bounds), computed from the transform when asked.
        internal bool m_IsSphere;
        internal float m_Cx, m_Cy, m_Cz, m_Radius;
        internal float m_MinX, m_MinY, m_MinZ, m_MaxX, m_MaxY, m_MaxZ;

        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        internal bool Usable
        {
            get { return m_Active && enabled && !m_Destroyed; }
        }

        internal override void CopySettingsFrom(Component source)
        {
            Collider s = (Collider)source;
            isTrigger = s.isTrigger;
            enabled = s.enabled;
        }

        internal void UpdateShape()
        {
            ComputeShape(m_GameObject.m_Transform.position);
        }

        // Rotation and scale are ignored: a sphere, or a box aligned with the world axes.
        internal abstract void ComputeShape(Vector3 position);

        internal void SetSphere(Vector3 p, Vector3 center, float radius)
        {
            m_IsSphere = true;
            m_Radius = radius;
            SetBounds(p, center, radius, radius, radius);
        }

        internal void SetBox(Vector3 p, Vector3 center, Vector3 size)
        {
            m_IsSphere = false;
            SetBounds(p, center, Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f);
        }

        void SetBounds(Vector3 p, Vector3 center, float hx, float hy, float hz)
        {
            m_Cx = p.x + center.x;
            m_Cy = p.y + center.y;
            m_Cz = p.z + center.z;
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
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }

        internal override void CopySettingsFrom(Component source)
        {
            base.CopySettingsFrom(source);
            SphereCollider s = (SphereCollider)source;
            radius = s.radius;
            center = s.center;
        }

        internal override void ComputeShape(Vector3 position)
        {
            SetSphere(position, center, Math.Abs(radius));
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }

        internal override void CopySettingsFrom(Component source)
        {
            base.CopySettingsFrom(source);
            BoxCollider s = (BoxCollider)source;
            size = s.size;
            center = s.center;
        }

        internal override void ComputeShape(Vector3 position)
        {
            SetBox(position, center, size);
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

    /// <summary>
    /// Only collider, point and distance are filled here; Unity's hit also carries normal,
    /// transform and rigidbody.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed and internal here, unlike Unity's Physics.gravity, which can be set and has this
        /// value as its default.
        /// </summary>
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
            Collider best = null;
            float bestT = maxDistance;
            foreach (Collider c in Engine.Colliders)
            {
                if (!c.Usable)
                {
                    continue;
                }
                c.UpdateShape();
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
            hitInfo.collider = best;
            hitInfo.distance = bestT;
            hitInfo.point = new Vector3(ox + dx * bestT, oy + dy * bestT, oz + dz * bestT);
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.Colliders.FindAll(c =>
            {
                if (!c.Usable)
                {
                    return false;
                }
                c.UpdateShape();
                return SphereTouches(position.x, position.y, position.z, radius, c);
            }).ToArray();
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
        // The pairs touching last frame, by their ids (lower first), in the order they began.
        static Dictionary<long, (Collider A, Collider B)> s_Previous = new Dictionary<long, (Collider A, Collider B)>();

        internal static void Clear()
        {
            s_Previous.Clear();
        }

        /// <summary>
        /// Rigidbodies move once per frame by the frame's dt with no collision response, so they
        /// pass through every collider and never get OnCollisionEnter, unlike Unity, whose
        /// fixed-step physics blocks them and sends collision messages.
        /// </summary>
        internal static void Run(float dt)
        {
            if (dt != 0f)
            {
                foreach (Rigidbody rb in Engine.Rigidbodies)
                {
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
            List<Collider> usable = Engine.Colliders.FindAll(c => c.Usable);
            usable.ForEach(c => c.UpdateShape());
            Dictionary<long, (Collider A, Collider B)> current = new Dictionary<long, (Collider A, Collider B)>();
            List<long> entered = new List<long>();
            // Neither collider needs a Rigidbody for a pair to count here, unlike Unity, which
            // sends trigger messages only when one of the two has a Rigidbody.
            foreach (Collider a0 in usable.FindAll(c => c.isTrigger))
            {
                foreach (Collider b0 in usable)
                {
                    // A pair of two triggers is looked at once, from the one with the lower id.
                    if (ReferenceEquals(a0, b0) || (b0.isTrigger && b0.m_Id < a0.m_Id) || !Physics.Overlap(a0, b0)
                        || ReferenceEquals(BodyOf(a0), BodyOf(b0)))
                    {
                        continue;
                    }
                    Collider a = a0.m_Id < b0.m_Id ? a0 : b0;
                    Collider b = a0.m_Id < b0.m_Id ? b0 : a0;
                    long key = ((long)a.m_Id << 32) | (uint)b.m_Id;
                    if (current.TryAdd(key, (a, b)) && !s_Previous.ContainsKey(key))
                    {
                        entered.Add(key);
                    }
                }
            }
            List<(Collider A, Collider B)> exited = s_Previous.Where(kv => !current.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
            s_Previous = current;

            // A pair whose collider was destroyed or deactivated is dropped without an exit.
            foreach ((Collider A, Collider B) p in exited)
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
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay for every step
            // a pair keeps touching.
            foreach (long key in entered)
            {
                (Collider A, Collider B) p = current[key];
                if (!(p.A.Usable && p.B.Usable))
                {
                    current.Remove(key);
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
            Engine.SendToScripts(receiver.m_GameObject, info => enter ? info.OnTriggerEnter : info.OnTriggerExit, new object[] { other });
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
