using System;
using System.Collections.Generic;

/// <summary>
/// Los modelos de una categoría del catálogo en línea ("items" en la respuesta de la API).
/// </summary>
[Serializable]
public class ListaElementos
{
    public List<Elemento3d> items = new List<Elemento3d>();
}
