// Stand-in for Unity, not Unity: plain physics with axis-aligned boxes, gravity, contacts and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box at its object's position, its size scaled by the object's localScale.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Only position and scale shape the box and rotation is ignored, unlike a Unity
        /// BoxCollider, which turns with its Transform.
        /// </summary>
        internal Vector3 min => transform.position - Vector3.Scale(size, transform.localScale) / 2;
        internal Vector3 max => transform.position + Vector3.Scale(size, transform.localScale) / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;

        /// <summary>One physics step of force.</summary>
        public void AddForce(Vector3 force) => velocity += force * 0.02f / mass;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;

        internal Collision(GameObject other) => gameObject = other;
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Holds only the collider and distance, with no point or normal, unlike Unity's
        /// RaycastHit.
        /// </summary>
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        static bool Touch(Collider a, Collider b)
        {
            if (a == b || ignored.Contains((a, b)))
                return false;
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            for (int k = 0; k < 3; k++)
                if (aMax[k] < bMin[k] || bMax[k] < aMin[k])
                    return false;
            return true;
        }

        /// <summary>
        /// A kinematic body keeps still, its velocity zeroed; a non-kinematic one that touches a collider
        /// without a Rigidbody rests; any other falls and moves by its velocity. Then each pair that starts to touch, one of them non-kinematic, gets
        /// OnCollisionEnter on both sides, once until they part.
        /// </summary>
        internal static void Simulate(float dt)
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            Rigidbody[] bodies = colliders.Select(c => c.GetComponent<Rigidbody>()).ToArray();
            Collider[] fixedOnes = colliders.Where((c, i) => bodies[i] == null).ToArray();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic)
                {
                    body.velocity = Vector3.zero;
                    continue;
                }
                var own = body.GetComponent<Collider>();
                // A body touching a collider without a Rigidbody just stops, with no push out of
                // the overlap and no bounce, unlike Unity, which resolves the contact.
                if (own != null && fixedOnes.Any(c => Touch(own, c)))
                    body.velocity = Vector3.zero;
                else
                {
                    body.velocity.y -= 9.81f * dt;
                    body.transform.position += body.velocity * dt;
                }
            }
            bool[] moving = bodies.Select(b => b != null && !b.isKinematic).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if ((moving[i] || moving[j]) && Touch(colliders[i], colliders[j]) && now.Add((colliders[i], colliders[j]))
                        && !touching.Contains((colliders[i], colliders[j])))
                    {
                        Send(colliders[i], colliders[j]);
                        Send(colliders[j], colliders[i]);
                    }
            touching = now;
        }

        static void Send(Collider to, Collider other)
        {
            foreach (var behaviour in to.GetComponents<MonoBehaviour>())
                Engine.Call(behaviour, "OnCollisionEnter", new Collision(other.gameObject));
        }

        /// <summary>
        /// This overload tests every layer, unlike Unity, whose default mask leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, -1);

        /// <summary>The nearest box the ray enters within maxDistance, passing over a box that holds its origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 o = ray.origin, d = ray.direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask >> c.gameObject.layer & 1) == 0)
                    continue;
                Vector3 lo = c.min, hi = c.max;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int k = 0; k < 3; k++)
                {
                    inside &= o[k] >= lo[k] && o[k] <= hi[k];
                    if (d[k] == 0)
                    {
                        if (o[k] < lo[k] || o[k] > hi[k])
                            far = -1;
                        continue;
                    }
                    float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (!inside && near <= far && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }
    }
}
