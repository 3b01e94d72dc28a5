// Stand-in of the Unity engine: 2D colliders and rigid bodies (no physics simulation runs).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        // The collider covers the object's renderer bounds, or a unit square scaled by the object.
        public bool OverlapPoint(Vector2 point)
        {
            Renderer r = GetComponent<Renderer>();
            Bounds b = r ? r.bounds : Renderer.UnitBounds(transform);
            return Mathf.Abs(point.x - b.center.x) <= b.extents.x && Mathf.Abs(point.y - b.center.y) <= b.extents.y;
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }
}
