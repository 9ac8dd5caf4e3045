// Stand-in for Unity's physics (UnityEngine is not available here): box colliders, raycasts, trigger calls, an orthographic camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        // Touching boxes count as intersecting, as in Unity.
        public bool Intersects(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }

        // Slab test; distance is 0 when the origin is inside the box.
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            if (!Slab(o.x, d.x, lo.x, hi.x, ref tMin, ref tMax)) return false;
            if (!Slab(o.y, d.y, lo.y, hi.y, ref tMin, ref tMax)) return false;
            if (!Slab(o.z, d.z, lo.z, hi.z, ref tMin, ref tMax)) return false;
            if (tMax < 0f) return false;
            distance = Math.Max(tMin, 0f);
            return true;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-12f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }
    }

    public struct Ray
    {
        Vector3 _origin, _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = Normalized(direction);
        }

        public Vector3 origin { get { return _origin; } set { _origin = value; } }
        public Vector3 direction { get { return _direction; } set { _direction = Normalized(value); } }
        public Vector3 GetPoint(float distance) { return _origin + _direction * distance; }

        static Vector3 Normalized(Vector3 v)
        {
            float m = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return m > 1e-5f ? v / m : new Vector3(0f, 0f, 0f);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // Every collider ever created, in creation order; destroyed ones are pruned when physics runs.
        internal static readonly List<Collider> all = new List<Collider>();
        static int nextId;
        internal readonly int id;

        public Collider()
        {
            id = ++nextId;
            all.Add(this);
        }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, new Vector3(0f, 0f, 0f)); }

        internal bool Active { get { return this != null && gameObject != null && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 size = new Vector3(1f, 1f, 1f);

        // World AABB of the 8 corners of the local box.
        internal override Bounds WorldBounds()
        {
            Vector3 h = size * 0.5f;
            float minX = float.PositiveInfinity, minY = float.PositiveInfinity, minZ = float.PositiveInfinity;
            float maxX = float.NegativeInfinity, maxY = float.NegativeInfinity, maxZ = float.NegativeInfinity;
            Transform t = transform;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.TransformPoint(new Vector3(
                    center.x + ((i & 1) == 0 ? -h.x : h.x),
                    center.y + ((i & 2) == 0 ? -h.y : h.y),
                    center.z + ((i & 4) == 0 ? -h.z : h.z)));
                minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y); minZ = Math.Min(minZ, p.z);
                maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y); maxZ = Math.Max(maxZ, p.z);
            }
            Bounds b = new Bounds();
            b.center = new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, (minZ + maxZ) * 0.5f);
            b.extents = new Vector3((maxX - minX) * 0.5f, (maxY - minY) * 0.5f, (maxZ - minZ) * 0.5f);
            return b;
        }
    }

    public static class Physics
    {
        // Pairs overlapping at the last StepTriggers, keyed by the two collider ids (smaller first).
        static Dictionary<long, (Collider a, Collider b)> pairs = new Dictionary<long, (Collider a, Collider b)>();

        static List<Collider> ActiveColliders()
        {
            Collider.all.RemoveAll(c => c == null);
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Collider.all)
                if (c.Active) list.Add(c);
            return list;
        }

        // Nearest box the ray meets (triggers included). As in Unity, a box that holds the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            bool found = false;
            foreach (Collider c in ActiveColliders())
            {
                Bounds b = c.bounds;
                float d;
                if (!b.IntersectRay(ray, out d) || d <= 0f || d > maxDistance || d >= best) continue;
                best = d;
                found = true;
                hitInfo.collider = c;
                hitInfo.distance = d;
                hitInfo.point = ray.GetPoint(d);
            }
            return found;
        }

        // Called by Engine.Step after FixedUpdate: OnTriggerEnter / OnTriggerExit for pairs (one of them a trigger)
        // whose world boxes started / stopped overlapping. Pairs with a collider that became inactive, disabled
        // or destroyed are dropped without an exit call.
        internal static void StepTriggers()
        {
            List<Collider> list = ActiveColliders();
            Bounds[] boxes = new Bounds[list.Count];
            for (int i = 0; i < list.Count; i++) boxes[i] = list[i].bounds;

            var now = new Dictionary<long, (Collider a, Collider b)>();
            var enters = new List<(Collider a, Collider b)>();
            for (int i = 0; i < list.Count; i++)
            {
                Collider a = list[i];
                for (int j = i + 1; j < list.Count; j++)
                {
                    Collider b = list[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    long key = ((long)a.id << 32) | (uint)b.id; // list is in id order, so a.id < b.id
                    now[key] = (a, b);
                    if (!pairs.ContainsKey(key)) enters.Add((a, b));
                }
            }
            var exits = new List<(Collider a, Collider b)>();
            foreach (var kv in pairs)
                if (!now.ContainsKey(kv.Key) && kv.Value.a.Active && kv.Value.b.Active) exits.Add(kv.Value);
            pairs = now;

            foreach (var p in exits) Send(p.a, p.b, "OnTriggerExit");
            foreach (var p in enters) Send(p.a, p.b, "OnTriggerEnter");
        }

        static void Send(Collider a, Collider b, string method)
        {
            if (a != null && a.gameObject != null) Engine.Invoke(a.gameObject, method, b);
            if (b != null && b.gameObject != null) Engine.Invoke(b.gameObject, method, a);
        }
    }

    // Orthographic: the screen centre is on the camera's position, one pixel is 1/pixelsPerUnit world unit
    // along its right and up, rays go along its forward.
    public class Camera : Behaviour
    {
        public float pixelsPerUnit = 10f;   // host
        public int pixelWidth = 1920;       // host
        public int pixelHeight = 1080;      // host

        static readonly List<Camera> all = new List<Camera>();

        public Camera() { all.Add(this); }

        // First enabled camera on an object tagged "MainCamera" that is active in the hierarchy.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                foreach (Camera c in all)
                    if (c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 origin = t.position
                + t.right * ((position.x - pixelWidth * 0.5f) / pixelsPerUnit)
                + t.up * ((position.y - pixelHeight * 0.5f) / pixelsPerUnit);
            return new Ray(origin, t.forward);
        }

        // Host: inverse of ScreenPointToRay; z is the distance along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            return new Vector3(
                Dot(d, t.right) * pixelsPerUnit + pixelWidth * 0.5f,
                Dot(d, t.up) * pixelsPerUnit + pixelHeight * 0.5f,
                Dot(d, t.forward));
        }

        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    }
}
