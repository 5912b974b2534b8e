// Stand-in for Unity physics, plain: colliders as world bounds; each frame their overlaps give
// OnTriggerEnter/Stay/Exit (one side a trigger) and OnCollisionEnter (neither a trigger);
// Raycast and OverlapSphere against enabled colliders; CharacterController.Move stops on a
// collider below and sets isGrounded. Rigidbody holds its fields. No solver, no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse }
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public abstract class Collider : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Bounds WorldBounds();
        /// <summary>
        /// Clamps to the box of WorldBounds for every collider type; Unity finds the closest point
        /// on the actual shape, such as a sphere's surface.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            Bounds b = WorldBounds();
            return Vector3.Min(Vector3.Max(p, b.min), b.max);
        }
        internal bool Live => isEnabled && !destroyed && gameObject.activeInHierarchy;

        protected Bounds Box(Vector3 center, Vector3 size)
        {
            // The bounds of the oriented box, in world space.
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(transform.TransformPoint(center), ext * 2);
        }
        protected float MaxScale
        {
            get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBounds() => Box(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds WorldBounds() =>
            new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * MaxScale));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Bounds WorldBounds()
        {
            Vector3 size = Vector3.one * (2 * radius);
            size[direction] = Math.Max(height, 2 * radius);
            return Box(center, size);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        internal override Bounds WorldBounds()
        {
            if (sharedMesh == null || sharedMesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var b = new Bounds(transform.TransformPoint(sharedMesh.vertices[0]), Vector3.zero);
            foreach (var v in sharedMesh.vertices) b.Encapsulate(transform.TransformPoint(v));
            return b;
        }
    }

    public class TerrainCollider : Collider
    {
        // A flat ground plane through the object's position.
        internal override Bounds WorldBounds() =>
            new Bounds(transform.position - new Vector3(0, 0.5f, 0), new Vector3(1e6f, 1f, 1e6f));
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.TransformPoint(center),
                new Vector3(2 * radius * s.x, Math.Max(height, 2 * radius) * s.y, 2 * radius * s.z));
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            Vector3 before = transform.position;
            float bottomBefore = WorldBounds().min.y;
            transform.position = before + motion;
            isGrounded = false;
            CollisionFlags flags = CollisionFlags.None;
            Bounds me = WorldBounds();
            // Only a collider below, within stepOffset of the old bottom, stops the move; Unity
            // also blocks sideways and upward motion and can return Sides or Above.
            foreach (var other in Physics.AllColliders())
            {
                if (other == this || other.isTrigger || other.transform.IsChildOf(transform)) continue;
                Bounds b = other.WorldBounds();
                bool under = me.min.x <= b.max.x && me.max.x >= b.min.x && me.min.z <= b.max.z && me.max.z >= b.min.z;
                if (!under || b.max.y > bottomBefore + stepOffset + 1e-4f || me.min.y > b.max.y + 1e-3f) continue;
                transform.position += new Vector3(0, b.max.y - me.min.y, 0);
                me = WorldBounds();
                isGrounded = true;
                flags = CollisionFlags.Below;
            }
            velocity = (transform.position - before) / Math.Max(Time.deltaTime, 1e-6f);
            return flags;
        }

    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass; // Impulse, the one mode called
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public class ControllerColliderHit { }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        internal static IEnumerable<Collider> AllColliders() =>
            Host.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in AllColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds b = c.WorldBounds();
                // Unity's rays miss colliders they start inside; one that starts on a face and heads in hits it.
                if (b.Contains(origin - dir * 1e-3f)) continue;
                float d = b.RayDistance(origin, dir);
                if (d < 0 || d > maxDistance || d >= best) continue;
                best = d;
                // The normal is always the reverse of the ray's direction here, while Unity gives
                // the normal of the surface hit.
                hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = -dir };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// Tests against each collider's world box, not its true shape as Unity does.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            AllColliders().Where(c => InMask(c, layerMask) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        /// <summary>One physics step over the active objects: trigger and collision messages.</summary>
        internal static void Simulate(List<GameObject> active)
        {
            var colliders = active.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
            var bounds = colliders.Select(c => c.WorldBounds()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.transform.root == b.transform.root && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (bounds[i].Intersects(bounds[j])) now.Add((a, b));
                }
            foreach (var pair in now)
                Contact(pair.Item1, pair.Item2, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                Contact(pair.Item1, pair.Item2, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Contact(Collider a, Collider b, string phase)
        {
            // Messages go to any overlapping pair, with no check for a Rigidbody on either side as
            // Unity requires.
            if (a.isTrigger || b.isTrigger)
            {
                Deliver(a, b, "OnTrigger" + phase, b);
                Deliver(b, a, "OnTrigger" + phase, a);
            }
            else if (phase == "Enter")
            {
                // Solid pairs get only OnCollisionEnter; Unity also sends OnCollisionStay and
                // OnCollisionExit.
                Deliver(a, b, "OnCollisionEnter", new Collision { collider = b });
                Deliver(b, a, "OnCollisionEnter", new Collision { collider = a });
            }
        }

        // Unity sends the message to the collider's object and to its Rigidbody's object, while both
        // colliders are live (a message before may have switched one off).
        static void Deliver(Collider self, Collider other, string message, object arg)
        {
            if (!self.Live || !other.Live) return;
            Messages.Send(self.gameObject, message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject && rb.gameObject.activeInHierarchy)
                Messages.Send(rb.gameObject, message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
