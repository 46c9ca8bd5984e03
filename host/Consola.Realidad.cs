// Órdenes de la colocación AR, las capturas y la perspectiva forzada: tecla, IMGUI y puntero.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public static partial class Consola
    {
        /// <summary>
        /// Handles only the key, gui and mouse orders; any other order returns at default without
        /// setting hecho, so Ejecutar can still report it as unknown.
        /// </summary>
        static partial void OrdenesRealidad(List<string> a, ref bool hecho)
        {
            switch (a[0])
            {
                case "key":
                    Input.Tecla(a[1]);
                    break;
                case "gui":
                    // The third argument is optional and passed as null when absent.
                    GUI.Pulsar(a[1], a.Count > 2 ? a[2] : null);
                    break;
                case "mouse":
                    // The action must be down, move or up, and X and Y are parsed with the
                    // invariant culture, so "12.5" reads the same on every locale.
                    if (a[1] != "down" && a[1] != "move" && a[1] != "up") throw new ArgumentException("mouse down|move|up X Y");
                    Input.Raton(a[1], float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
                    break;
                default:
                    return;
            }
            hecho = true;
        }
    }
}
