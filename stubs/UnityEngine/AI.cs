// Stand-in for UnityEngine.AI: the whole ground (the top of "Ground" colliders) is walkable; a
// NavMeshAgent walks straight to its destination at its speed and turns to face where it goes.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The nearest point on top of a "Ground" collider within maxDistance, if any.
            hit = default;
            float best = maxDistance;
            foreach (var c in Physics.AllColliders())
            {
                if (!c.CompareTag("Ground")) continue;
                Bounds b = c.WorldBounds();
                var p = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
                float d = Vector3.Distance(p, sourcePosition);
                if (d > best) continue;
                best = d;
                hit = new NavMeshHit { position = p, hit = true };
            }
            return hit.hit;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        /// <summary>Called by the host each frame.</summary>
        internal void Walk(float dt)
        {
            velocity = Vector3.zero;
            if (!isOnNavMesh || isStopped || !hasPath) return;
            Vector3 pos = transform.position;
            Vector3 to = destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) return;
            Vector3 next = Vector3.MoveTowards(pos, destination, System.Math.Min(speed * dt, dist - stoppingDistance));
            velocity = (next - pos) / dt;
            transform.position = next;
            Vector3 flat = new Vector3(to.x, 0, to.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
