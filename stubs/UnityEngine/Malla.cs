// Stand-in for the Unity engine (UnityEngine): Mesh (vertices, triangles, bounds from the vertices) and MeshFilter.
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        Vector3[] vertices_ = new Vector3[0];
        int[] triangles_ = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])vertices_.Clone(); }
            set { vertices_ = (Vector3[])value.Clone(); RecalculateBounds(); }
        }
        public int[] triangles { get { return (int[])triangles_.Clone(); } set { triangles_ = (int[])value.Clone(); } }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(vertices_.FirstOrDefault(), Vector3.zero);
            foreach (Vector3 v in vertices_) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }
}
