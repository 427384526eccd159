// Stand-in for UnityEngine's physics: box and sphere colliders as world-space shapes for ray, sphere-cast and overlap queries; nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public enum ForceMode
    {
        VelocityChange
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        /// <summary>
        /// Unity's Ray normalizes a direction assigned through this setter too; here the vector is
        /// kept as given.
        /// </summary>
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    /// <summary>A collider is a world-space axis-aligned box (the box around its rotated shape) or a sphere.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get { return new Bounds(WorldCenter, WorldExtents * 2f); }
        }

        internal virtual Vector3 WorldCenter
        {
            get { return transform.position; }
        }

        internal virtual Vector3 WorldExtents
        {
            get { return Vector3.zero; }
        }

        /// <summary>The sphere's world radius, or a negative value for a box.</summary>
        internal virtual float WorldRadius
        {
            get { return -1f; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal override Vector3 WorldExtents
        {
            get { return Physics.Extents(Vector3.Scale(size, transform.lossyScale) / 2f, transform.rotation); }
        }
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// center and radius are fixed at Unity's defaults here, while Unity's SphereCollider lets
        /// both be set.
        /// </summary>
        public Vector3 center { get; } = Vector3.zero;

        public float radius { get; } = 0.5f;

        internal override Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal override Vector3 WorldExtents
        {
            get { return Vector3.one * WorldRadius; }
        }

        internal override float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    /// <summary>A solid box (radius by height) that Move slides along the solid colliders in its way.</summary>
    public class CharacterController : Collider
    {
        private const float Skin = 0.01f;

        [NonSerialized]
        private bool _grounded;

        /// <summary>
        /// These sizes and stepOffset are fixed at Unity's defaults, while Unity's
        /// CharacterController lets them be set.
        /// </summary>
        public Vector3 center { get; } = Vector3.zero;

        public float radius { get; } = 0.5f;

        public float height { get; } = 2f;

        /// <summary>The highest ledge that Move steps onto, the engine's default.</summary>
        public float stepOffset { get; } = 0.3f;

        /// <summary>Whether the last Move ended on something below.</summary>
        public bool isGrounded
        {
            get { return _grounded; }
        }

        internal override Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal override Vector3 WorldExtents
        {
            // The controller is treated as a box of these half sizes, while Unity's is a capsule
            // with rounded ends.
            get { return Physics.Extents(Vector3.Scale(new Vector3(radius, height / 2f, radius), transform.lossyScale), transform.rotation); }
        }

        /// <summary>
        /// Unity's Move returns CollisionFlags; this one returns nothing.
        /// </summary>
        public void Move(Vector3 motion)
        {
            _grounded = false;
            for (int i = 0; i < 3 && motion.sqrMagnitude > 1e-12f; i++)
            {
                float length = motion.magnitude;
                var dir = motion / length;
                if (!Physics.Sweep(this, dir, length + Skin, out var distance, out var normal))
                {
                    transform.position += motion;
                    return;
                }
                float travel = Math.Max(distance - Skin, 0f);
                transform.position += dir * travel;
                _grounded |= normal.y > 0.7f;
                motion = dir * (length - travel);
                if (normal.y == 0f && Step(dir))
                {
                    continue;
                }
                motion -= normal * Vector3.Dot(motion, normal);
            }
        }

        /// <summary>Climbs onto a ledge in the way that is no higher than stepOffset; false, staying put, when it is higher.</summary>
        private bool Step(Vector3 dir)
        {
            if (Physics.Sweep(this, Vector3.up, stepOffset + Skin, out _, out _))
            {
                return false;
            }
            transform.position += Vector3.up * stepOffset;
            if (Physics.Sweep(this, dir, Skin * 2f, out _, out _))
            {
                transform.position -= Vector3.up * stepOffset;
                return false;
            }
            return true;
        }
    }

    /// <summary>Forces do nothing; MovePosition moves the transform.</summary>
    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position)
        {
            // The position changes at once, while Unity's MovePosition applies it during the next
            // physics update.
            transform.position = position;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }
    }

    /// <summary>Queries test enabled colliders on active objects whose layer is in the mask; hits come nearest first.</summary>
    public static class Physics
    {
        public const int AllLayers = -1;
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Cast(ray, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, false);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, false);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Cast(new Ray(origin, direction), 0f, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, false);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var hits = Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Colliders that the sphere overlaps at the start come first, with distance 0 and point zero.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction, true);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Candidates(layerMask, queryTriggerInteraction).Where(c => TouchesSphere(c, position, radius)).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
            int count = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, count);
            return count;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The turned box is widened to its axis-aligned bounds, so space outside the real box
            // also counts, unlike Unity's exact oriented test.
            var extents = Extents(halfExtents, orientation);
            return Candidates(layerMask, queryTriggerInteraction).Where(c => TouchesBox(c, center, extents)).ToArray();
        }

        /// <summary>Half sizes of the axis-aligned box around a box of the given half sizes turned by rotation.</summary>
        internal static Vector3 Extents(Vector3 half, Quaternion rotation)
        {
            var a = rotation * new Vector3(half.x, 0f, 0f);
            var b = rotation * new Vector3(0f, half.y, 0f);
            var c = rotation * new Vector3(0f, 0f, half.z);
            return new Vector3(
                Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x),
                Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y),
                Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        /// <summary>Nearest solid collider (outside the controller's own tree) that the controller's box meets moving along dir.</summary>
        internal static bool Sweep(CharacterController mover, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            var center = mover.WorldCenter;
            var extents = mover.WorldExtents;
            foreach (var collider in Candidates(AllLayers, QueryTriggerInteraction.Ignore))
            {
                if (collider.transform.IsChildOf(mover.transform))
                {
                    continue;
                }
                var t = CastBox(center, dir, collider.WorldCenter, collider.WorldExtents + extents, out var n);
                if (t != null && t.Value >= 0f && t.Value <= maxDistance && t.Value < distance)
                {
                    distance = t.Value;
                    normal = n;
                }
            }
            return normal != Vector3.zero;
        }

        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            // UseGlobal behaves like Collide here, while Unity follows Physics.queriesHitTriggers,
            // which is true by default.
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled
                && (layerMask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && query == QueryTriggerInteraction.Ignore));
        }

        private static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query, bool keepStartOverlaps)
        {
            var hits = new List<KeyValuePair<float, RaycastHit>>();
            var dir = ray.direction.normalized;
            foreach (var collider in Candidates(layerMask, query))
            {
                // A sphere cast against a box tests the box grown by the radius on every side, so
                // near its edges and corners hits come earlier than in Unity, which rounds them.
                float? distance = collider.WorldRadius >= 0f
                    ? CastSphere(ray.origin, dir, collider.WorldCenter, collider.WorldRadius + radius, out var normal)
                    : CastBox(ray.origin, dir, collider.WorldCenter, collider.WorldExtents + Vector3.one * radius, out normal);
                if (distance == null || distance.Value > maxDistance)
                {
                    continue;
                }
                if (distance.Value < 0f)
                {
                    if (keepStartOverlaps)
                    {
                        hits.Add(new KeyValuePair<float, RaycastHit>(0f, new RaycastHit { collider = collider, point = Vector3.zero, normal = dir * -1f }));
                    }
                    continue;
                }
                hits.Add(new KeyValuePair<float, RaycastHit>(distance.Value, new RaycastHit
                {
                    collider = collider,
                    normal = normal,
                    point = ray.origin + dir * distance.Value - normal * radius
                }));
            }
            // Sorted nearest first, though Unity's RaycastAll and SphereCastAll return hits in no
            // set order.
            return hits.OrderBy(h => h.Key).Select(h => h.Value).ToArray();
        }

        /// <summary>Distance along the ray to the sphere, -1 when the origin is inside, null on a miss.</summary>
        private static float? CastSphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out Vector3 normal)
        {
            normal = Vector3.zero;
            var m = origin - center;
            float b = Vector3.Dot(m, dir);
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c <= 0f)
            {
                return -1f;
            }
            float disc = b * b - c;
            if (b > 0f || disc < 0f)
            {
                return null;
            }
            float t = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * t - center).normalized;
            return t;
        }

        /// <summary>Distance along the ray to the box (slab test), -1 when the origin is inside, null on a miss.</summary>
        private static float? CastBox(Vector3 origin, Vector3 dir, Vector3 center, Vector3 extents, out Vector3 normal)
        {
            normal = Vector3.zero;
            float[] o = { origin.x - center.x, origin.y - center.y, origin.z - center.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] e = { extents.x, extents.y, extents.z };
            if (Math.Abs(o[0]) < e[0] && Math.Abs(o[1]) < e[1] && Math.Abs(o[2]) < e[2])
            {
                return -1f;
            }
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (Math.Abs(o[i]) > e[i])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i];
                float t2 = (e[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Math.Min(far, t2);
                if (near > far || far < 0f)
                {
                    return null;
                }
            }
            float sign = d[axis] > 0f ? -1f : 1f;
            normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return near;
        }

        private static bool TouchesSphere(Collider collider, Vector3 position, float radius)
        {
            var center = collider.WorldCenter;
            if (collider.WorldRadius >= 0f)
            {
                return (position - center).magnitude <= collider.WorldRadius + radius;
            }
            return (position - Closest(position, center, collider.WorldExtents)).magnitude <= radius;
        }

        private static bool TouchesBox(Collider collider, Vector3 center, Vector3 extents)
        {
            var other = collider.WorldCenter;
            if (collider.WorldRadius >= 0f)
            {
                return (other - Closest(other, center, extents)).magnitude <= collider.WorldRadius;
            }
            var reach = extents + collider.WorldExtents;
            return Math.Abs(other.x - center.x) <= reach.x && Math.Abs(other.y - center.y) <= reach.y && Math.Abs(other.z - center.z) <= reach.z;
        }

        private static Vector3 Closest(Vector3 point, Vector3 center, Vector3 extents)
        {
            return new Vector3(
                Mathf.Clamp(point.x, center.x - extents.x, center.x + extents.x),
                Mathf.Clamp(point.y, center.y - extents.y, center.y + extents.y),
                Mathf.Clamp(point.z, center.z - extents.z, center.z + extents.z));
        }
    }
}
