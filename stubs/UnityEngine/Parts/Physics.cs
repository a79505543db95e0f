// Stand-in for the game engine: colliders, ray casts and the character controller.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        // As in the engine: the transform of the body the hit collider belongs to, else the collider's.
        public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    // A body only so that ray hits on its child colliders report it; nothing is simulated.
    public class Rigidbody : Component { }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }

        // A ray starting inside the collider does not hit it, as in the engine.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy || !RaycastShape(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }

        internal virtual bool RaycastShape(Ray ray, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        // Slab test in the box's own space; the local ray parameter equals the world distance.
        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 dir = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float h = Mathf.Abs(size[i]) * 0.5f;
                if (Mathf.Abs(dir[i]) < 1e-9f) { if (o[i] < -h || o[i] > h) return false; continue; }
                float t1 = (-h - o[i]) / dir[i], t2 = (h - o[i]) / dir[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Mathf.Min(tMax, t2);
            }
            if (axis < 0 || tMin > tMax || tMin < 0f) return false;
            Vector3 ln = Vector3.zero; ln[axis] = dir[axis] > 0 ? -1f : 1f;
            distance = tMin; normal = transform.TransformDirection(ln).normalized;
            return true;
        }
    }

    // The controller is a point at transform.position that slides along the
    // non-trigger colliders outside its own hierarchy.
    public class CharacterController : Collider
    {
        const float skinWidth = 0.08f;

        public void Move(Vector3 motion)
        {
            Vector3 pos = transform.position;
            for (int i = 0; i < 3 && motion.sqrMagnitude > 1e-12f; i++)
            {
                float len = motion.magnitude; Vector3 dir = motion / len;
                if (!Physics.Cast(new Ray(pos, dir), len + skinWidth, c => !c.isTrigger && c != this && !c.transform.IsChildOf(transform), out RaycastHit hit))
                { pos += motion; break; }
                float moved = Mathf.Max(0f, hit.distance - skinWidth);
                pos += dir * moved;
                motion = Vector3.ProjectOnPlane(dir * (len - moved), hit.normal);
            }
            transform.position = pos;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray, maxDistance, c => (layerMask & (1 << c.gameObject.layer)) != 0, out hitInfo);

        // Nearest hit over the colliders of the live scene objects.
        internal static bool Cast(Ray ray, float maxDistance, System.Predicate<Collider> filter, out RaycastHit nearest)
        {
            nearest = new RaycastHit(); bool found = false;
            foreach (GameObject go in EngineHost.SceneObjects)
                foreach (Collider c in go.GetComponents<Collider>())
                    if (filter(c) && c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < nearest.distance)) { nearest = h; found = true; }
            return found;
        }
    }
}
