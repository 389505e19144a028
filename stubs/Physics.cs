// Stand-in for Unity's physics, plain: colliders are world-axis boxes; raycasts, sphere overlaps,
// contact messages, a Rigidbody that falls and stops on a collider below, CharacterController.Move,
// and a NavMeshAgent that walks straight to its destination (no navigation mesh).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        /// <summary>
        /// Each collider here is a box aligned to the world axes, centred on the transform and
        /// never rotated. Unity uses the collider's real shape and rotation.
        /// </summary>
        internal virtual Vector3 Mid => transform.position;
        internal virtual Vector3 Half => new Vector3(0.5f, 0.5f, 0.5f);
        public Rigidbody attachedRigidbody
        {
            get
            {
                Rigidbody r = null;
                for (var t = transform; t != null && !r; t = t.parent) r = t.GetComponent<Rigidbody>();
                return r;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Mid => transform.position + center;
        internal override Vector3 Half => size / 2;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        internal override Vector3 Half => new Vector3(radius, MathF.Max(height / 2, radius), radius);
    }

    public class CharacterController : Collider
    {
        internal override Vector3 Half => new Vector3(0.5f, 1, 0.5f);
        /// <summary>Moves, and does not sink through a collider below.</summary>
        public void Move(Vector3 motion)
        {
            // Only downward motion is stopped, by a collider below. Unity's Move also blocks walls
            // and ceilings and returns CollisionFlags, which this one does not.
            Vector3 p = transform.position + motion;
            if (motion.y < 0 && Physics.Cast(transform.position, Vector3.down, out RaycastHit hit, Half.y - motion.y, -1, true))
                p.y = MathF.Max(p.y, hit.point.y + Half.y);
            transform.position = p;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 d = transform.position - explosionPosition;
            if (d.magnitude > explosionRadius) return;
            velocity = velocity + (d + Vector3.up * upwardsModifier).normalized * explosionForce * (1 - d.magnitude / explosionRadius);
        }
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;

        internal void Fall(float dt)
        {
            if (useGravity) velocity.y -= 9.81f * dt;
            Vector3 p = transform.position + velocity * dt;
            Collider c = GetComponent<Collider>();
            float h = c && c.enabled ? c.Half.y : 0;
            if (velocity.y <= 0 && Physics.Cast(transform.position, Vector3.down, out RaycastHit hit, h - velocity.y * dt, -1, true))
            {
                p.y = hit.point.y + h;
                velocity = Vector3.zero;
            }
            transform.position = p;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        internal Vector3? destination;
        internal bool stopped;
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
        public void Stop() => stopped = true;
        public void Resume() => stopped = false;

        internal void Walk(float dt)
        {
            if (stopped || destination == null) return;
            Vector3 d = destination.Value - transform.position;
            d.y = 0;
            float m = d.magnitude;
            if (m < 0.0001f) return;
            transform.position = transform.position + d * (MathF.Min(speed * dt, m) / m);
            transform.rotation = Quaternion.LookRotation(d);
        }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Collider[] Colliders() => Engine.All<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>The nearest collider the ray enters; colliders that hold the origin are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) =>
            Cast(origin, direction, out hitInfo, maxDistance, layerMask, false);

        internal static bool Cast(Vector3 o, Vector3 d, out RaycastHit hit, float max, int mask, bool solidOnly)
        {
            hit = default;
            d = d.normalized;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((mask & 1 << c.gameObject.layer) == 0 || solidOnly && c.isTrigger) continue;
                Vector3 lo = c.Mid - c.Half, hi = c.Mid + c.Half;
                float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (MathF.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) tin = float.PositiveInfinity;
                        continue;
                    }
                    float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                    if (MathF.Min(a, b) > tin) { tin = MathF.Min(a, b); axis = i; }
                    tout = MathF.Min(tout, MathF.Max(a, b));
                }
                if (tin <= 0 || tin > tout || tin > max || found && tin >= hit.distance) continue;
                Vector3 n = Vector3.zero;
                n[axis] = -MathF.Sign(d[axis]);
                hit = new RaycastHit { point = o + d * tin, normal = n, distance = tin, collider = c };
                found = true;
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c =>
        {
            Vector3 gap = Vector3.zero, mid = c.Mid, half = c.Half;
            for (int i = 0; i < 3; i++) gap[i] = MathF.Max(MathF.Abs(position[i] - mid[i]) - half[i], 0);
            return gap.magnitude <= radius;
        }).ToArray();

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 gap = a.Mid - b.Mid, reach = a.Half + b.Half;
            for (int i = 0; i < 3; i++)
                if (MathF.Abs(gap[i]) >= reach[i]) return false;
            return true;
        }

        /// <summary>Moves agents and bodies, then tells colliders of different roots that start to overlap.</summary>
        internal static void Step(float dt)
        {
            foreach (var n in Engine.All<NavMeshAgent>().Where(n => n.enabled)) n.Walk(dt);
            foreach (var r in Engine.All<Rigidbody>()) r.Fall(dt);
            var cs = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Length; i++)
                for (int j = i + 1; j < cs.Length; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    // Contacts here need no Rigidbody on either side, unlike Unity, and only enter
                    // messages are sent, with no stay or exit.
                    if (a.transform.root == b.transform.root || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.Send(new[] { a.gameObject }, "OnTriggerEnter", b);
                        Engine.Send(new[] { b.gameObject }, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Engine.Send(new[] { a.gameObject }, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Engine.Send(new[] { b.gameObject }, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            touching = now;
        }
    }
}
