// Las órdenes de las áreas dibujadas: el puntero con que se arrastran los nodos (mouse down|move|up X Y).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static partial class Consola
    {
        static partial void OrdenesTrazados(List<string> a, ref bool hecho)
        {
            if (hecho || a[0] != "mouse") return;
            Input.Raton(a[1], float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
            hecho = true;
        }
    }
}
