// Stand-in for the Unity engine's navigation, plain: an enabled agent walks straight toward its
// destination on the ground plane at its speed, facing its way, and stops within stoppingDistance.
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public Vector3 destination;
        public Vector3 velocity;
        bool hasDestination;

        /// <summary>Straight distance to the destination on the ground plane.</summary>
        public float remainingDistance => hasDestination ? Flat(destination - transform.position).magnitude : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal static void Step()
        {
            foreach (var a in World.Live().SelectMany(g => g.components.OfType<NavMeshAgent>()).ToList())
            {
                a.velocity = Vector3.zero;
                if (!a.enabled || a.destroyed || !a.hasDestination || Time.deltaTime <= 0) continue;
                var way = Flat(a.destination - a.transform.position);
                float dist = way.magnitude;
                if (dist <= a.stoppingDistance || dist < 1e-4f) continue;
                // Stops just inside stoppingDistance, so remainingDistance then reads within it.
                float step = Mathf.Min(a.speed * Time.deltaTime, Mathf.Min(dist, dist - a.stoppingDistance + 0.01f));
                if (step <= 0) continue;
                a.transform.position += way.normalized * step;
                a.transform.rotation = Quaternion.LookRotation(way);
                a.velocity = way.normalized * (step / Time.deltaTime);
            }
        }
    }
}
