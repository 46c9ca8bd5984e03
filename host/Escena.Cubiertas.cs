// Las cubiertas de la pérgola híbrida: la lista pnl_cubierta_modelos con sus botones (los cablea WirarBotones;
// btn_cubierta_syvitro es además la plantilla de SIN CUBIERTA), la plantilla luzdia_multiopcion con su Dropdown que
// se clona para la apertura Galaxy, el panel de aguas del design, los botones del techo, la referencia y el panel
// de cerramientos con un grupo de opciones por familia de cubierta. Lo que el código oculta por escala, oculto.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Escena
    {
        static partial void Cubiertas()
        {
            Transform lista = Panel("pnl_cubierta_modelos", canvas);
            foreach (string n in new[] { "syvitro", "galaxy", "pergostar", "design_arq", "panel_3", "panel_4", "panel_6", "vidrio",
                                         "animada", "animada_centro_6", "animada_centro_4", "animada_lateral", "animada_lateral_4",
                                         "animada_lateral_3", "animada_lateral_2", "animada_doble_centro_8", "animada_doble_lateral_4",
                                         "animada_doble_lateral_6", "cerrar" })
                Boton("btn_cubierta_" + n, "", lista);

            // La plantilla de los paneles de opciones: su cabecera y el desplegable, con el texto que lo muestra.
            Transform multiopcion = Objeto("multiopcion", canvas, null, typeof(RectTransform)).transform;
            Transform luzdia = Panel("luzdia_multiopcion", multiopcion);
            Objeto("luzdia_txt", luzdia, null, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = "LUZ DÍA";
            Dropdown dd = Objeto("tipo_luzdia", luzdia, null, typeof(RectTransform), typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
            dd.captionText = Objeto("Label", dd.transform, null, typeof(RectTransform), typeof(Text)).GetComponent<Text>();

            // Las variantes de lona del design y sus copias del panel híbrido (cada una toma la escala de la suya).
            Transform aguas = Objeto("aguas_grp_hib", Panel("modo_cubierta_hib", canvas), null, typeof(RectTransform)).transform;
            // Cada botón de aguas muestra en la escena su variante de lona.
            UserRotateTouch urt = accionador.GetComponent<UserRotateTouch>();
            string[] variantes = { "lona agua", "lona agua 2", "recto", "recto2aguas" };
            string[] botones = { "1aguas_btn", "2aguas_btn", "recto_btn", "recto2_btn" };
            for (int i = 0; i < botones.Length; i++)
            {
                string variante = variantes[i];
                Boton(botones[i], "", canvas, null, () => urt.elegirAguas(variante)).transform.localScale = Vector3.zero;
                Boton(botones[i] + "_hib", "", aguas, null, () => urt.elegirAguas(variante)).transform.localScale = Vector3.zero;
            }

            Boton("btnAbre", "", canvas, null, urt.abrirTecho).transform.localScale = Vector3.zero;
            Boton("btnCierra", "", canvas, null, urt.cerrarTecho).transform.localScale = Vector3.zero;
            Objeto("referencia");

            Transform cerramientos = Panel("cerramiento_dynamic", canvas);
            foreach (string familia in new[] { "syvitroIASO", "galaxy", "pergotek", "syvitrolite", "pergoslide", "design" })
                Objeto(familia, cerramientos, null, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = "CERRAMIENTOS " + familia.ToUpper();
        }
    }
}
