using System.Collections;
using System.Collections.Generic;
using Siccity.GLTFUtility;
using UnityEngine;

/// <summary>
/// Controlador principal en "Accionador": la capa activa, el modelo sobre el que actúan los controles y el
/// modo de control.
/// </summary>
public class UserRotateTouch : MonoBehaviour
{
    public string capaActiva = "capa1"; //nombre del objeto de la capa activa
    public GameObject modeloObjeto; //modelo sobre el que actúan los controles
    public int controlRotacion = CONTROLS.NULACCION_3D;
    public float overrideHeight; //altura de trabajo en metros
    public GameObject postePlus; //poste híbrido seleccionado (null: ninguno)
    public int hibridaPanelAbierto = 1; //1 si se ve el panel hibrida_multiopcion, 0 si no
    public string nombreEscena = ""; //escena de cubierta que consulta checkAguas
    public string productoCerramiento = ""; //producto cuyas opciones de cerramiento se muestran
    public readonly HashSet<string> capasGalaxy = new HashSet<string>(); //capas con una cubierta Galaxy
    readonly HashSet<string> capasReservadas = new HashSet<string>(); //capas de cubiertas que aún se cargan

    string productoActivo = "";
    public string ProductoActivo { get { return productoActivo; } }
    string colEstructuraActivo = "todo";
    public string ColEstructuraActivo { get { return colEstructuraActivo; } }

    // Las cubiertas se descargan de aquí: <producto con "_" por los espacios>.glb
    public string urlCubiertas = "https://assets.example/cubiertas/";

    float mousexStart, mouseyStart; //dónde se pulsó

