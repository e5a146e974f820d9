// Stand-in for the Unity engine's physics: no simulation. A Rigidbody holds what the code sets;
// contacts and triggers come from the player's typed commands; raycasts hit nothing.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool freezeRotation { get; set; }
        public bool useGravity { get; set; } = true;
        public Quaternion rotation { get { return transform.rotation; } }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        /// <summary>No simulation: forces move nothing.</summary>
        public void AddForce(Vector3 force, ForceMode mode) { }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// The argument is ignored: this gives the object's own position, not the nearest point on
        /// the bounds as in Unity.
        /// </summary>
        public Vector3 ClosestPointOnBounds(Vector3 position) { return transform.position; }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
        public Transform transform { get; }
        public Vector3 point { get; }
    }

    public struct LayerMask
    {
        int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>
        /// Every name gives 0; Unity gives the layer's index, or -1 if undefined.
        /// </summary>
        public static int NameToLayer(string layerName) { return 0; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }
}
