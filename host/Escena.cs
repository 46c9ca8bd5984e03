// La escena que esperan los scripts: los objetos con nombre, etiquetas, componentes y las referencias que
// en Unity se asignan en el Inspector. Todo activo; lo que el código oculta por escala, oculto por escala.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Escena
    {
        public static void Construir()
        {
            Motor.Reiniciar();
            Motor.cargando = true;
            Comunes();
            Botones();
            Solar();
            Trazados();
            Catalogo();
            Hibrida();
            Cubiertas();
            Realidad();
            Motor.DespertarEscena();
            // Al abrir la escena el panel de la híbrida toma los rangos de sus sliders y cablea sus botones.
            PergolaHibridaController ctrl = accionador.GetComponent<PergolaHibridaController>();
            ctrl.AplicarDimensiones(GameObject.Find("largo_sld").GetComponent<Slider>(), GameObject.Find("proyec_sld").GetComponent<Slider>(),
                                    GameObject.Find("altura_sld").GetComponent<Slider>());
            ctrl.WirarBotones();
        }

        // Cada parte de la aplicación monta sus objetos en su propio archivo (Escena.<Parte>.cs).
        static partial void Solar();
        static partial void Trazados();
        static partial void Catalogo();
        static partial void Hibrida();
        static partial void Cubiertas();
        static partial void Realidad();

        public static GameObject Objeto(string nombre, Transform padre = null, string tag = null, params Type[] componentes)
        {
            GameObject g = new GameObject(nombre, componentes);
            if (padre != null) g.transform.SetParent(padre, false);
            if (tag != null) g.tag = tag;
            return g;
        }

        // Un botón de la interfaz: Image y Button, con su texto ("Text") y, si se pide, un icono ("icono").
        public static Button Boton(string nombre, string texto, Transform padre, string tag = null, UnityAction alPulsar = null, bool icono = false)
        {
            GameObject g = Objeto(nombre, padre, tag, typeof(RectTransform), typeof(Image), typeof(Button));
            Objeto("Text", g.transform, null, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = texto;
            if (icono) Objeto("icono", g.transform, null, typeof(SpriteRenderer));
            Button b = g.GetComponent<Button>();
            if (alPulsar != null) b.onClick.persistentes.Add(alPulsar);
            return b;
        }

        // Un panel de la interfaz, oculto por escala como lo ocultan los scripts.
        public static Transform Panel(string nombre, Transform padre)
        {
            Transform t = Objeto(nombre, padre, null, typeof(RectTransform), typeof(Image)).transform;
            t.localScale = Vector3.zero;
            return t;
        }

        public static Transform canvas;
        public static GameObject accionador;

        static void Comunes()
        {
            GameObject camara = Objeto("Main Camera", null, "MainCamera", typeof(Camera));
            camara.transform.position = new Vector3(0f, 1f, -10f);
            Objeto("EventSystem", null, null, typeof(EventSystem));
            Objeto("Idioma", null, null, typeof(SetLanguage));
            Objeto("Fondo", null, "Fondo", typeof(MeshRenderer), typeof(FillScreenPlane));
            canvas = Objeto("Canvas", null, null, typeof(RectTransform)).transform;
            CameraController cam = Objeto("CamaraDispositivo", null, null, typeof(CameraController)).GetComponent<CameraController>();
            Boton("btn_camara", "CAMARA", canvas, null, cam.startCamara);
            accionador = Objeto("Accionador", null, null, typeof(UserRotateTouch), typeof(ButonColor));
            foreach (string texto in new[] { "Guardar", "Borrar", "Volver", "Alto", "Cargando..." })
                Objeto("lbl_" + texto.ToLower().TrimEnd('.'), canvas, null, typeof(RectTransform), typeof(Text), typeof(TranslateText)).GetComponent<Text>().text = texto;
        }

        // Los grupos de botones que ButonColor pinta, cada uno cableado como en el Inspector.
        static void Botones()
        {
            ButonColor bc = accionador.GetComponent<ButonColor>();
            foreach (string t in new[] { "MOVER 3D", "ROTAR", "ESCALAR" }) Boton("btn_" + t.ToLower().Replace(' ', '_'), t, canvas, "Controles", () => bc.CambiarColor(t), true);
            foreach (string t in new[] { "MEDIR", "VISTA" }) Boton("btn_" + t.ToLower(), t, canvas, "Controles2", () => bc.CambiarColor(t), true);
            foreach (string t in new[] { "Sencilla", "Doble" }) Boton("btn_sub_" + t.ToLower(), t, canvas, "tipo_subproducto", () => bc.ColorSubproducto(t));
            foreach (string n in new[] { "bt_Rojo_G1", "bt_Blanco_G1", "bt_Rojo_G2" }) Boton(n, n.Split('_')[1], canvas, "bt_colorgrupo", bc.ColorSubGrupo);
            foreach (string t in new[] { "Cota", "Texto" }) Boton("btn_" + t.ToLower(), t, canvas, "controles3", () => bc.ColorControles(t), true);
            foreach (string t in new[] { "Liso", "Prismatico" }) Boton("btn_flex_" + t.ToLower(), t, canvas, "tipo_flexiglass", () => bc.ColorFlexiglass(t));
            // Un botón de color por material de src/Resources; el "_sin" lo pinta en la capa sin.
            UserRotateTouch urt = accionador.GetComponent<UserRotateTouch>();
            foreach (string t in new[] { "negro", "grafito", "blanco", "negro_sin", "grafito_sin", "blanco_sin" })
                Boton("btn_clr_" + t, t, canvas, "btn_clr", () => { bc.ColorBoton(t); urt.aplicarColor(t); });
            foreach (string t in new[] { "+", "-" }) Boton("btn_zoom" + (t == "+" ? "_mas" : "_menos"), t, canvas, "ControlesZoom", () => bc.ColorZoom(t), true);
            foreach (string t in new[] { "1", "2", "3" }) Boton("btn_capa" + t, t, canvas, "capa", () => bc.ColorCapa(t));
            Boton("capaGrilla", "capaGrilla", canvas);
            Boton("btn_seleccion", "SELECCION", canvas).gameObject.AddComponent<ButonSelectionController>();
        }
    }
}