    /// <summary>
    /// Un arrastre del puntero mueve según el modo: la copia de un pórtico (MOVER_2D) o el modelo (MOVER_3D) en el
    /// plano del suelo; el poste seleccionado (48) por su recorrido (horizontal) o estirándolo (vertical). Como en
    /// CreatePath, se mide desde donde se pulsó y no cuenta lo que cae sobre la interfaz.
    /// </summary>
    void Update()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
        if (Input.GetMouseButtonDown(0))
        {
            mousexStart = Input.mousePosition.x;
            mouseyStart = Input.mousePosition.y;
        }
        if (!Input.GetMouseButton(0)) return;
        float sensibility = 0.0005f;
        float mousexEnd = (Input.mousePosition.x - mousexStart) * sensibility;
        float mouseyEnd = (Input.mousePosition.y - mouseyStart) * sensibility;
        if ((controlRotacion == CONTROLS.MOVER_2D || controlRotacion == CONTROLS.MOVER_3D) && modeloObjeto != null)
        {
            modeloObjeto.transform.Translate(new Vector3(mousexEnd, 0, mouseyEnd), Space.World);
        }
        else if (controlRotacion == 48)
        {
            PergolaHibridaBuilder builder = GetComponent<PergolaHibridaBuilder>();
            if (Mathf.Abs(mousexEnd) > Mathf.Abs(mouseyEnd)) builder.MoverEnTrack(mousexEnd);
            else if (mouseyEnd != 0f) builder.EscalarPosteY(mouseyEnd);
        }
    }

    public void cambiarEstado(int estado)
    {
        controlRotacion = estado;
    }

    /// <summary>
    /// El modelo recién creado es el producto de la capa activa: su raíz pasa a ser la capa activa.
    /// </summary>
    public void setProducto()
    {
        cambiarCapa(modeloObjeto.transform.root.name);
    }

    /// <summary>
    /// Número de la primera capa "capaN" que no tiene objeto en la escena.
    /// </summary>
    public string siguienteCapaLibre()
    {
        int n = 1;
        while (GameObject.Find("capa" + n) != null || capasReservadas.Contains("capa" + n))
        {
            n++;
        }
        return n.ToString();
    }

    /// <summary>
    /// Hace activa la capa; CreatePath y UndoUIController la leen de PlayerPrefs "capa". Su trazado pasa a
    /// editarse: el gestor muestra sus nodos y toma su modo (suelo o máscara).
    /// </summary>
    public void cambiarCapa(string nombreCapa)
    {
        capaActiva = nombreCapa;
        PlayerPrefs.SetString("capa", nombreCapa);
        Singleton<CreatePathManager>.Instance.IsPathSelected = true;
    }

    /// <summary>
    /// Vuelve a gris el círculo de selección de todas las medidas.
    /// </summary>
    public void limpiarCirculo()
    {
        foreach (Click medida in FindObjectsOfType<Click>())
        {
            Transform circulo = medida.transform.parent.parent.Find("circulo");
            if (circulo != null)
            {
                circulo.GetComponent<SpriteRenderer>().color = Color.gray;
            }
        }
    }

    // La medida tocada pasa a ser el modelo de los controles.
    public void seleccionarMedidas(string raiz)
    {
        modeloObjeto = GameObject.Find(raiz);
    }

    // La etiqueta de la medida se mueve en el plano.
    public void moverMedidas(string raiz)
    {
        modeloObjeto = GameObject.Find(raiz);
        controlRotacion = CONTROLS.MOVER_2D;
    }

    // El texto tocado queda seleccionado para escribir en él.
    public void escribirTexto(string nombre)
    {
        modeloObjeto = GameObject.Find(nombre);
        Debug.Log("Escribir texto: " + nombre);
    }

    public void SetProductoActivo(string producto)
    {
        productoActivo = producto ?? "";
        GetComponent<PergolaHibridaController>().RefrescarBotonColorMarco(productoActivo.StartsWith(PergolaHibridaController.PRODUCT_ID));
    }

    // Lo que pintan los colores de estructura: "todo", "marco", "rejilla", "marcopanel"...
    public void setColEstructura(string modo)
    {
        colEstructuraActivo = modo;
    }

    /// <summary>
    /// Botones de color (btn_clr): pinta con ese material lo que dice colEstructuraActivo; "negro_sin" es "negro"
    /// en la capa sin.
    /// </summary>
    public void aplicarColor(string color)
    {
        int capaSin = color.EndsWith("_sin") ? 1 : 0;
        if (capaSin == 1) color = color.Substring(0, color.Length - "_sin".Length);
        PergolaHibridaBuilder builder = GetComponent<PergolaHibridaBuilder>();
        switch (colEstructuraActivo)
        {
            case "marco": builder.AplicarColorMarco(color, capaSin); break;
            case "rejilla": builder.AplicarColorRejilla(color, capaSin); break;
            case "marcopanel": builder.AplicarColorMarcoPanel(color, capaSin); break;
            case "postes":
                if (postePlus != null) builder.AplicarColorPosteSeleccionado(color, capaSin);
                else builder.AplicarColorPostesYPorticos(color, capaSin);
                break;
            case "todo":
            case "estructura":
                builder.AplicarColorMarco(color, capaSin);
                builder.AplicarColorPostesYPorticos(color, capaSin);
                break;
        }
    }

    public void SetHibridaPanelAbierto(int abierto)
    {
        hibridaPanelAbierto = abierto;
    }

    /// <summary>
    /// Muestra el menú con ese nombre, aunque esté desactivado: activo y a escala uno.
    /// </summary>
    public void activarMenu(string nombreMenu)
    {
        GameObject menu = GameObject.Find(nombreMenu);
        if (menu == null)
            foreach (GameObject g in Resources.FindObjectsOfTypeAll<GameObject>())
                if (g.name == nombreMenu) { menu = g; break; }
        if (menu == null)
        {
            Debug.LogWarning("UserRotateTouch: no hay menú " + nombreMenu);
            return;
        }
        menu.SetActive(true);
        menu.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Muestra en menu_online_materials los materiales del modelo del catálogo de la capa activa.
    /// </summary>
    public void activarMenuMateriales()
    {
        GameObject capa = GameObject.Find(capaActiva);
        Model3DLiveController modelo = capa != null ? capa.GetComponent<Model3DLiveController>() : null;
        if (modelo == null)
        {
            Debug.LogWarning("UserRotateTouch: la capa activa no tiene un modelo del catálogo");
            return;
        }
        GetComponent<loader3DLive>().loadMaterialModels(modelo);
        activarMenu("menu_online_materials");
    }

    /// <summary>
    /// Pasa a una capa libre nueva (la que el llamador espera justo después) y carga en ella la escena de cubierta
    /// del producto, fuera del marco y a la medida pedida (largo en X, altura en Y, proyección en Z, en metros).
    /// Cargar la escena hace activo su producto. cargando_pnl se oculta al terminar.
    /// </summary>
    public void CargarCubiertaHibrida(string producto, float largo, float proyeccion, float altura)
    {
        string capa = "capa" + siguienteCapaLibre();
        capasReservadas.Add(capa);
        cambiarCapa(capa);
        SetProductoActivo(producto);
        StartCoroutine(CargarCubierta(producto, new Vector3(largo, altura, proyeccion)));
    }

    IEnumerator CargarCubierta(string producto, Vector3 medida)
    {
        string archivo = producto.Replace(' ', '_');
        loader3DLive loader = GetComponent<loader3DLive>();
        string nombreCapa = capaActiva; // la de esta cubierta, aunque se elija otra mientras se descarga
        yield return StartCoroutine(loader.loadModelFromUrl(urlCubiertas + archivo + ".glb", archivo));
        GameObject capa = GameObject.Find(nombreCapa);
        if (capa == null || capa.transform.childCount == 0) yield break;
        Transform escena = capa.transform.GetChild(0);
        // El cargador importa sin animaciones: los clips legacy se leen del mismo archivo y van a la escena.
        ImportSettings ajustes = new ImportSettings();
        ajustes.animationSettings.useLegacyClips = true;
        AnimationClip[] clips;
        DestroyImmediate(Importer.LoadFromFile(Application.persistentDataPath + "/" + archivo + "_" + archivo + ".glb", ajustes, out clips));
        if (clips.Length > 0)
        {
            Animation anim = escena.gameObject.AddComponent<Animation>();
            foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
        }
        // Las piezas llevan su etiqueta entre paréntesis en el nombre, como las del marco.
        GetComponent<PergolaHibridaBuilder>().ProcesarParte(escena.gameObject, escena.localScale);
        // La caja de la escena en su propio espacio, para llevarla a la medida pedida.
        Vector3 min, max;
        if (PergolaHibridaBuilder.BoundsLocalesEn(escena.gameObject, escena, out min, out max))
        {
            Vector3 tam = max - min;
            if (tam.x > 0f && tam.y > 0f && tam.z > 0f)
                escena.localScale = Vector3.Scale(escena.localScale, new Vector3(medida.x / tam.x, medida.y / tam.y, medida.z / tam.z));
        }
    }

    // La cubierta ya anidada deja libre el nombre de su capa.
    public void LiberarCapaCubierta(string capa)
    {
        capasReservadas.Remove(capa);
    }

    // Si la capa es la de una cubierta que aún se carga.
    public bool CapaReservada(string capa) { return capasReservadas.Contains(capa); }

    public void RegistrarGalaxy(string capa)
    {
        capasGalaxy.Add(capa);
    }

    public void OlvidarGalaxy(string capa)
    {
        capasGalaxy.Remove(capa);
    }

    /// <summary>
    /// En el panel cerramiento_dynamic se ven solo las opciones de la familia del producto (el hijo cuyo nombre lleva).
    /// </summary>
    public void opcionesCerramiento(string producto)
    {
        productoCerramiento = producto;
        GameObject panel = GameObject.Find("cerramiento_dynamic");
        if (panel == null) return;
        foreach (Transform opciones in panel.transform)
            opciones.localScale = producto.Contains(opciones.name) ? Vector3.one : Vector3.zero;
    }

    public void SetNombreEscena(string nombre)
    {
        nombreEscena = nombre;
    }

    // La etiqueta del paño de cada botón de PergolaHibridaController.BOTONES_AGUAS.
    static readonly string[] VARIANTES_AGUAS = { "lona agua", "lona agua 2", "recto", "recto2aguas" };

    /// <summary>
    /// Muestra los botones de las variantes de lona que tiene la escena de nombreEscena y oculta los demás.
    /// </summary>
    public void checkAguas()
    {
        HashSet<string> variantes = new HashSet<string>();
        GameObject escena = GameObject.Find(nombreEscena);
        if (escena != null)
            foreach (Transform t in escena.GetComponentsInChildren<Transform>(true))
                variantes.Add(PergolaHibridaController.NormVariante(t.tag));
        for (int i = 0; i < VARIANTES_AGUAS.Length; i++)
        {
            GameObject boton = GameObject.Find(PergolaHibridaController.BOTONES_AGUAS[i]);
            if (boton != null) boton.transform.localScale = variantes.Contains(VARIANTES_AGUAS[i]) ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// Botones de aguas: en la escena de nombreEscena se ven las piezas de esa variante de lona y se ocultan las de
    /// las demás.
    /// </summary>
    public void elegirAguas(string variante)
    {
        GameObject escena = GameObject.Find(nombreEscena);
        if (escena == null) return;
        foreach (Transform t in escena.GetComponentsInChildren<Transform>(true))
        {
            string v = PergolaHibridaController.NormVariante(t.tag);
            if (System.Array.IndexOf(VARIANTES_AGUAS, v) >= 0) t.localScale = v == variante ? Vector3.one : Vector3.zero;
        }
    }

    // La animación del techo: la del modelo de la capa activa (null si no tiene).
    Animation animacionTecho()
    {
        GameObject capa = GameObject.Find(capaActiva);
        return capa != null ? capa.GetComponentInChildren<Animation>(true) : null;
    }

    /// <summary>
    /// Los botones de abrir y cerrar el techo solo se ven si el modelo de la capa activa tiene animación.
    /// </summary>
    public void validarAnimacionInterna()
    {
        GetComponent<PergolaHibridaController>().MostrarBotonesTecho(animacionTecho() != null);
    }

    // btnAbre y btnCierra: el clip del techo hacia delante (abre) o hacia atrás desde el final (cierra).
    public void abrirTecho() { reproducirTecho(1f); }
    public void cerrarTecho() { reproducirTecho(-1f); }

    void reproducirTecho(float sentido)
    {
        Animation anim = animacionTecho();
        if (anim == null)
        {
            Debug.LogWarning("UserRotateTouch: la capa " + capaActiva + " no tiene techo que abrir o cerrar");
            return;
        }
        foreach (AnimationState estado in anim)
        {
            estado.speed = sentido;
            if (!anim.IsPlaying(estado.name)) estado.time = sentido > 0f ? 0f : estado.length;
            anim.Play(estado.name);
            return;
        }
    }
}
