// Órdenes de la parte solar: tocar un objeto (su OnMouseDown) y escribir en un InputField.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Consola
    {
        static partial void OrdenesSolar(List<string> a, ref bool hecho)
        {
            switch (a[0])
            {
                case "tap":
                    // Como un toque sobre su collider: OnMouseDown a cada script de ese objeto (no a sus padres).
                    GameObject g = Objeto(a[1]);
                    if (!g.activeInHierarchy || g.GetComponent<Collider>() == null) throw new ArgumentException(g.name + " no tiene un collider activo que tocar");
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Motor.Llamar(mb, "OnMouseDown");
                    hecho = true;
                    break;
                case "type":
                    InputField campo = (InputField)Componente(Objeto(a[1]), "InputField");
                    if (campo.interactable) campo.Escribir(a.Count > 2 ? a[2] : "");
                    hecho = true;
                    break;
            }
        }
    }
}
