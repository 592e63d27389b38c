// Stand-in for Unity's physics: box colliders, rigidbodies that are moved by the scripts, ray and line casts, and each
// fixed step's trigger and collision callbacks. No gravity, forces or collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders are tested as world-aligned boxes: casts pick the nearest box along the ray, and
    /// each step compares every rigidbody's collider with the others to send trigger and collision
    /// messages.
    /// </summary>
    public enum CollisionDetectionMode { Discrete, Continuous }
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // the world box around the transformed collider
        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = transform.TransformPoint(center + Vector3.Scale(size / 2, new((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                    min = Vector3.Min(min, corner);
                    max = Vector3.Max(max, corner);
                }
                return new((min + max) / 2, max - min);
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool freezeRotation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// The transform moves at once in this stub; Unity applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        /// <summary>
        /// The mode argument is ignored and the torque is added straight to angularVelocity; Unity
        /// scales it by mode, mass and inertia.
        /// </summary>
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            angularVelocity += transform.rotation * new Vector3(x, y, z);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;

        public Transform transform => collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Header", "Border", "ControlWindow" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        /// <summary>
        /// An unknown name gives -1 here, and shifting by -1 sets bit 31; Unity skips names it
        /// cannot find.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> triggering = new();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(origin, direction.normalized, maxDistance, -1, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Cast(start, (end - start).normalized, (end - start).magnitude, -1, out hitInfo);

        static IEnumerable<Collider> Colliders() => Engine.objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

        // nearest non-trigger collider in the mask; a ray that starts inside a box does not hit it
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            // Trigger colliders are always skipped here, while Unity's casts hit triggers by
            // default.
            foreach (var collider in Colliders().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var box = collider.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                var normal = Vector3.zero;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (MathF.Abs(direction[i]) < 1e-9f)
                    {
                        if (origin[i] < box.min[i] || origin[i] > box.max[i]) (near, far) = (1, 0);
                        continue;
                    }
                    float enter = (box.min[i] - origin[i]) / direction[i], exit = (box.max[i] - origin[i]) / direction[i];
                    var side = -Axis(i);
                    if (enter > exit) (enter, exit, side) = (exit, enter, Axis(i));
                    if (enter > near) (near, normal) = (enter, side);
                    far = MathF.Min(far, exit);
                }
                if (near > far || near <= 0 || near > maxDistance || near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = collider, point = origin + direction * near, normal = normal, distance = near };
            }
            return hitInfo.collider != null;
        }

        // each rigidbody's own collider against every other collider that overlaps it
        internal static void Step()
        {
            var colliders = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var body in Engine.objects.SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                var own = body.GetComponent<Collider>();
                if (own == null || !own.enabled) continue;
                foreach (var other in colliders.Where(c => c.gameObject != own.gameObject))
                {
                    // Overlap is tested on world-aligned boxes, so rotated boxes collide earlier
                    // than in Unity.
                    if (!Overlap(own.bounds, other.bounds, out var normal)) continue;
                    if (own.isTrigger || other.isTrigger)
                    {
                        var pair = own.id < other.id ? (own, other) : (other, own);
                        if (now.Add(pair) && !triggering.Contains(pair)) Notify(pair, "OnTriggerEnter");
                    }
                    else
                        foreach (var behaviour in own.gameObject.components.OfType<MonoBehaviour>())
                            Engine.Send(behaviour, "OnCollisionStay", new Collision { contacts = new[] { new ContactPoint { normal = normal } } });
                }
            }
            foreach (var pair in triggering.Where(p => !now.Contains(p))) Notify(pair, "OnTriggerExit");
            triggering = now;
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            foreach (var behaviour in pair.a.gameObject.components.OfType<MonoBehaviour>()) Engine.Send(behaviour, message, pair.b);
            foreach (var behaviour in pair.b.gameObject.components.OfType<MonoBehaviour>()) Engine.Send(behaviour, message, pair.a);
        }

        // the normal points from b toward a along the axis of least overlap
        static bool Overlap(Bounds a, Bounds b, out Vector3 normal)
        {
            normal = Vector3.zero;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float depth = MathF.Min(a.max[i], b.max[i]) - MathF.Max(a.min[i], b.min[i]);
                if (depth <= 0) return false;
                if (depth >= least) continue;
                least = depth;
                normal = Axis(i) * (a.center[i] < b.center[i] ? -1 : 1);
            }
            return true;
        }

        static Vector3 Axis(int i) => i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;

        internal static void Reset() => triggering.Clear();
    }
}
