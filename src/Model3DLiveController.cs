using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// En un modelo colocado desde el catálogo: su ficha (con los materiales que admite) y el cambio de textura
/// de sus partes.
/// </summary>
public class Model3DLiveController : MonoBehaviour
{
    public Elemento3d modelo; //ficha del modelo en el catálogo

    // Las partes del modelo importado toman la etiqueta que traen entre paréntesis en el nombre ("fuste (metal)"),
    // como las del marco híbrido; las que ya llevan etiqueta la conservan.
    void Awake()
    {
        foreach (Transform parte in GetComponentsInChildren<Transform>(true))
        {
            Match m = PergolaHibridaBuilder.tagRegex.Match(parte.name);
            if (m.Success && parte.CompareTag("Untagged")) parte.tag = m.Groups[1].Value;
        }
    }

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
