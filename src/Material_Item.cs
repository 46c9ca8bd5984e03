using System;

/// <summary>
/// Un material que admite un modelo del catálogo: su textura va a las partes del modelo con la etiqueta tag.
/// </summary>
[Serializable]
public class Material_Item
{
    public string id;
    public string nombre;
    public string tag; //etiqueta de las partes a las que se aplica
    public string image_url; //url de la textura
    public string miniatura_url; //url de la miniatura del botón
}
