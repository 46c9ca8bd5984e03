// La pérgola híbrida: su constructor y su controlador en "Accionador", los botones de tipo que la construyen, el
// panel hibrida_multiopcion con los botones que cablea WirarBotones, los sliders y campos de medidas y los botones
// de color de estructura, cada uno cableado como en el Inspector.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Escena
    {
        static partial void Hibrida()
        {
            PergolaHibridaBuilder builder = accionador.AddComponent<PergolaHibridaBuilder>();
            PergolaHibridaController ctrl = accionador.AddComponent<PergolaHibridaController>();
            UserRotateTouch urt = accionador.GetComponent<UserRotateTouch>();
            ButonColor bc = accionador.GetComponent<ButonColor>();

            // Los tipos del producto (ocultos hasta AplicarDimensiones): cada uno hace activo el producto y construye.
            foreach (string tipo in new[] { "gazebo", "entremuros", "postes", "tensor sencillo" })
            {
                string texto = tipo.ToUpper();
                Boton("bt_" + tipo, texto, canvas, "tipo_subproducto", () =>
                {
                    bc.ColorSubproducto(texto);
                    urt.SetProductoActivo(PergolaHibridaController.PRODUCT_ID);
                    ctrl.CargarPergolaHibrida("_" + tipo);
                }).transform.localScale = Vector3.zero;
            }

            // Las medidas: sliders (en metros) y campos donde se teclean.
            foreach (string n in new[] { "largo_sld", "proyec_sld", "altura_sld" }) Objeto(n, canvas, null, typeof(RectTransform), typeof(Slider));
            foreach (string n in new[] { "largo", "proyeccion" }) Objeto(n, canvas, null, typeof(RectTransform), typeof(Image), typeof(InputField));

            // El panel de la híbrida. btn_cerramientos es además la plantilla de los botones que se crean en marcha.
            Transform panel = Objeto("hibrida_multiopcion", canvas, null, typeof(RectTransform), typeof(Image)).transform;
            foreach (string n in new[] { "btn_tipo_gazebo", "btn_tipo_postes", "btn_tipo_entremuros", "btn_tipo_tensor",
                                         "btn_pos_bajo", "btn_pos_atravez", "btn_pos_lateral", "btn_pos_lateral_inv",
                                         "btn_portico_si", "btn_portico_no", "btn_borrar_poste", "btn_copiar_poste",
                                         "btn_switch_viga", "btn_viga_ant", "btn_viga_sig",
                                         "btn_pergoframe_doble", "btn_pergoframe_ant", "btn_pergoframe_sig", "btn_cubierta", "btn_cerramientos" })
                Boton(n, "", panel);
            // Seleccionar y crear poste llevan su icono; el del catálogo se clona de crear poste.
            foreach (string n in new[] { "btn_sel_poste", "btn_crear_poste" })
            {
                Texture2D tex = new Texture2D(32, 32);
                Objeto("icon_btn", Boton(n, "", panel).transform, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite =
                    Sprite.Create(tex, new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f));
            }

            // El catálogo de postes se cierra sin elegir con este botón de su panel.
            GameObject fotos = accionador.GetComponent<loader3DLive>().menu_online_load;
            Boton("btn_cerrar_catalogo", "CERRAR", fotos.transform, null, () => fotos.SetActive(false));

            // Los colores de estructura: cada botón fija el modo y se marca (los demás vuelven a blanco).
            Transform colores = Objeto("col_estructura", canvas, null, typeof(RectTransform)).transform;
            string[] modos = { "todo", "estructura", "cubierta", "cerramiento", "inox", "postes" };
            foreach (string modo in modos)
            {
                string nombre = "col_estructura_" + modo;
                Boton(nombre, modo.ToUpper(), colores, null, () =>
                {
                    urt.setColEstructura(modo);
                    bc.ColorBotonROJO(nombre);
                    foreach (string otro in modos.Where(o => o != modo)) bc.ColorBotonBLANCO("col_estructura_" + otro);
                });
            }
        }
    }
}
