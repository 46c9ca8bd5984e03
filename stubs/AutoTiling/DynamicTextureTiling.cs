// Stand-in for AutoTiling's DynamicTextureTiling: the texture coordinates of the object's mesh by planar projection,
// turned by topRotation (degrees) and tiled by topScale. Changing either recomputes them.
using UnityEngine;

namespace AutoTiling
{
    public class DynamicTextureTiling : MonoBehaviour
    {
        [SerializeField] float rotacion;
        [SerializeField] Vector2 escala = Vector2.one;

        public float topRotation { get { return rotacion; } set { rotacion = value; CreateMeshAndUVs(); } }
        public Vector2 topScale { get { return escala; } set { escala = value; CreateMeshAndUVs(); } }

        // Cada vértice se proyecta en el plano hacia el que mira su normal: arriba (x, z), de frente (x, y) o de lado (z, y).
        // Aquí solo hay ajustes de arriba, y valen para todas las caras.
        public void CreateMeshAndUVs()
        {
            MeshFilter filtro = GetComponent<MeshFilter>();
            Mesh malla = filtro == null ? null : filtro.sharedMesh;
            if (malla == null) return;
            Vector3[] v = malla.vertices, n = malla.normals;
            Vector2[] uv = new Vector2[v.Length];
            float c = Mathf.Cos(rotacion * Mathf.Deg2Rad), s = Mathf.Sin(rotacion * Mathf.Deg2Rad);
            for (int i = 0; i < v.Length; i++)
            {
                Vector3 d = i < n.Length ? new Vector3(Mathf.Abs(n[i].x), Mathf.Abs(n[i].y), Mathf.Abs(n[i].z)) : Vector3.up;
                Vector2 p = d.y >= d.x && d.y >= d.z ? new Vector2(v[i].x, v[i].z) : d.z >= d.x ? new Vector2(v[i].x, v[i].y) : new Vector2(v[i].z, v[i].y);
                uv[i] = new Vector2((p.x * c - p.y * s) * escala.x, (p.x * s + p.y * c) * escala.y);
            }
            malla.uv = uv;
        }
    }
}
