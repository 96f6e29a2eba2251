// Stand-in for the Unity engine's physics queries: 3D box colliders (axis-aligned) for rays and
// sphere overlaps, 2D circle and box colliders (box turned with its transform) for overlaps and
// triggers, and LayerMask over the layer names the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(Engine.layerNames, name);
        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal (Vector3 min, Vector3 max) Bounds()
        {
            // Rotation is ignored here, so a turned box is tested as if it were aligned to the
            // world axes, unlike Unity's BoxCollider, which turns with its object.
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 h = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2;
            return (c - h, c + h);
        }
    }

    public static class Physics
    {
        const int DefaultLayers = ~(1 << 2);

        static IEnumerable<BoxCollider> Boxes(int mask) =>
            Engine.objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<BoxCollider>().Where(c => c.enabled && !c.destroyed);

        public static bool Raycast(Ray ray) => Raycast(ray, out _);
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (BoxCollider box in Boxes(DefaultLayers))
            {
                var (min, max) = box.Bounds();
                // Starting near at zero makes a ray whose origin lies inside a box hit it at
                // distance 0, whereas Unity's Raycast does not detect colliders that contain the
                // origin.
                float near = 0, far = float.PositiveInfinity;
                if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far) && near < best)
                {
                    best = near;
                    hit = new RaycastHit { collider = box, distance = near };
                }
            }
            return hit.collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Boxes(layerMask).Where(b =>
            {
                var (min, max) = b.Bounds();
                Vector3 p = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return (p - position).magnitude <= radius;
            }).ToArray<Collider>();
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The shape in world space: a centre, two unit axes, half extents, and a radius for circles.
        internal virtual (Vector2 c, Vector2 ax, Vector2 ay, Vector2 h, float r) Shape() => default;

        internal bool Overlaps(Collider2D other)
        {
            var a = Shape();
            var b = other.Shape();
            if (this is CircleCollider2D) return other.Touches(a.c, a.r);
            if (other is CircleCollider2D) return Touches(b.c, b.r);
            foreach (Vector2 axis in new[] { a.ax, a.ay, b.ax, b.ay })
            {
                float ra = a.h.x * Math.Abs(Dot(a.ax, axis)) + a.h.y * Math.Abs(Dot(a.ay, axis));
                float rb = b.h.x * Math.Abs(Dot(b.ax, axis)) + b.h.y * Math.Abs(Dot(b.ay, axis));
                if (Math.Abs(Dot(b.c - a.c, axis)) > ra + rb) return false;
            }
            return true;
        }

        // Whether a circle at point p with radius r touches this collider.
        internal bool Touches(Vector2 p, float r)
        {
            var s = Shape();
            Vector2 d = p - s.c;
            Vector2 local = new Vector2(Mathf.Clamp(Dot(d, s.ax), -s.h.x, s.h.x), Mathf.Clamp(Dot(d, s.ay), -s.h.y, s.h.y));
            Vector2 closest = s.c + s.ax * local.x + s.ay * local.y;
            return Vector2.Distance(closest, p) <= r + s.r;
        }

        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override (Vector2 c, Vector2 ax, Vector2 ay, Vector2 h, float r) Shape()
        {
            Vector3 s = transform.lossyScale;
            return (transform.TransformPoint(offset), new Vector2(1, 0), Vector2.up, Vector2.zero, radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override (Vector2 c, Vector2 ax, Vector2 ay, Vector2 h, float r) Shape()
        {
            Quaternion rot = transform.rotation;
            Vector3 s = transform.lossyScale;
            return (transform.TransformPoint(offset), (Vector2)(rot * new Vector3(1, 0, 0)), (Vector2)(rot * Vector3.up),
                new Vector2(Math.Abs(s.x * size.x) / 2, Math.Abs(s.y * size.y) / 2), 0f);
        }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Touching(Vector2 point, float radius, int layerMask) =>
            Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<Collider2D>()
                .Where(c => c.enabled && !c.destroyed && c.Touches(point, radius));

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Touching(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) => Touching(point, radius, layerMask).ToArray();
    }
}
