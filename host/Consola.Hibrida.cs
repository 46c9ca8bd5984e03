// Órdenes de la pérgola híbrida: mover un slider.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace Host
{
    public static partial class Consola
    {
        static partial void OrdenesHibrida(List<string> a, ref bool hecho)
        {
            if (a[0] != "slide") return;
            // Como arrastrar el slider: el valor queda en su rango y avisa a onValueChanged.
            Slider s = (Slider)Componente(Objeto(a[1]), "Slider");
            if (s.interactable) s.value = float.Parse(a[2], CultureInfo.InvariantCulture);
            hecho = true;
        }
    }
}
