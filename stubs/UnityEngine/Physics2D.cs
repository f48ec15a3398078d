// Stand-in for UnityEngine.Physics2D: each frame Rigidbody2D velocities move their bodies, and OnTriggerEnter2D /
// OnTriggerExit2D are sent when box colliders (at least one a trigger) start or stop overlapping; BoxCast and
// BoxCastAll test the active BoxCollider2Ds with axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        static readonly List<string> userLayers = new List<string>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static int UserLayer(string name)
        {
            int i = userLayers.IndexOf(name);
            if (i < 0) { userLayers.Add(name); i = userLayers.Count - 1; }
            return 8 + i;
        }


        static IEnumerable<BoxCollider2D> Active()
        {
            foreach (Object o in Object.FindAll(typeof(BoxCollider2D)))
            {
                var c = (BoxCollider2D)o;
                if (c.enabled) yield return c;
            }
        }

        static Rect Bounds(BoxCollider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            Vector3 center = c.transform.position + new Vector3(c.offset.x * s.x, c.offset.y * s.y, 0);
            float w = Math.Abs(c.size.x * s.x), h = Math.Abs(c.size.y * s.y);
            return new Rect(center.x - w / 2, center.y - h / 2, w, h);
        }

        static bool Overlap(Rect a, Rect b) { return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax; }

        /// <summary>
        /// Velocity alone moves bodies in this stub, with no gravity, forces or collision response
        /// as in Unity, and no OnTriggerStay2D is ever sent.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Object o in Object.FindAll(typeof(Rigidbody2D)).ToList())
            {
                var body = (Rigidbody2D)o;
                if (body.velocity != Vector2.zero) body.transform.position += (Vector3)(body.velocity * dt);
            }
            List<BoxCollider2D> all = Active().ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    BoxCollider2D a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null) continue;
                    if (Overlap(Bounds(a), Bounds(b))) now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
                }
            foreach (var pair in now) if (!touching.Contains(pair)) { Send(pair.Item1, "OnTriggerEnter2D", pair.Item2); Send(pair.Item2, "OnTriggerEnter2D", pair.Item1); }
            foreach (var pair in touching) if (!now.Contains(pair)) { Send(pair.Item1, "OnTriggerExit2D", pair.Item2); Send(pair.Item2, "OnTriggerExit2D", pair.Item1); }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to == null || other == null || !to.gameObject.activeInHierarchy) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled) EngineLoop.Call(mb, message, other);
        }

        /// <summary>
        /// angle is ignored and the box stays axis-aligned, unlike Unity, which rotates it; the
        /// default layerMask of -1 also takes in every layer, where Unity's default leaves out
        /// Ignore Raycast.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction)
        {
            return BoxCastAll(origin, size, angle, direction, float.PositiveInfinity, -1).FirstOrDefault();
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            float reach = float.IsInfinity(distance) ? 10000f : distance;
            Vector2 end = origin + dir * reach;
            var swept = new Rect(Math.Min(origin.x, end.x) - size.x / 2, Math.Min(origin.y, end.y) - size.y / 2,
                                 Math.Abs(end.x - origin.x) + size.x, Math.Abs(end.y - origin.y) + size.y);
            var hits = new List<RaycastHit2D>();
            foreach (BoxCollider2D c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Rect r = Bounds(c);
                if (!Overlap(swept, r)) continue;
                Vector2 p = r.center;
                // point is the collider's center and distance an estimate from centers here, where
                // Unity reports the actual contact point and the distance travelled to it.
                hits.Add(new RaycastHit2D { collider = c, point = p, distance = Math.Max(0f, Vector2.Distance(origin, p) - (r.width + size.x) / 2) });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
