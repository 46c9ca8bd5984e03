// Órdenes de la pérgola híbrida: mover un slider y elegir en un desplegable.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace Host
{
    public static partial class Consola
    {
        static partial void OrdenesHibrida(List<string> a, ref bool hecho)
        {
            if (a[0] == "select")
            {
                // Como elegir la opción en la lista: el índice queda en las opciones y avisa a onValueChanged si cambia.
                Dropdown d = (Dropdown)Componente(Objeto(a[1]), "Dropdown");
                if (d.interactable) d.value = int.Parse(a[2]);
                hecho = true;
                return;
            }
            if (a[0] != "slide") return;
            // Como arrastrar el slider: el valor queda en su rango.
            Slider s = (Slider)Componente(Objeto(a[1]), "Slider");
            if (s.interactable) s.value = float.Parse(a[2], CultureInfo.InvariantCulture);
            hecho = true;
        }
    }
}
