// Stand-in of the Unity engine: 2D colliders and rigid bodies (no physics simulation runs).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }
}
