// Stand-in for Unity's physics (Unity 3 API): box, sphere and character-controller colliders as
// axis-aligned boxes, rays against them, CharacterController.Move with ground contact and solid walls,
// Rigidbody velocity, and OnTriggerEnter once when two colliders start to overlap and one is a trigger,
// unless the project's layer collision settings keep their layers apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                for (var p = transform.parent; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
                Vector3 size = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(LocalCenter), size);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    /// <summary>
    /// Sphere colliders are cubes with sides twice the radius in this stub, unlike Unity, where
    /// rays and overlaps use the round shape.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => Vector3.one * (radius * 2);
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>
    /// The controller is an upright box here, unlike the capsule Unity uses.
    /// </summary>
    public sealed class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f;
        public Vector3 center;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => new Vector3(radius * 2, height, radius * 2);

        const float StepOffset = 0.3f;

        // Stands on the first solid collider below, and is pushed back out of any other solid collider it
        // ends in, the shorter way on x or z, so it slides along walls and does not stay in one it was put in.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            transform.position = start + motion;
            isGrounded = false;
            float bottom = bounds.min.y;
            Vector3 from = new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);
            var ground = Physics.Hits(new Ray(from, Vector3.down), c => !c.isTrigger && c.gameObject != gameObject)
                .Where(h => h.distance > 0f).OrderBy(h => h.distance).FirstOrDefault();
            if (ground.collider != null && bottom <= ground.point.y + 0.01f && ground.point.y - bottom < height)
            {
                transform.position += new Vector3(0, ground.point.y - bottom, 0);
                isGrounded = true;
            }
            var flags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            foreach (var c in Physics.All().Where(c => !c.isTrigger && c.gameObject != gameObject).ToList())
            {
                Bounds a = bounds, b = c.bounds;
                float x = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), z = Math.Min(a.max.z, b.max.z) - Math.Max(a.min.z, b.min.z);
                if (x <= 0f || z <= 0f || b.max.y <= a.min.y + StepOffset || b.min.y >= a.max.y) continue;
                transform.position += x < z ? new Vector3(a.center.x < b.center.x ? -x : x, 0, 0) : new Vector3(0, 0, a.center.z < b.center.z ? -z : z);
                flags |= CollisionFlags.Sides;
            }
            velocity = (transform.position - start) / Time.deltaTime;
            return flags;
        }
    }

    /// <summary>
    /// Rigidbodies here only fall and move by their velocity; unlike Unity, they never collide with
    /// or rest on other colliders.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
        internal bool sleeping;
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only two layer names are known in this stub, unlike Unity, which reads them from the
        /// project's layer settings.
        /// </summary>
        static readonly Dictionary<string, int> names = new Dictionary<string, int> { ["Default"] = 0, ["Pathable"] = 8 };
        public static int NameToLayer(string name) => names.TryGetValue(name, out var l) ? l : -1;
    }

    public class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static void Clear() => touching.Clear();
        static (int, int) Layers(int a, int b) => (Math.Min(a, b), Math.Max(a, b));
        /// <summary>The project's layer collision settings: objects on these two layers never meet.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Add(Layers(layer1, layer2));

        internal static IEnumerable<Collider> All() =>
            Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        internal static IEnumerable<RaycastHit> Hits(Ray ray, Func<Collider, bool> filter)
        {
            foreach (var c in All().Where(filter).ToList())
                if (c.bounds.IntersectRay(ray, out float d))
                    yield return new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
        }
        // Unity 3 rays hit triggers too.
        public static RaycastHit[] RaycastAll(Ray ray) => Hits(ray, c => true).OrderBy(h => h.distance).ToArray();
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = Hits(ray, c => true).OrderBy(h => h.distance).FirstOrDefault();
            return hit.collider != null;
        }

        static bool Body(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null;

        /// <summary>
        /// Only OnTriggerEnter is sent here; unlike Unity, no OnTriggerStay, OnTriggerExit or
        /// collision messages are sent.
        /// </summary>
        internal static void Step()
        {
            foreach (var rb in Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).Where(r => !r.sleeping && !r.isKinematic).ToList())
            {
                if (rb.useGravity) rb.velocity += gravity * Time.deltaTime;
                rb.transform.position += rb.velocity * Time.deltaTime;
            }
            var all = All().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || !(Body(a) || Body(b)) || a.gameObject == b.gameObject) continue;
                    if (ignoredLayers.Contains(Layers(a.gameObject.layer, b.gameObject.layer))) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                // Trigger messages reach disabled behaviours too, as in Unity.
                if (a.gameObject.activeInHierarchy) Send(a.gameObject, b);
                if (b.gameObject.activeInHierarchy) Send(b.gameObject, a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
        static void Send(GameObject g, Collider other)
        {
            foreach (var mb in g.GetComponents<MonoBehaviour>()) if (!mb.destroyed) Engine.CallMessage(mb, "OnTriggerEnter", other);
        }
    }
}
