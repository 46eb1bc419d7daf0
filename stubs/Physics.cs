// A plain stand-in for Unity's physics, written from what the game's scripts call. Bodies move by
// their velocity, damped by drag, and never sink below y = 0, the road; there is no gravity and no
// collision response. Boxes are axis-aligned; overlaps send the trigger and collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag;
        public bool isKinematic, freezeRotation;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Unity divides the force by the body's mass in Force mode; with no mass here, every
            // body acts as if its mass were 1.
            if (!isKinematic) velocity += mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or on its nearest parent.</summary>
        internal Rigidbody body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        internal bool live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 Middle => transform.position + transform.rotation * center;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static List<(BoxCollider a, BoxCollider b)> contacts = new List<(BoxCollider, BoxCollider)>();

        static IEnumerable<BoxCollider> Live() => Engine.colliders.OfType<BoxCollider>().Where(c => c.live);

        internal static void Step(float dt)
        {
            // Only position is stepped: angularVelocity never turns a body here, whereas Unity
            // would rotate it.
            foreach (Rigidbody rb in Engine.bodies.Where(b => !b.destroyed && !b.isKinematic && b.gameObject.activeInHierarchy).ToList())
            {
                rb.velocity = rb.velocity / (1 + rb.drag * dt);
                Vector3 p = rb.position + rb.velocity * dt;
                if (p.y < 0)
                {
                    p.y = 0;
                    rb.velocity.y = 0;
                }
                rb.position = p;
            }

            List<BoxCollider> live = Live().ToList();
            Rigidbody[] body = live.Select(c => c.body).ToArray();
            var now = new List<(BoxCollider a, BoxCollider b)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (body[i] != body[j] && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
            var before = new HashSet<(BoxCollider, BoxCollider)>(contacts);
            var after = new HashSet<(BoxCollider, BoxCollider)>(now);
            // Triggers first, so that a trigger ahead of a box is known before the boxes touch.
            foreach (var pair in now.OrderBy(p => p.a.isTrigger || p.b.isTrigger ? 0 : 1))
                Contact(pair.a, pair.b, before.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !after.Contains(p) && p.a.live && p.b.live))
                Contact(pair.a, pair.b, "Exit");
            contacts = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.Middle - b.Middle;
            return Mathf.Abs(d.x) < (a.size.x + b.size.x) / 2 && Mathf.Abs(d.y) < (a.size.y + b.size.y) / 2
                && Mathf.Abs(d.z) < (a.size.z + b.size.z) / 2;
        }

        static void Contact(BoxCollider a, BoxCollider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                // Trigger pairs get no Stay message, though Unity sends OnTriggerStay every
                // physics step while they overlap.
                if (phase == "Stay") return;
                Engine.SendToObject(a.gameObject, "OnTrigger" + phase, b);
                Engine.SendToObject(b.gameObject, "OnTrigger" + phase, a);
            }
            else
            {
                Engine.SendToObject(a.gameObject, "OnCollision" + phase, Against(b, a));
                Engine.SendToObject(b.gameObject, "OnCollision" + phase, Against(a, b));
            }
        }

        static Collision Against(Collider other, Collider self) => new Collision
        {
            gameObject = other.body != null ? other.body.gameObject : other.gameObject,
            relativeVelocity = (other.body?.velocity ?? Vector3.zero) - (self.body?.velocity ?? Vector3.zero)
        };

        /// <summary>The nearest enabled box on an active object, triggers included, skipping a box that the ray starts inside.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction.normalized;
            bool found = false;
            foreach (BoxCollider c in Live())
            {
                Vector3 m = c.Middle;
                float[] o = { origin.x - m.x, origin.y - m.y, origin.z - m.z };
                float[] d = { direction.x, direction.y, direction.z };
                float[] h = { c.size.x / 2, c.size.y / 2, c.size.z / 2 };
                if (Mathf.Abs(o[0]) < h[0] && Mathf.Abs(o[1]) < h[1] && Mathf.Abs(o[2]) < h[2]) continue;
                float near = 0, far = found ? hitInfo.distance : maxDistance;
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    if (Mathf.Abs(d[k]) < 1e-7f)
                    {
                        if (Mathf.Abs(o[k]) > h[k]) near = far + 1;
                        continue;
                    }
                    float t1 = (-h[k] - o[k]) / d[k], t2 = (h[k] - o[k]) / d[k];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (near <= far && (!found || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = near };
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);
    }
}
