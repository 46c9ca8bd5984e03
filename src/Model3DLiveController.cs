using UnityEngine;

/// <summary>
/// En un modelo colocado desde el catálogo: su ficha (con los materiales que admite) y el cambio de textura
/// de sus partes.
/// </summary>
public class Model3DLiveController : MonoBehaviour
{
    public Elemento3d modelo; //ficha del modelo en el catálogo

    /// <summary>
    /// La textura pasa a las partes del modelo que llevan esa etiqueta.
    /// </summary>
    public void changeTagMaterial(string tag, Texture2D texture)
    {
        foreach (Renderer parte in GetComponentsInChildren<Renderer>())
        {
            if (parte.CompareTag(tag))
            {
                parte.material.mainTexture = texture;
            }
        }
    }
}
