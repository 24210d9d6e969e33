using UnityEngine;

namespace Framework.Gameplay
{
    /// <summary>
    /// A flat plane of width by height centred on the object, given to its MeshFilter.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public class PlanePrimitive : MonoBehaviour
    {
        public float width = 10;
        public float height = 10;

        private void Awake()
        {
            Mesh mesh = new Mesh { name = "Plane" };
            mesh.bounds = new Bounds(Vector3.zero, new Vector3(width, 0, height));
            GetComponent<MeshFilter>().sharedMesh = mesh;
        }
    }
}
