// Stand-in for the flip-book utility the project took in (FlipBookMeshArrayManual): a mesh sequence baked from an
// Alembic clip, driven by hand. It shows on this object's MeshFilter the baked mesh for CurrentTime over Duration.
using UnityEngine;

public class FlipBookMeshArrayManual : MonoBehaviour
{
    // Las mallas horneadas, de la primera (tiempo 0) a la última (tiempo Duration).
    public Mesh[] meshes = new Mesh[0];
    public float Duration = 1f;
    float tiempo;

    public float CurrentTime
    {
        get { return tiempo; }
        set { tiempo = value; Mostrar(); }
    }

    void Start() { Mostrar(); }

    void Mostrar()
    {
        MeshFilter filtro = GetComponent<MeshFilter>();
        if (filtro == null || meshes.Length == 0) return;
        float fraccion = Duration > 0f ? Mathf.Clamp01(tiempo / Duration) : 0f;
        filtro.mesh = meshes[Mathf.RoundToInt(fraccion * (meshes.Length - 1))];
    }
}
