// Stand-in for Unity's physics (UnityEngine): colliders as world-space boxes, RaycastHit, Physics.Raycast.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(c, size)));
                }
                return b;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            // Only box colliders are tested here, as axis-aligned world bounds, and a ray starting
            // inside one hits at distance 0. Unity tests every collider's real shape and skips
            // colliders containing the origin.
            foreach (BoxCollider c in Object.FindObjectsOfType(typeof(BoxCollider)))
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & 1 << c.gameObject.layer) == 0) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                    found = true;
                }
            }
            return found;
        }
    }
}
