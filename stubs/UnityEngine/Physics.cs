// Stand-in for the Unity engine's physics, plain: every collider is a sphere, bodies move by their
// velocity with no gravity, and touching pairs get OnTriggerEnter / OnCollisionEnter once.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, VelocityChange }

    public class Collider : Component
    {
        internal bool enabledValue = true;
        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public bool isTrigger;
        public float radius = 0.5f;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        internal Vector3 WorldCenter => transform.position + transform.rotation * center;
        internal bool Live => enabledValue && !destroyed && gameObject.activeInHierarchy;
    }

    public class CharacterController : Collider
    {
        /// <summary>Moves the object; each non-trigger collider it then touches is reported to
        /// OnControllerColliderHit.</summary>
        public void Move(Vector3 motion)
        {
            // The full motion is always applied, even into other colliders; Unity's
            // CharacterController stops or slides at colliders and reports the hits along the way.
            transform.position += motion;
            if (motion == Vector3.zero) return;
            foreach (var other in Physics.Colliders().Where(c => c != this && !c.isTrigger && Physics.Touch(this, c)).ToList())
                World.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = other, moveDirection = motion.normalized });
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                // Force mode always takes 0.02 as the step, Unity's default fixed timestep, though
                // bodies here move once per 1/30-second frame; Unity uses the current
                // Time.fixedDeltaTime.
                case ForceMode.Force: velocity += force * 0.02f / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders() => World.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live);

        internal static bool Touch(Collider a, Collider b) =>
            (a.WorldCenter - b.WorldCenter).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => (c.WorldCenter - position).magnitude <= radius + c.radius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                var toCenter = c.WorldCenter - ray.origin;
                if (toCenter.sqrMagnitude < c.radius * c.radius) continue;
                float along = Vector3.Dot(toCenter, ray.direction);
                float offSq = toCenter.sqrMagnitude - along * along;
                if (along < 0 || offSq > c.radius * c.radius) continue;
                float dist = along - (float)System.Math.Sqrt(c.radius * c.radius - offSq);
                if (dist > maxDistance || dist >= best) continue;
                best = dist;
                var point = ray.origin + ray.direction * dist;
                hitInfo = new RaycastHit { point = point, normal = (point - c.WorldCenter).normalized, collider = c };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Moves free bodies, then sends the enter messages of pairs that start to touch.</summary>
        internal static void Step()
        {
            foreach (var rb in World.Live().SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic || rb.destroyed) continue;
                rb.transform.position += rb.velocity * Time.deltaTime;
                if (rb.drag > 0) rb.velocity *= Mathf.Max(0f, 1f - rb.drag * Time.deltaTime);
            }

            var all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)) continue;
                    if (ra != null && ra == rb) continue;
                    if (Touch(a, b)) now.Add((a, b));
                }
            var started = now.Where(p => !touching.Contains(p)).ToList();
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    if (a.Live && b.Live) World.Send(a.gameObject, "OnTriggerEnter", b);
                    if (a.Live && b.Live) World.Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    if (a.Live && b.Live) World.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    if (a.Live && b.Live) World.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }
    }
}
