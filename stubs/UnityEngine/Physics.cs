// Stand-in for the Unity engine's physics: only the members that the scripts in src/ and the
// example call. Bodies move by their velocity, and colliders meet on the pitch plane (x, z); no
// forces push bodies apart.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float linearDamping { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void MovePosition(Vector3 newPosition)
        {
            position = newPosition;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            linearVelocity += force;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 newPosition)
        {
            position = newPosition;
        }
    }

    /// <summary>
    /// Every shape is a rectangle of half size HalfSize on the pitch plane, widened by Radius.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        internal virtual Vector2 HalfSize => new Vector2(0, 0);
        internal virtual float Radius => 0;

        internal float Distance(Vector3 point)
        {
            return Gap(point, transform.position, HalfSize, Radius);
        }

        internal bool Overlaps(Collider other)
        {
            return Gap(other.transform.position, transform.position, HalfSize + other.HalfSize, Radius + other.Radius) <= 0;
        }

        private static float Gap(Vector3 point, Vector3 center, Vector2 halfSize, float radius)
        {
            float dx = Math.Max(0, Math.Abs(point.x - center.x) - halfSize.x);
            float dz = Math.Max(0, Math.Abs(point.z - center.z) - halfSize.y);
            return (float)Math.Sqrt(dx * dx + dz * dz) - radius;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius => radius;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius => radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        internal override Vector2 HalfSize => new Vector2(size.x / 2, size.z / 2);
    }

    public class Collision
    {
        internal Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class LayerMask
    {
        private static readonly string[] layers = { "Default", "Players" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                mask |= 1 << NameToLayer(layerName);
            }
            return mask;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The nearest collider on a layer in the mask that the ray crosses within maxDistance on
        /// the pitch plane, skipping any collider that holds the ray's origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction.y = 0;
            direction = direction.normalized;
            float nearest = maxDistance;
            if (direction.magnitude == 0)
            {
                return false;
            }
            foreach (Collider collider in PlayerLoop.Active<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || collider.Distance(origin) <= 0)
                {
                    continue;
                }
                // Marches along the ray by the distance to the shape, which never steps past it.
                for (float travelled = 0; travelled <= nearest; )
                {
                    float gap = collider.Distance(origin + travelled * direction);
                    if (gap <= 1e-3f)
                    {
                        nearest = travelled;
                        hitInfo.collider = collider;
                        break;
                    }
                    travelled += gap;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Moves each body by its velocity and slows it by its damping; then each pair of
        /// overlapping colliders gets OnTriggerStay when either is a trigger, else OnCollisionEnter
        /// on the first step that they touch.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody body in PlayerLoop.Active<Rigidbody>())
            {
                body.position += Time.fixedDeltaTime * body.linearVelocity;
                body.linearVelocity *= Math.Max(0, 1 - body.linearDamping * Time.fixedDeltaTime);
            }

            List<Collider> colliders = new List<Collider>(PlayerLoop.Active<Collider>());
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (!a.Overlaps(b))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        PlayerLoop.SendTo(a.gameObject, "OnTriggerStay", b);
                        PlayerLoop.SendTo(b.gameObject, "OnTriggerStay", a);
                    }
                    else if (touching.Add((a, b)) && !contacts.Contains((a, b)))
                    {
                        PlayerLoop.SendTo(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                        PlayerLoop.SendTo(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
                    }
                }
            }
            contacts.Clear();
            contacts.UnionWith(touching);
        }
    }
}
