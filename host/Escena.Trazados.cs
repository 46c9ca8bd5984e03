// Las áreas dibujadas (suelos y máscaras): el panel de deshacer con sus botones cableados como en el Inspector y
// dos botones que abren una capa nueva con su trazado, el objeto que UndoUIController busca como primer hijo.
using AutoTiling;
using UnityEngine;

namespace Host
{
    public static partial class Escena
    {
        static partial void Trazados()
        {
            UndoUIController ui = Objeto("UndoUI", null, null, typeof(UndoUIController)).GetComponent<UndoUIController>();
            Boton("btn_deshacer", "DESHACER", canvas, null, ui.Undo);
            Boton("btn_rehacer", "REHACER", canvas, null, ui.Redo);
            Boton("btn_mover_xz", "PISO XZ", canvas, null, ui.MoveXZ);
            Boton("btn_mover_xy", "MASCARA XY", canvas, null, ui.MoveXY);
            Boton("btn_rotar_textura", "ROTAR TEXTURA", canvas, null, ui.Rot);
            Boton("btn_escalar_textura", "ESCALAR TEXTURA", canvas, null, ui.Escala);
            Boton("btn_nodo_anterior", "<", canvas, null, ui.PrevNode);
            Boton("btn_nodo_siguiente", ">", canvas, null, ui.NextNode);
            Boton("btn_borrar_nodo", "BORRAR NODO", canvas, null, ui.Delete);
            Boton("btn_agregar_nodo", "+", canvas, null, ui.AddNode);
            Boton("btn_piso", "PISO", canvas, null, () => NuevoTrazado("piso", "npin2"));
            Boton("btn_mascara", "MASCARA", canvas, null, () => NuevoTrazado("poly", "Sphere"));
        }

        // Una capa libre con el trazado como primer hijo (sus nodos, del prefab indicado), que pasa a ser la activa.
        // MeshRenderer va antes que el LineRenderer que pide CreatePath: es el Renderer que se oculta con menos de tres nodos.
        static void NuevoTrazado(string nombre, string nodo)
        {
            UserRotateTouch urt = accionador.GetComponent<UserRotateTouch>();
            string capa = "capa" + urt.siguienteCapaLibre();
            GameObject trazado = Objeto(nombre, Objeto(capa).transform, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(DynamicTextureTiling), typeof(CreatePath));
            CreatePath cp = trazado.GetComponent<CreatePath>();
            cp.PathHandle = Resources.Load<GameObject>(nodo);
            cp.Selected = Resources.Load<Material>("Selected");
            cp.Normal = Resources.Load<Material>("Normal");
            urt.cambiarCapa(capa);
        }
    }
}
