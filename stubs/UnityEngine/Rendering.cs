// Stand-in for Unity's renderers, mesh filter, particle system and rigidbody: state holders, no drawing and no physics engine.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        // like Unity, reading material gives this renderer its own copy of the shared material once
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.owner != this)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    sharedMaterial.owner = this;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials { get { return new Material[] { material }; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // like Unity, reading mesh gives this filter its own copy named "<shared name> Instance" (a new empty mesh when none is set)
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.owner != this)
                {
                    sharedMesh = new Mesh { name = sharedMesh == null ? "" : sharedMesh.name + " Instance", owner = this };
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    // A Behaviour here (a plain Component in Unity) so that emitted particles age in Update; each lives 1 second.
    public sealed class ParticleSystem : Behaviour
    {
        public bool enableEmission = true;
        public float emissionRate;
        private float alive;

        public void Emit(int _count) { if (_count > 0) alive = 1f; }
        public void Clear() { alive = 0f; }
        public bool IsAlive() { return enableEmission && emissionRate > 0f || alive > 0f; }
        void Update() { alive -= Time.deltaTime; }
    }

    // A Behaviour here (a plain Component in Unity) so that it can move its transform in Update:
    // no gravity and no collisions, the velocity just carries the object and fades out.
    public class Rigidbody : Behaviour
    {
        public bool isKinematic;
        public Vector3 velocity;

        public void AddForce(Vector3 _force)
        {
            if (!isKinematic) velocity += _force * Time.deltaTime;
        }

        void Update()
        {
            if (isKinematic) return;
            transform.position += velocity * Time.deltaTime;
            velocity *= Mathf.Max(0f, 1f - 2f * Time.deltaTime);
        }
    }
}

namespace UnityEngine
{
    // editor gizmos: nothing is drawn
    public sealed class Gizmos
    {
        public static void DrawLine(Vector3 _from, Vector3 _to) { }
        public static void DrawWireCube(Vector3 _center, Vector3 _size) { }
    }
}
