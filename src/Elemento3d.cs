using System;
using System.Collections.Generic;

/// <summary>
/// Un modelo del catálogo en línea, como lo da la API (JsonUtility llena los campos por su nombre).
/// </summary>
[Serializable]
public class Elemento3d
{
    public string id;
    public string nombre;
    public string link_assets; //url del modelo
    public string link_imagen; //url de la miniatura
    public string glb; //url que carga el botón del catálogo
    public List<Material_Item> materiales = new List<Material_Item>(); //materiales que admite el modelo

    public Elemento3d()
    {
    }

    public Elemento3d(string id)
    {
        this.id = id;
    }
}
