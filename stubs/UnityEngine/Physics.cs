// Stand-in for the Unity engine's physics: plain 2D boxes that fall, land and rest, and a ray cast.
// Own code; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float drag;
        public float mass = 1;
        [NonSerialized] internal bool m_bSleeping;
        [NonSerialized] internal HashSet<Collider2D> m_contacts = new HashSet<Collider2D>();

        /// <summary>
        /// The centre of mass is the transform position with collider offset and shape ignored; in
        /// Unity it depends on the attached colliders.
        /// </summary>
        public Vector2 worldCenterOfMass { get { return transform.position; } }
        public bool IsSleeping() { return m_bSleeping; }

        /// <summary>
        /// The position is ignored, so no torque is ever applied; in Unity a force away from the
        /// centre of mass also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += (mode == ForceMode2D.Impulse ? force : force * Time.deltaTime) / mass;
            m_bSleeping = false;
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Rect WorldBox { get { return new Rect(transform.position.x, transform.position.y, 0, 0); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal override Rect WorldBox
        {
            get
            {
                var s = transform.lossyScale;
                float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
                var c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Rect(c.x - w / 2, c.y - h / 2, w, h);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    internal static class Physics2D
    {
        const float c_fGravity = -9.81f;
        const float c_fEps = 1e-3f;

        static bool OverlapX(Rect a, Rect b) { return a.xMin < b.xMax - c_fEps && a.xMax > b.xMin + c_fEps; }
        static bool OverlapY(Rect a, Rect b) { return a.yMin < b.yMax - c_fEps && a.yMax > b.yMin + c_fEps; }

        /// <summary>One fixed step; returns each (object, collision) pair to tell of a first contact.</summary>
        public static List<(GameObject, Collision2D)> Step(float dt)
        {
            var hits = new List<(GameObject, Collision2D)>();
            var colliders = Host.Roots.SelectMany(r => All<Collider2D>(r.transform)).Where(c => c.enabled).ToList();
            var bodies = Host.Roots.SelectMany(r => All<Rigidbody2D>(r.transform))
                .Where(b => !b.isKinematic).OrderBy(b => b.transform.position.y).ToList();

            foreach (var body in bodies)
            {
                var own = body.GetComponent<Collider2D>();
                var others = colliders.Where(c => c != own).ToList();
                if (own == null || !own.enabled)
                {
                    Integrate(body, dt);
                    body.transform.position += (Vector3)(body.velocity * dt);
                    continue;
                }

                var box = own.WorldBox;
                if (body.m_bSleeping)
                {
                    var below = new Rect(box.x, box.y - 2 * c_fEps, box.width, box.height);
                    if (others.Any(c => OverlapX(below, c.WorldBox) && c.WorldBox.yMax <= box.yMin + c_fEps && c.WorldBox.yMax > below.yMin))
                        continue;
                    body.m_bSleeping = false;
                }

                Integrate(body, dt);
                var move = body.velocity * dt;

                // vertical: stop on the first box the body would enter
                var moved = new Rect(box.x, box.y + move.y, box.width, box.height);
                foreach (var c in others)
                {
                    var cb = c.WorldBox;
                    if (!OverlapX(moved, cb) || !OverlapY(moved, cb)) continue;
                    if (move.y <= 0 && cb.yMax <= box.yMin + c_fEps)
                    {
                        moved.y = cb.yMax;
                        body.velocity = Vector2.zero;
                        body.m_bSleeping = true;
                    }
                    else if (move.y > 0 && cb.yMin >= box.yMax - c_fEps)
                    {
                        moved.y = cb.yMin - box.height;
                        body.velocity.y = 0;
                    }
                    else continue;
                    Touch(body, own, c, hits);
                }

                // horizontal
                var side = new Rect(moved.x + move.x, moved.y, box.width, box.height);
                foreach (var c in others)
                {
                    var cb = c.WorldBox;
                    if (!OverlapX(side, cb) || !OverlapY(side, cb)) continue;
                    side.x = move.x > 0 ? cb.xMin - box.width : cb.xMax;
                    body.velocity.x = 0;
                    Touch(body, own, c, hits);
                }

                body.transform.position += new Vector3(side.x - box.x, side.y - box.y, 0);
            }
            return hits;
        }

        static void Integrate(Rigidbody2D body, float dt)
        {
            body.velocity.y += c_fGravity * body.gravityScale * dt;
            body.velocity *= Math.Max(0, 1 - body.drag * dt);
        }

        static void Touch(Rigidbody2D body, Collider2D own, Collider2D other, List<(GameObject, Collision2D)> hits)
        {
            if (!body.m_contacts.Add(other)) return;
            hits.Add((body.gameObject, new Collision2D { collider = other, rigidbody = other.GetComponent<Rigidbody2D>() }));
            hits.Add((other.gameObject, new Collision2D { collider = own, rigidbody = body }));
        }

        internal static IEnumerable<T> All<T>(Transform t) where T : Component
        {
            if (!t.gameObject.activeSelf) yield break;
            foreach (var c in t.gameObject.m_components.OfType<T>()) yield return c;
            foreach (Transform child in t)
                foreach (var c in All<T>(child)) yield return c;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }

    /// <summary>
    /// Raycast here meets Collider2D boxes, given a thin depth in z; Unity's 3D Physics.Raycast
    /// never hits 2D colliders.
    /// </summary>
    public static class Physics
    {
        /// <summary>The nearest live collider that the ray meets, on a layer in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool bHit = false;
            var dir = direction.normalized;
            foreach (var c in Host.Roots.SelectMany(r => Physics2D.All<Collider2D>(r.transform)))
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var box = c.WorldBox;
                float z = c.transform.position.z;
                if (!Slab(origin.x, dir.x, box.xMin, box.xMax, out var a0, out var a1)) continue;
                if (!Slab(origin.y, dir.y, box.yMin, box.yMax, out var b0, out var b1)) continue;
                if (!Slab(origin.z, dir.z, z - c_fHalfDepth, z + c_fHalfDepth, out var d0, out var d1)) continue;
                float tIn = Math.Max(a0, Math.Max(b0, d0)), tOut = Math.Min(a1, Math.Min(b1, d1));
                if (tIn > tOut || tOut < 0 || tIn > maxDistance) continue;
                tIn = Math.Max(tIn, 0);
                if (bHit && tIn >= hitInfo.distance) continue;
                bHit = true;
                hitInfo = new RaycastHit { point = origin + dir * tIn, distance = tIn, transform = c.transform };
            }
            return bHit;
        }

        const float c_fHalfDepth = 0.01f;

        static bool Slab(float o, float d, float min, float max, out float t0, out float t1)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                t0 = float.NegativeInfinity;
                t1 = float.PositiveInfinity;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Min(a, b);
            t1 = Math.Max(a, b);
            return true;
        }
    }
}
