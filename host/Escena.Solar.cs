// La parte solar: el punto de partida y el marcador de referencia, el panel de la estructura con su
// structureController y los botones cableados como en el Inspector, y las medidas y el texto que se tocan.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Escena
    {
        static partial void Solar()
        {
            // punto_partida cuelga de cuatro antepasados: el cuarto ("escenario") da la escala del modelo.
            Transform t = Objeto("escenario").transform;
            foreach (string n in new[] { "suelo", "anclaje", "soporte" }) t = Objeto(n, t).transform;
            Objeto("punto_partida", t).transform.localPosition = new Vector3(0f, -1f, 4f);

            // El marcador: su plano (hijo 0) y sus ejes (hijo 1), ocultos por escala hasta que se coloca.
            GameObject sistema = Objeto("sistema_referencia");
            foreach (string n in new[] { "plano", "ejes" }) Objeto(n, sistema.transform, null, typeof(MeshRenderer)).transform.localScale = Vector3.zero;

            // El panel de la estructura (se oculta al crear), con el alto y la proyección en milímetros.
            GameObject panel = Objeto("panel_estructura", canvas, null, typeof(RectTransform), typeof(structureController), typeof(ButonColor));
            structureController sc = panel.GetComponent<structureController>();
            InputField Campo(string nombre) => Objeto(nombre, panel.transform, null, typeof(RectTransform), typeof(Image), typeof(InputField)).GetComponent<InputField>();
            sc.alto = Campo("solar_alto");
            sc.proyeccion = Campo("solar_proyeccion");
            sc.accionador = accionador;
            sc.sistemaReferencia = sistema;
            Boton("btn_solar_crear", "CREAR", panel.transform, null, sc.crearEstructura);
            foreach (string tipo in new[] { "completo", "k", "tensor" }) Boton("btn_solar_tipo_" + tipo, tipo.ToUpper(), panel.transform, null, () => sc.setTipo(tipo));
            foreach (string g in new[] { "100x100", "127x127", "150x150" }) Boton("btn_solar_" + g, g, panel.transform, null, () => sc.setGrosor(g));

            // Los mandos de la estructura ya creada.
            Boton("btn_solar_duplicar", "DUPLICAR", canvas, null, () => sc.duplicatePortico(false));
            Boton("btn_solar_arriostrar", "DUPLICAR ARRIOSTRADO", canvas, null, () => sc.duplicatePortico(true));
            sc.botonEliminarPoste = Boton("btn_solar_borrar_poste", "BORRAR POSTE", canvas, null, sc.deleteUpright).gameObject;
            sc.botonCrearPoste = Boton("btn_solar_crear_poste", "CREAR POSTE", canvas, null, sc.showUpright).gameObject;
            Boton("btn_solar_tensor", "TENSOR", canvas, null, sc.switchUpright);
            Boton("btn_solar_referencia", "REFERENCIA", canvas, null, sc.positionReferencia);

            // Dos medidas: su círculo de selección (gris), el collider dos niveles por debajo con Click, y la
            // etiqueta con ClickLetra. Un texto: el collider con ClickTexto, nieto del objeto que se escribe.
            for (int i = 1; i <= 2; i++)
            {
                Transform medida = Objeto("medida" + i).transform;
                medida.position = new Vector3(i, 0f, 2f);
                Objeto("circulo", medida, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = Color.gray;
                Objeto("toque_medida" + i, Objeto("cota", medida).transform, null, typeof(BoxCollider), typeof(Click));
                Objeto("etiqueta_medida" + i, medida, null, typeof(BoxCollider), typeof(ClickLetra));
            }
            Objeto("toque_texto1", Objeto("letras", Objeto("texto1").transform).transform, null, typeof(BoxCollider), typeof(ClickTexto));
        }
    }
}
