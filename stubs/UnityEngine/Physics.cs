// Stand-in of the Unity engine: layers, box colliders, the character controller, rigidbodies and the physics
// queries, all on axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string name) => Array.IndexOf(Host.layerNames, name);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Sum(l => 1 << l);
        public override string ToString()
        {
            int mask = value;
            return string.Join(" | ", Enumerable.Range(0, Host.layerNames.Length).Where(l => (mask & 1 << l) != 0).Select(l => Host.layerNames[l]));
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        /// <summary>
        /// The second argument is stored as the half-size, unlike Unity, whose Bounds constructor
        /// takes the full size and halves it.
        /// </summary>
        public Bounds(Vector3 center, Vector3 extents) { this.center = center; this.extents = extents; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds o) =>
            min.x < o.max.x && max.x > o.min.x && min.y < o.max.y && max.y > o.min.y && min.z < o.max.z && max.z > o.min.z;
        public bool Contains(Vector3 p) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        protected abstract Vector3 LocalExtents { get; }

        // The world box around the collider, turned with its transform.
        public Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 e = LocalExtents, x = r * Vector3.right, y = r * Vector3.up, z = r * Vector3.forward;
                var extents = new Vector3(
                    Math.Abs(x.x) * e.x + Math.Abs(y.x) * e.y + Math.Abs(z.x) * e.z,
                    Math.Abs(x.y) * e.x + Math.Abs(y.y) * e.y + Math.Abs(z.y) * e.z,
                    Math.Abs(x.z) * e.x + Math.Abs(y.z) * e.y + Math.Abs(z.z) * e.z);
                return new Bounds(transform.position + r * center, extents);
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && Host.objects.Contains(gameObject);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalExtents =>
            new Vector3(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y), size.z * Math.Abs(transform.localScale.z)) / 2;
    }

    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f, stepOffset = 0.3f, skinWidth = 0.08f;
        public bool enableOverlapRecovery = true, detectCollisions = true;
        protected override Vector3 LocalExtents => new Vector3(radius, height / 2, radius);

        // Moves one axis at a time and stops at the face of any solid box ahead whose layer collides with its own.
        public void Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController.Move, this returns no CollisionFlags, treats the
            // controller as an axis-aligned box instead of a capsule, and never steps up onto
            // ledges, so stepOffset and skinWidth have no effect.
            const float skin = 0.001f;
            List<Bounds> solids = Physics.Live().Where(c => c != this && !c.isTrigger && !Physics.Ignored(gameObject.layer, c.gameObject.layer))
                .Select(c => c.bounds).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                if (d == 0) continue;
                Bounds b = bounds;
                foreach (Bounds o in solids)
                {
                    bool across = Enumerable.Range(0, 3).All(k => k == axis || (b.min[k] < o.max[k] && b.max[k] > o.min[k]));
                    if (!across) continue;
                    if (d > 0 && o.min[axis] >= b.max[axis] - skin) d = Math.Min(d, Math.Max(0, o.min[axis] - b.max[axis]));
                    if (d < 0 && o.max[axis] <= b.min[axis] + skin) d = Math.Max(d, Math.Min(0, o.max[axis] - b.min[axis]));
                }
                Vector3 p = transform.position;
                p[axis] += d;
                transform.position = p;
            }
        }
    }

    /// <summary>
    /// Bodies here are moved only by Physics.Step and pass through other colliders, unlike Unity
    /// rigidbodies, which collide with them.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
    }

    public static class Physics
    {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Live() => Host.Active().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
        internal static bool Ignored(int a, int b) => ignored.Contains((Math.Min(a, b), Math.Max(a, b)));
        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
            else ignored.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        // A ray passes over a box that it starts inside.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = ~0)
        {
            Vector3 dir = direction.normalized;
            foreach (Bounds b in Live().Where(c => InMask(c, layerMask)).Select(c => c.bounds))
            {
                if (b.Contains(origin)) continue;
                float near = 0, far = maxDistance;
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    if (Math.Abs(dir[k]) < 1e-8f)
                    {
                        if (origin[k] < b.min[k] || origin[k] > b.max[k]) far = -1;
                        continue;
                    }
                    float t1 = (b.min[k] - origin[k]) / dir[k], t2 = (b.max[k] - origin[k]) / dir[k];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far) return true;
            }
            return false;
        }

        /// <summary>
        /// Each collider counts by its world axis-aligned box, so a rotated box reaches further
        /// than in Unity, which tests the collider's own shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Live().Where(c => InMask(c, layerMask)).Where(c =>
            {
                Bounds b = c.bounds;
                var closest = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        // Rigidbodies fall and spin; then pairs with a trigger that start or stop overlapping tell both objects.
        internal static void Step()
        {
            foreach (Rigidbody body in Host.Active().SelectMany(g => g.components).OfType<Rigidbody>().ToList())
            {
                // Gravity is a fixed 9.81 downward scaled by Time.deltaTime, unlike Unity, which
                // applies Physics.gravity on its fixed time step.
                if (body.useGravity) body.velocity += Vector3.down * 9.81f * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
                body.transform.rotation = Quaternion.Euler(body.angularVelocity * Mathf.Rad2Deg * Time.deltaTime) * body.transform.rotation;
            }
            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Moves(a) | Moves(b)
                        && !Ignored(a.gameObject.layer, b.gameObject.layer) && a.bounds.Intersects(b.bounds))
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching.Except(now).Where(p => p.Item1.Live && p.Item2.Live).ToList())
            {
                a.gameObject.SendMessage("OnTriggerExit", b);
                b.gameObject.SendMessage("OnTriggerExit", a);
            }
            touching = now;
        }

        static bool Moves(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null;
    }
}
