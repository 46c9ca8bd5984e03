using System;

/// <summary>
/// Una entrada del menú del catálogo: cuelga del menú id_padre (0 es la raíz) y al pulsarla hace su acción
/// ("menu_texto": abre el submenú ref1; "menu_confoto": abre la categoría ref2).
/// </summary>
[Serializable]
public class ItemNavegacion
{
    public int id;
    public int id_padre;
    public string accion;
    public string nombre;
    public string ref1;
    public string ref2;
    public string ref3;
}
