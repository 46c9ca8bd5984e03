// Stand-in for the Unity engine (UnityEngine): Mesh, MeshFilter, LineRenderer and RaycastHit. Nothing is drawn:
// a mesh holds its arrays, its normals are worked out from its triangles and its bounds follow its vertices.
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        Vector3[] vertices_ = new Vector3[0], normals_ = new Vector3[0];
        Vector2[] uv_ = new Vector2[0];
        int[] triangles_ = new int[0];

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])vertices_.Clone(); } set { vertices_ = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])normals_.Clone(); } set { normals_ = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uv_.Clone(); } set { uv_ = (Vector2[])value.Clone(); } }
        public int[] triangles
        {
            get { return (int[])triangles_.Clone(); }
            set
            {
                // Como Unity: índices fuera de los vértices dejan los triángulos como estaban.
                if (value.Any(i => i < 0 || i >= vertices_.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                triangles_ = (int[])value.Clone();
            }
        }

        public Bounds bounds
        {
            get
            {
                if (vertices_.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(vertices_[0], Vector3.zero);
                foreach (Vector3 v in vertices_) b.Encapsulate(v);
                return b;
            }
        }
        // La caja se calcula siempre de los vértices.
        public void RecalculateBounds() { }

        // La normal de cada vértice es la media de las de sus triángulos (cara de frente con los vértices en el orden de las agujas del reloj).
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices_.Length];
            for (int i = 0; i + 2 < triangles_.Length; i += 3)
            {
                Vector3 a = vertices_[triangles_[i]];
                Vector3 c = Vector3.Cross(vertices_[triangles_[i + 1]] - a, vertices_[triangles_[i + 2]] - a);
                n[triangles_[i]] += c; n[triangles_[i + 1]] += c; n[triangles_[i + 2]] += c;
            }
            normals_ = n.Select(v => v.normalized).ToArray();
        }

        // Para la orden get de la puesta en marcha: cuántos vértices y triángulos tiene, y sus coordenadas de textura.
        public override string ToString()
        {
            return name + " (Mesh) " + vertices_.Length + " vértices, " + triangles_.Length / 3 + " triángulos" + (uv_.Length > 0 ? ", uv " + string.Join(" ", uv_) : "");
        }
    }

    public sealed partial class MeshFilter : Component
    {
        Mesh malla;
        bool propia;
        public Mesh sharedMesh { get { return malla; } set { malla = value; propia = false; } }
        // Como en Unity, leer mesh da una copia propia de este filtro (o una malla nueva si no tiene ninguna).
        public Mesh mesh
        {
            get { if (!propia) { malla = malla == null ? new Mesh() : Instantiate(malla); propia = true; } return malla; }
            set { malla = value; propia = true; }
        }
    }

    public sealed partial class LineRenderer : Renderer { }

    public partial struct RaycastHit { }
}
