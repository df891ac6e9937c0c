// Stand-in for Unity's physics: axis-aligned boxes, one step a frame. Bodies fall and move, a moving body
// is pushed out of the non-moving colliders it overlaps, and contacts send collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        // Of mass 1; a force acts over the fixed step it is added in.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Force ? force * Time.deltaTime : force;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// This is an axis-aligned box of the given size that ignores the object's rotation and
        /// scale, whereas Unity's BoxCollider turns and scales with its transform.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + transform.rotation * center, size);
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        const float contactOffset = 0.01f, friction = 6;

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(int, int)> ignoredLayers = new();
        static HashSet<(Collider, Collider)> contacts = new();

        internal static void Reset()
        {
            ignoredLayers.Clear();
            contacts.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add(LayerPair(layer1, layer2));
            }
            else
            {
                ignoredLayers.Remove(LayerPair(layer1, layer2));
            }
        }

        static (int, int) LayerPair(int layer1, int layer2) => (Math.Min(layer1, layer2), Math.Max(layer1, layer2));

        // Colliders of one body don't meet each other.
        static bool Meet(Collider a, Collider b) =>
            a.attachedRigidbody != b.attachedRigidbody && Live(a) && Live(b)
            && !ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));

        static bool Live(Collider c) => c.enabled && c.gameObject.activeInHierarchy;
        static bool Solid(Collider c) => !c.isTrigger;
        static bool Moving(Collider c) => c.attachedRigidbody && !c.attachedRigidbody.isKinematic;

        // Hits the boxes of solid colliders that the ray does not start inside.
        public static bool Raycast(Ray ray, float maxDistance) =>
            Object.FindObjectsOfType<Collider>().Any(c => Live(c) && Solid(c) && !c.bounds.Contains(ray.origin)
                && c.bounds.IntersectRay(ray, out float distance) && distance <= maxDistance);

        // The axis of least overlap, pointing from b to a, and how deep they overlap along it.
        static Vector3 Separation(Bounds a, Bounds b, out float depth)
        {
            int axis = 0;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = a.extents[i] + b.extents[i] - MathF.Abs(a.center[i] - b.center[i]);
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                }
            }
            var normal = Vector3.zero;
            normal[axis] = a.center[axis] >= b.center[axis] ? 1 : -1;
            return normal;
        }

        internal static void Step(float deltaTime)
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(Live).ToArray();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.velocity += gravity * deltaTime;
                body.transform.position += body.velocity * deltaTime;
                foreach (var collider in colliders.Where(c => Solid(c) && c.attachedRigidbody == body))
                {
                    // Only non-moving colliders push a body out here, so two moving bodies pass
                    // through each other. Unity resolves contacts between them too.
                    foreach (var other in colliders.Where(c => Solid(c) && !Moving(c) && Meet(collider, c)))
                    {
                        Vector3 normal = Separation(collider.bounds, other.bounds, out float depth);
                        if (depth > 0)
                        {
                            PushOut(body, normal, depth, deltaTime);
                        }
                    }
                }
            }

            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (Meet(a, b))
                    {
                        Vector3 normal = Separation(a.bounds, b.bounds, out float depth);
                        if (depth > -contactOffset && touching.Add((a, b)) && !contacts.Contains((a, b)))
                        {
                            Enter(a, b, normal);
                        }
                    }
                }
            }
            // Only pairs with a trigger get an exit message. This stub never sends
            // OnCollisionExit, OnCollisionStay or OnTriggerStay, which Unity sends.
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                if (Live(a) && Live(b))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            contacts = touching;
        }

        // Stops the motion into the other collider; resting on it, friction slows the sliding.
        static void PushOut(Rigidbody body, Vector3 normal, float depth, float deltaTime)
        {
            body.transform.position += normal * depth;
            Vector3 velocity = body.velocity;
            float into = Vector3.Dot(velocity, normal);
            if (into < 0)
            {
                velocity -= normal * into;
            }
            if (normal.y > 0)
            {
                float sliding = new Vector3(velocity.x, 0, velocity.z).magnitude;
                // Friction here takes a fixed 6 units per second off the sliding speed on contacts
                // whose normal points up. In Unity, friction comes from the colliders' physic
                // materials.
                float kept = sliding > 0 ? Math.Max(0, sliding - friction * deltaTime) / sliding : 0;
                velocity.x *= kept;
                velocity.z *= kept;
            }
            body.velocity = velocity;
        }

        static void Enter(Collider a, Collider b, Vector3 normal)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTriggerEnter", b);
                Send(b, "OnTriggerEnter", a);
            }
            else
            {
                Send(a, "OnCollisionEnter", Collision(b, normal));
                Send(b, "OnCollisionEnter", Collision(a, -normal));
            }
        }

        // The contact normal points away from the other collider; the other side is its body's object.
        static Collision Collision(Collider other, Vector3 normal) => new Collision
        {
            gameObject = other.attachedRigidbody ? other.attachedRigidbody.gameObject : other.gameObject,
            collider = other,
            contacts = new[] { new ContactPoint { normal = normal } }
        };

        // To the collider's object, and to its body's object where that is a parent.
        static void Send(Collider collider, string message, object value)
        {
            collider.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            var body = collider.attachedRigidbody;
            if (body && body.gameObject != collider.gameObject)
            {
                body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
