/*
 * Stand-in for Unity's 3D Rigidbody (PhysicsModule): it keeps the forces added to it.
 */
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>The forces added so far.</summary>
        public Vector3 force;
        public void AddForce(Vector3 f) => force += f;
    }
}
