using System;
using System.Collections.Generic;

/// <summary>
/// El menú del catálogo en línea ("navegacion" en la respuesta de la API).
/// </summary>
[Serializable]
public class ListaNavegacion
{
    public List<ItemNavegacion> navegacion = new List<ItemNavegacion>();
}
