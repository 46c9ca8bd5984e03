/*
 * Drives the hybrid pergola configurator. It reads sizes from input fields and sliders, forwards
 * frame and post commands to the PergolaHibridaBuilder on the same GameObject, and loads roof
 * scenes through UserRotateTouch. Each roof scene is nested under the builder's Root and fitted to
 * the frame by measuring beam bounds, either whole or one scene per frame section. It also clones
 * and wires UI buttons at runtime. Every roof choice first calls EliminarCubiertaAnterior, which
 * bumps the generation counter _cubEscenaGen so that stale scene loads stop. WirarBotones must run
 * before the buttons respond, because it creates the runtime buttons before wiring them by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PergolaHibridaController : MonoBehaviour
{
    /// <summary>
    /// Passed to UserRotateTouch.SetProductoActivo after a roof is nested or cleared. The
    /// colour-button refreshers also use it as a prefix test on the active product name.
    /// </summary>
    public const string PRODUCT_ID = "pergola hibrida";

    public const string MODEL_ID = "2060";

    /// <summary>
    /// Serializable so the ranges can be edited in the Inspector. The values are in meters, the
    /// same unit LeerMedida returns from the sliders.
    /// </summary>
    [System.Serializable]
    public struct DimensionConfig
    {
        public float largoMin, largoMax, proyecMin, proyecMax, alturaMin, alturaMax, alturaDefault;
    }
    public DimensionConfig dimensiones = new DimensionConfig
    {
        largoMin = 2f, largoMax = 9f,
        proyecMin = 2f, proyecMax = 12f,
        alturaMin = 2f, alturaMax = 4f,
        alturaDefault = 3f
    };

    /// <summary>
    /// Names of the sub-product objects that AplicarDimensiones shows after it has hidden every
    /// object tagged "tipo_subproducto".
    /// </summary>
    static readonly string[] TIPOS = { "bt_gazebo", "bt_entremuros", "bt_postes", "bt_tensor sencillo" };

    /// <summary>
    /// Copies the configured ranges onto the three sliders, and sets a default value only on the
    /// height slider. It then hides every tagged sub-product by zero scale and shows the listed
    /// ones again, so the listed names stay visible even if they carry the tag. Listed names that
    /// are not found are skipped.
    /// </summary>
    public void AplicarDimensiones(UnityEngine.UI.Slider largoSld,
                                   UnityEngine.UI.Slider proyecSld,
                                   UnityEngine.UI.Slider alturaSld)
    {
        largoSld.minValue = dimensiones.largoMin;
        largoSld.maxValue = dimensiones.largoMax;
        proyecSld.minValue = dimensiones.proyecMin;
        proyecSld.maxValue = dimensiones.proyecMax;
        alturaSld.minValue = dimensiones.alturaMin;
        alturaSld.maxValue = dimensiones.alturaMax;
        alturaSld.value = dimensiones.alturaDefault;

        
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("tipo_subproducto"))
            g.transform.localScale = Vector3.zero;
        foreach (string nom in TIPOS)
        {
            GameObject g = GameObject.Find(nom);
            if (g != null) g.transform.localScale = Vector3.one;
        }
    }

    
    /// <summary>
    /// Returns a size in meters, and the typed field wins over the slider. The slider object must
    /// exist, but the field is optional. With no field, or an empty or whitespace-only field, the
    /// slider value is returned. An unparseable value logs a warning and also falls back to the
    /// slider.
    /// </summary>
    static float LeerMedida(string nombreCampo, string nombreSlider)
    {
        Slider slider = GameObject.Find(nombreSlider).GetComponent<Slider>();
        GameObject campo = GameObject.Find(nombreCampo);
        InputField input = campo != null ? campo.GetComponent<InputField>() : null;
        string texto = input != null ? input.text : null;

        if (string.IsNullOrEmpty(texto) || texto.Trim().Length == 0)
            return slider.value; 

        // The comma is swapped for a point and the invariant culture is used, so "5,5" and "5.5"
        // both read as 5.5 whatever the device locale. NumberStyles.Float also accepts a sign and
        // an exponent.
        if (!double.TryParse(texto.Trim().Replace(',', '.'),
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out double valor))
        {
            Debug.LogWarning("PergolaHibrida: " + nombreCampo + " = \"" + texto + "\" no es un número — " +
                             string.Format("se usa el slider ({0:0.###} m)", slider.value));
            return slider.value;
        }

        // Values above 100 are taken as millimeters, so "4500" becomes 4.5 m. A value of exactly
        // 100 stays 100 and is then clamped.
        if (valor > 100) valor /= 1000.0; 
        // The value is clamped to the slider's range, and a message is logged only when clamping
        // moved it by more than 1 mm. For example, "15" on a 2–9 m slider builds at 9 m.
        float metros = Mathf.Clamp((float)valor, slider.minValue, slider.maxValue);
        if (Mathf.Abs(metros - (float)valor) > 0.001f)
            Debug.Log(string.Format("PergolaHibrida: {0} digitado {1:0.###} m fuera del ", nombreCampo, valor) +
                      string.Format("rango [{0:0.##}, {1:0.##}] — se construye a {2:0.###} m",
                      slider.minValue, slider.maxValue, metros));
        return metros;
    }

    /// <summary>
    /// Any type starting with "_tensor", such as "_tensor sencillo", collapses to "_tensor". Height
    /// is read only from its slider, never from a field. The type is set on the builder before
    /// Construir so the build uses it.
    /// </summary>
    public void CargarPergolaHibrida(string tipoToldo = "_gazebo")
    {
        if (tipoToldo.StartsWith("_tensor")) tipoToldo = "_tensor";

        
        
        
        float largo       = LeerMedida("largo", "largo_sld");
        float proyeccion  = LeerMedida("proyeccion", "proyec_sld");
        float altura      = GameObject.Find("altura_sld").GetComponent<Slider>().value;

        var builder = GetComponent<PergolaHibridaBuilder>();
        builder.SetTipoToldo(tipoToldo);
        builder.Construir(largo, proyeccion, altura);
    }

    
    public void CambiarTipoHibrida(string tipo)
    {
        GetComponent<PergolaHibridaBuilder>().SetTipoToldo(tipo);
    }

    
    /// <summary>
    /// Buttons pass the enum's integer value (see WirarBotones). The int is cast straight to
    /// PosicionPoste.
    /// </summary>
    public void CambiarPosicionPoste(int posicion)
    {
        GetComponent<PergolaHibridaBuilder>().SetPosicionPoste((PergolaHibridaBuilder.PosicionPoste)posicion);
    }

    
    public void CambiarPortico(bool activo)
    {
        GetComponent<PergolaHibridaBuilder>().SetPortico(activo);
    }

    
    public void SeleccionarPosteHibrida()
    {
        GetComponent<PergolaHibridaBuilder>().MoverPosteHibrida();
    }

    
    public void BorrarPosteHibrida()
    {
        GetComponent<PergolaHibridaBuilder>().BorrarPosteHibrida();
    }

    
    public void CopiarPosteHibrida()
    {
        GetComponent<PergolaHibridaBuilder>().CopiarPosteHibrida();
    }

    
    public void CrearPosteHibrida()
    {
        GetComponent<PergolaHibridaBuilder>().CrearPosteHibrida();
    }

    

    
    /// <summary>
    /// Category passed to loader3DLive.AbrirCatalogo when the post catalogue opens.
    /// </summary>
    public string categoriaPostes = "339";

    public const string BTN_CATALOGO_POSTES = "btn_catalogo_poste";

    
    /// <summary>
    /// Rotation-control value saved when the catalogue opens. -1 means nothing is saved, and
    /// RestaurarPanelHibrida puts the value back only when it is 0 or more, then resets it to -1.
    /// </summary>
    int _controlRotacionPreCatalogo = -1;

    
    /// <summary>
    /// Catalogue panel that VigilarCierreCatalogo polls. It is nulled once the watch ends.
    /// </summary>
    GameObject _panelCatalogoAbierto;

    
    /// <summary>
    /// Set when a catalogue item is applied, so the watcher ends without restoring the hybrid panel
    /// a second time.
    /// </summary>
    bool _catalogoResuelto;

    /// <summary>
    /// Needs a loader3DLive component and a built frame with at least one post, and otherwise only
    /// logs a warning. It saves the rotation control, opens the online menu, registers
    /// AplicarPosteCatalogo as the selection callback, and starts the watcher that handles closing
    /// without a choice.
    /// </summary>
    public void AbrirCatalogoPostes()
    {
        var loader = GetComponent<loader3DLive>();
        if (loader == null)
        {
            Debug.LogWarning("PergolaHibrida: no hay loader3DLive para el catálogo de postes");
            return;
        }
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || builder.postes.Count == 0)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para elegir poste");
            return;
        }

        _controlRotacionPreCatalogo = GetComponent<UserRotateTouch>().controlRotacion;
        _catalogoResuelto = false;
        GetComponent<UserRotateTouch>().activarMenu("menu_online_load");
        // Looked up after activarMenu because GameObject.Find only returns active objects.
        _panelCatalogoAbierto = GameObject.Find("menu_online_load");
        loader.AbrirCatalogo(categoriaPostes, AplicarPosteCatalogo);
        StartCoroutine(VigilarCierreCatalogo());
    }

    /// <summary>
    /// Checks once per frame until the panel is gone or inactive, or a post has been chosen. Only a
    /// close without a choice restores the hybrid panel here, because AplicarPosteCatalogo restores
    /// it itself.
    /// </summary>
    IEnumerator VigilarCierreCatalogo()
    {
        while (_panelCatalogoAbierto != null && _panelCatalogoAbierto.activeSelf && !_catalogoResuelto)
            yield return null;
        _panelCatalogoAbierto = null;
        if (_catalogoResuelto) yield break;
        RestaurarPanelHibrida();
    }

    /// <summary>
    /// Shows the hybrid options panel again, marks it open on UserRotateTouch, and puts back the
    /// rotation control saved when the catalogue opened, if one was saved.
    /// </summary>
    void RestaurarPanelHibrida()
    {
        GameObject panel = GameObject.Find("hibrida_multiopcion");
        if (panel != null) panel.transform.localScale = Vector3.one;
        UserRotateTouch urt = GetComponent<UserRotateTouch>();
        urt.SetHibridaPanelAbierto(1);
        if (_controlRotacionPreCatalogo >= 0)
        {
            urt.controlRotacion = _controlRotacionPreCatalogo;
            _controlRotacionPreCatalogo = -1;
        }
    }

    /// <summary>
    /// A null item is ignored, so the panel stays open and the watcher keeps waiting. The resolved
    /// flag is set before the panel is hidden, so the watcher's next check ends without a second
    /// restore. The post model is applied last.
    /// </summary>
    public void AplicarPosteCatalogo(Elemento3d item)
    {
        if (item == null) return;
        _catalogoResuelto = true;
        GameObject panel = _panelCatalogoAbierto != null ? _panelCatalogoAbierto : GameObject.Find("menu_online_load");
        if (panel != null) panel.SetActive(false);
        RestaurarPanelHibrida();
        GetComponent<PergolaHibridaBuilder>().SetModeloPoste(item.link_assets, item.nombre);
    }

    
    public void SwitchViga()
    {
        SwitchVigaDir(1);
    }

    /// <summary>
    /// The button label is read back from the builder after the switch, so it names the beam now in
    /// use.
    /// </summary>
    public void SwitchVigaDir(int dir)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        builder.SwitchViga(dir);
        RefrescarLabelBtn("btn_switch_viga", builder.VigaSwitchNombre);
    }

    public void CiclarPergoframe()
    {
        CiclarPergoframeDir(1);
    }

    /// <summary>
    /// The mode label is not refreshed here; OnPergoframeModoCambiado does that.
    /// </summary>
    public void CiclarPergoframeDir(int dir)
    {
        GetComponent<PergolaHibridaBuilder>().CiclarPergoframe(dir);
    }

    
    /// <summary>
    /// Refreshes the mode label and, when a roof scene is nested, reloads it so its fit follows the
    /// new section layout.
    /// </summary>
    public void OnPergoframeModoCambiado()
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        RefrescarLabelBtn("btn_pergoframe_doble", builder.PergoframeModoNombre);
        
        
        
        
        
        
        
        
        
        
        if (CubiertasAnidadas().Count > 0) RecargarCubiertaEscena();
    }

    /// <summary>
    /// Picks the loader from the nested scene's name. "arqueado" is tested before "pergostar"
    /// because the arched product name also contains "pergostar". If no scene is nested, the name
    /// is empty and nothing is reloaded.
    /// </summary>
    void RecargarCubiertaEscena()
    {
        string nom = NombreEscenaCubierta() ?? "";
        if (nom.Contains("arqueado"))        CargarCubiertaPergostar(productoPergostar + " arqueado");
        else if (nom.Contains("pergostar"))  CargarCubiertaPergostar(productoPergostar);
        else if (nom.Contains(productoGalaxy))       SeleccionarCubiertaGalaxy();
        else if (nom.Contains(productoCubierta))     SeleccionarCubiertaSyvitro();
    }

    
    
    
    /// <summary>
    /// Normalised tags of the canvas variants. ElegirPanoLona hides every one of them except the
    /// chosen canvas.
    /// </summary>
    static readonly string[] VARIANTES_LONA = { "lona agua", "lona agua 2", "prismatico", "recto", "recto2aguas" };

    
    
    /// <summary>
    /// A zero scale marks the roof panel as closed. Opening it hides the hybrid panel and closing
    /// it shows that panel again, and UserRotateTouch gets 0 when the roof panel is open and 1 when
    /// the hybrid panel is.
    /// </summary>
    public void ToggleCubiertaPanel()
    {
        GameObject panelCubierta = GameObject.Find("pnl_cubierta_modelos");
        if (panelCubierta == null)
        {
            Debug.LogWarning("PergolaHibrida: pnl_cubierta_modelos no encontrado");
            return;
        }

        bool abrir = panelCubierta.transform.localScale == Vector3.zero;
        panelCubierta.transform.localScale = abrir ? Vector3.one : Vector3.zero;

        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null)
            panelHibrida.transform.localScale = abrir ? Vector3.zero : Vector3.one;

        GetComponent<UserRotateTouch>().SetHibridaPanelAbierto(abrir ? 0 : 1);
    }

    public void CerrarCubiertaPanel()
    {
        GameObject panelCubierta = GameObject.Find("pnl_cubierta_modelos");
        if (panelCubierta != null) panelCubierta.transform.localScale = Vector3.zero;

        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null) panelHibrida.transform.localScale = Vector3.one;

        GetComponent<UserRotateTouch>().SetHibridaPanelAbierto(1);
    }

    
    
    
    
    
    /// <summary>
    /// Leaves the roof list open and the hybrid panel hidden after a choice, so another roof can be
    /// picked straight away.
    /// </summary>
    void MantenerPanelCubiertasAbierto()
    {
        GameObject panelCubierta = GameObject.Find("pnl_cubierta_modelos");
        if (panelCubierta != null) panelCubierta.transform.localScale = Vector3.one;
        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null) panelHibrida.transform.localScale = Vector3.zero;
        GetComponent<UserRotateTouch>().SetHibridaPanelAbierto(0);
    }

    
    
    /// <summary>
    /// Needs a built frame. It clears whatever roof is there and keeps the roof list open.
    /// </summary>
    public void SeleccionarSinCubierta()
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido");
            return;
        }
        EliminarCubiertaAnterior();
        MantenerPanelCubiertasAbierto();
        
        
        
        // The refresh waits a frame because Destroy only takes effect at the end of the frame, so
        // CubiertasAnidadas would still list the removed scenes this frame.
        StartCoroutine(RefrescarUISinCubierta());
    }

    System.Collections.IEnumerator RefrescarUISinCubierta()
    {
        yield return null;
        RefrescarBotonCerramientos();
        RefrescarPanelModoCubierta();
        RefrescarPanelApertura();
        RefrescarBotonVigasCubierta();
        GetComponent<UserRotateTouch>().validarAnimacionInterna();
    }

    
    
    
    
    /// <summary>
    /// Both panels are hidden while the scene loads, and AlinearCubierta reopens the roof list
    /// after the last piece is nested. Syvitro gets no beam-band height fit and no saved panels to
    /// restore.
    /// </summary>
    public void SeleccionarCubiertaSyvitro()
    {
        if (!GetComponent<PergolaHibridaBuilder>().ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar la cubierta");
            return;
        }

        
        
        EliminarCubiertaAnterior();
        GameObject panelCubierta = GameObject.Find("pnl_cubierta_modelos");
        if (panelCubierta != null) panelCubierta.transform.localScale = Vector3.zero;
        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null) panelHibrida.transform.localScale = Vector3.zero;

        StartCoroutine(CargarCubiertaEscena(
            productoCubierta, cubiertaFactorEscala, cubiertaOffsetLocal));
    }

    /// <summary>
    /// Same path as Syvitro, but it turns on the beam-band fit with galaxyMargenBandaY and caps the
    /// requested scene length at galaxyLargoMaxEscena.
    /// </summary>
    public void SeleccionarCubiertaGalaxy()
    {
        if (!GetComponent<PergolaHibridaBuilder>().ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar la cubierta");
            return;
        }
        EliminarCubiertaAnterior();
        GameObject panelCubierta = GameObject.Find("pnl_cubierta_modelos");
        if (panelCubierta != null) panelCubierta.transform.localScale = Vector3.zero;
        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null) panelHibrida.transform.localScale = Vector3.zero;

        StartCoroutine(CargarCubiertaEscena(
            productoGalaxy, galaxyFactorEscala, galaxyOffsetLocal,
            null, null, true, galaxyMargenBandaY, galaxyLargoMaxEscena));
    }

    public void SeleccionarCubiertaPergostar()
    {
        CargarCubiertaPergostar(productoPergostar);
    }

    
    public void SeleccionarCubiertaDesignArqueado()
    {
        CargarCubiertaPergostar(productoPergostar + " arqueado");
    }

    /// <summary>
    /// Panel roofs are built by the builder itself rather than loaded as a scene. The buttons pass
    /// types 0 to 2.
    /// </summary>
    public void SeleccionarCubiertaPanelFijo(int tipo)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar el panel fijo");
            return;
        }
        EliminarCubiertaAnterior();
        MantenerPanelCubiertasAbierto();
        builder.SetTipoPanelFijo(tipo);
        builder.ConstruirCubiertaPanelFijo();
    }

    public void SeleccionarCubiertaVidrio()
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar el vidrio");
            return;
        }
        
        
        
        
        // The vidrio is cleared and rebuilt. With conservarEscenaDesign, a nested design scene
        // survives and the generation is not bumped, so a design load still in progress carries on
        // and glass and design can coexist.
        EliminarCubiertaAnterior(conservarVidrio: false, conservarEscenaDesign: true);
        MantenerPanelCubiertasAbierto();
        builder.ConstruirCubiertaVidrio();
    }

    public void SeleccionarCubiertaAnimada(int tipo)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar la cubierta animada");
            return;
        }
        EliminarCubiertaAnterior();
        MantenerPanelCubiertasAbierto();
        
        
        
        // A beam name listed for this animated type switches the frame beam first. A missing
        // array, a type beyond its length, or an empty entry keeps the current beam.
        string viga = (builder.cubAnimVigaNombre != null && tipo < builder.cubAnimVigaNombre.Length)
            ? builder.cubAnimVigaNombre[tipo] : null;
        if (!string.IsNullOrEmpty(viga))
        {
            builder.SetVigaPorNombre(viga);
            RefrescarLabelBtn("btn_switch_viga", builder.VigaSwitchNombre);
        }
        builder.SetTipoCubiertaAnimada(tipo);
        builder.ConstruirCubiertaAnimada();
    }

    
    
    
    /// <summary>
    /// Shared by both design variants and by CambiarArqueadoCubierta. conservarVidrio keeps any
    /// glass roof, so glass and design can coexist.
    /// </summary>
    void CargarCubiertaPergostar(string nombreProducto)
    {
        if (!GetComponent<PergolaHibridaBuilder>().ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar la cubierta");
            return;
        }

        
        
        
        
        
        EliminarCubiertaAnterior(conservarVidrio: true);
        GameObject panelCubierta = GameObject.Find("pnl_cubierta_modelos");
        if (panelCubierta != null) panelCubierta.transform.localScale = Vector3.zero;
        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null) panelHibrida.transform.localScale = Vector3.zero;

        
        
        // Saves the current scales of these panels. AlinearCubierta writes them back once the last
        // piece is nested, and a panel not found is saved as null and skipped.
        string[] panelesRef = { "poste_design", "multiopcion_design", "multiopcion_romano", "activar_btn_deco" };
        var guardadosRef = new GameObject[panelesRef.Length];
        var escalasRef = new Vector3[panelesRef.Length];
        for (int i = 0; i < panelesRef.Length; i++)
        {
            guardadosRef[i] = GameObject.Find(panelesRef[i]);
            escalasRef[i] = guardadosRef[i] != null ? guardadosRef[i].transform.localScale : Vector3.one;
        }

        StartCoroutine(CargarCubiertaEscena(
            nombreProducto, pergostarFactorEscala, pergostarOffsetLocal,
            guardadosRef, escalasRef, true));
    }





    /// <summary>
    /// Coroutine that loads one roof scene product and nests it under the frame, either as one
    /// scene or as one scene per frame section. It waits for the section measurements, picks the
    /// mode, and loads the sections one after another, each waiting on AlinearCubierta. If any
    /// section fails, the placed ones are removed and the whole roof is loaded as one scene.
    /// </summary>
    IEnumerator CargarCubiertaEscena(string producto, Vector3 factorEscala, Vector3 offsetLocal,
                                     GameObject[] panelesRestaurar = null, Vector3[] escalasRestaurar = null,
                                     bool ajustarBandaViga = false, float? margenBandaY = null,
                                     float largoMaxEscena = 0f)
    {
        
        
        var urt = GetComponent<UserRotateTouch>();
        // Captured before CargarCubiertaHibrida, because after that call capaActiva names the new
        // scene's layer. AlinearCubierta uses this saved name to switch back to the frame's layer.
        string capaHibrida = urt.capaActiva;
        

        
        

        
        GameObject refGo = GameObject.Find("referencia");
        // The "referencia" scale is saved here, and RestaurarReferencia writes it back on each
        // exit of AlinearCubierta.
        Vector3 refScale = refGo != null ? refGo.transform.localScale : Vector3.one;

        
        
        
        
        
        
        
        
        
        
        
        
        // Each call takes a new generation number, and so does every clearing of the roof
        // (EliminarCubiertaAnterior). After the wait for sections and every awaited section it is
        // compared with _cubEscenaGen, so a newer roof choice made meanwhile stops this coroutine
        // before it places more sections over the new roof.
        int gen = ++_cubEscenaGen;
        // Remembers whether the loading product is a design scene. EliminarCubiertaAnterior reads
        // this flag to spare the load when asked to keep design scenes.
        _cubEscenaDesign = producto.Contains(productoPergostar);
        var builder = GetComponent<PergolaHibridaBuilder>();
        List<PergolaHibridaBuilder.SeccionHueco> secciones = builder.ObtenerSecciones(out bool medido);
        // Sections may not be measured yet while the pergoframe is active. The coroutine polls
        // each frame for up to 15 s and then goes on with whatever sections it has.
        float esperaMax = Time.realtimeSinceStartup + 15f;
        while (!medido && builder.PergoframeActivo && Time.realtimeSinceStartup < esperaMax)
        {
            yield return null;
            secciones = builder.ObtenerSecciones(out medido);
        }
        if (gen != _cubEscenaGen) yield break;

        // In these modes the frame is split along Z, so a section's depth (Prof) is the divided
        // axis.
        bool transversal = builder.Modo == PergolaHibridaBuilder.PergoframeModo.DobleTransversal
                        || builder.Modo == PergolaHibridaBuilder.PergoframeModo.TripleTransversal
                        || builder.Modo == PergolaHibridaBuilder.PergoframeModo.SencillaInvertida;
        // Per-section loading needs the flag on, an active pergoframe and more than one section.
        // SencillaInvertida always uses sections.
        bool porSecciones = (cubiertaEscenaPorSeccion && builder.PergoframeActivo
                            && secciones.Count > 1)
                            || builder.Modo == PergolaHibridaBuilder.PergoframeModo.SencillaInvertida;
        // Used only for the log line, and null when sections are used.
        string motivoMono = !cubiertaEscenaPorSeccion ? "flag apagado"
                          : !builder.PergoframeActivo ? "pergoframe en Sencilla"
                          : secciones.Count <= 1 ? "una sola sección" : null;
        if (porSecciones)
        {
            foreach (PergolaHibridaBuilder.SeccionHueco s in secciones)
            {
                // If any section is shorter than seccionMinEscenaEje on the divided axis, the
                // whole roof is loaded as one scene. For example, a 0.8 m section against the 1 m
                // minimum turns off per-section loading.
                float eje = transversal ? s.Prof : s.Ancho;
                if (eje < seccionMinEscenaEje)
                {
                    porSecciones = false;
                    motivoMono = string.Format("sección de {0:0.00} m en el eje dividido < mínimo {1:0.00}",
                                 eje, seccionMinEscenaEje);
                    break;
                }
            }
        }
        
        // Only per-section transversal scenes are turned, so their length runs along the section's
        // depth.
        bool rot90 = porSecciones && transversal;
        Debug.Log(string.Format("PergolaHibrida: cubierta '{0}' — modo {1}, medido={2}, ",
                  producto, builder.Modo, medido) +
                  string.Format("{0} sección(es) → ", secciones.Count) +
                  (porSecciones ? "POR SECCIONES" + (rot90 ? " (rot 90°)" : "")
                                : "MONOLÍTICA (" + motivoMono + ")"));

        bool cargarMonolitica = !porSecciones;
        // The intermediate-beam count follows the longest scene actually loaded. A single 11 m
        // roof gets VigasIntermediasMax (3 with the defaults), while two 5.5 m sections get 1.
        float largoFuente = builder.Largo;
        if (porSecciones)
        {
            
            
            
            
            largoFuente = 0f;
            foreach (PergolaHibridaBuilder.SeccionHueco sc in secciones)
                largoFuente = Mathf.Max(largoFuente, rot90 ? sc.Prof : sc.Ancho);
        }
        _vigasIntermedias = largoFuente >= vigasIntermediasLargoMin ? VigasIntermediasMax : 1;
        for (int i = 0; porSecciones && i < secciones.Count; i++)
        {
            PergolaHibridaBuilder.SeccionHueco sec = secciones[i];
            
            
            
            
            
            float rotY = rot90 ? escenaRotYTransversal : 0f;
            
            // An unturned section anchors at its X centre and rear edge zMax. A turned one anchors
            // at its centre Z and at xMax for a positive yaw or xMin otherwise. offsetLocal is
            // turned by the same yaw before it is added.
            Vector3 ancla = rot90 ? new Vector3(rotY > 0f ? sec.xMax : sec.xMin, 0f, sec.CZ)
                               : new Vector3(sec.CX, 0f, sec.zMax);
            Vector3 pos = Quaternion.Euler(0f, rotY, 0f) * offsetLocal + ancla;
            bool exito = false;
            // Along the scene's length it requests the section width, or the depth when turned,
            // capped by LargoEscena, and the other axis gets the other dimension.
            urt.CargarCubiertaHibrida(producto, LargoEscena(rot90 ? sec.Prof : sec.Ancho, largoMaxEscena),
                                      rot90 ? sec.Ancho : sec.Prof, builder.AlturaTotalMarco);
            // Runs in sequence: each section's nesting finishes before the next scene is
            // requested. Only the last section is marked esUltima, so panel restore and UI refresh
            // happen once.
            yield return StartCoroutine(AlinearCubierta(urt.capaActiva, capaHibrida, refScale,
                factorEscala, pos, panelesRestaurar, escalasRestaurar,
                ajustarBandaViga, i == secciones.Count - 1, r => exito = r,
                rotY, CalcularTargetBandaSeccion(secciones, i, transversal,
                    producto.Contains("arqueado")), margenBandaY));
            if (gen != _cubEscenaGen) yield break;
            // The generation bump inside EliminarCubiertaAnterior is read again at the start of
            // the fallback's AlinearCubierta, so the fallback load is not taken as stale.
            if (!exito)
            {
                Debug.LogWarning("PergolaHibrida: fallo la sección " + i +
                                 " de la cubierta — fallback a monolítica");
                EliminarCubiertaAnterior(conservarVidrio: true);
                cargarMonolitica = true;
                break;
            }
        }
        if (cargarMonolitica)
        {
            // The single-scene load uses the frame's full length and depth, no turn, offsetLocal
            // as its position, and no section target.
            urt.CargarCubiertaHibrida(producto, LargoEscena(builder.Largo, largoMaxEscena),
                                      builder.Proyeccion, builder.AlturaTotalMarco);
            yield return StartCoroutine(AlinearCubierta(
                urt.capaActiva, capaHibrida, refScale, factorEscala, offsetLocal,
                panelesRestaurar, escalasRestaurar, ajustarBandaViga, true, null,
                margenBandaY: margenBandaY));
        }

        
        
        
        
        // A Galaxy roof is registered under the frame's layer name and gets its opening behaviour
        // installed once it is nested.
        if (CubiertaEsGalaxy())
        {
            urt.RegistrarGalaxy(capaHibrida);
            SyvitroGalaxyApertura.Instalar(GameObject.Find(capaHibrida));
        }
        RefrescarBotonCerramientos();
        RefrescarBotonesTecho();
        RefrescarBotonVigasCubierta();
    }

    
    
    
    
    
    
    /// <summary>
    /// A largoMax of 0 or less turns the cap off, and the Syvitro and design loads pass 0. For
    /// example, an 11 m frame with a 9 m cap requests the scene at 9 m.
    /// </summary>
    float LargoEscena(float largo, float largoMax)
    {
        if (largoMax <= 0f || largo <= largoMax) return largo;
        Debug.Log(string.Format("PergolaHibrida: largo {0:0.00} m fuera del catálogo de la cubierta — ", largo) +
                  string.Format("se pide la escena a {0:0.00} m y se estira por medición", largoMax));
        return largoMax;
    }

    
    
    /// <summary>
    /// Waits up to 30 s for the scene object to exist outside the frame, for the loading panel to
    /// be absent or zero-scaled, and for a Renderer to appear. It then re-parents, scales and
    /// places the scene under the frame and runs the fitting steps. onDone gets true only after
    /// every step has passed.
    /// </summary>
    IEnumerator AlinearCubierta(string capaCubierta, string capaHibrida, Vector3 refScale,
                                Vector3 factorEscala, Vector3 posLocal,
                                GameObject[] panelesRestaurar = null, Vector3[] escalasRestaurar = null,
                                bool ajustarBandaViga = false, bool esUltima = true,
                                System.Action<bool> onDone = null, float rotY = 0f,
                                PergolaHibridaBuilder.SeccionHueco? targetBanda = null,
                                float? margenBandaY = null)
    {
        float timeout = Time.realtimeSinceStartup + 30f;
        // The generation is read at the start. The check after the load wait compares it with the
        // current value.
        int gen = _cubEscenaGen;
        GameObject cubierta = null;
        var builderPre = GetComponent<PergolaHibridaBuilder>();
        while (Time.realtimeSinceStartup < timeout)
        {
            cubierta = GameObject.Find(capaCubierta);
            // An object with this name already under the frame root is an earlier nested scene, so
            // it does not count as the new load.
            if (cubierta != null && builderPre.ModeloConstruido &&
                cubierta.transform.IsChildOf(builderPre.Root)) cubierta = null; 
            GameObject panel = GameObject.Find("cargando_pnl");
            bool cargado = panel == null || panel.transform.localScale == Vector3.zero;
            if (cubierta != null && cargado && cubierta.GetComponentInChildren<Renderer>() != null)
                break;
            cubierta = null;
            yield return null;
        }

        if (cubierta == null)
        {
            Debug.LogWarning("PergolaHibrida: timeout esperando la cubierta " + capaCubierta);
            RestaurarReferencia(refScale);
            if (onDone != null) onDone(false);
            yield break;
        }

        
        yield return null;
        yield return null;

        // A roof choice made while this scene was downloading cleared it, so the late scene is
        // removed instead of nested over the new choice.
        if (gen != _cubEscenaGen)
        {
            Destroy(cubierta);
            GetComponent<UserRotateTouch>().LiberarCapaCubierta(capaCubierta);
            RestaurarReferencia(refScale);
            if (onDone != null) onDone(false);
            yield break;
        }

        
        
        
        // The frame may have been rebuilt or removed during the wait, and then the scene is left
        // where it loaded.
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (!builder.ModeloConstruido)
        {
            Debug.LogWarning("PergolaHibrida: el marco ya no existe, no se puede anidar la cubierta");
            RestaurarReferencia(refScale);
            if (onDone != null) onDone(false);
            yield break;
        }
        Transform marco = builder.Root;

        
        // The scene's world scale is divided per axis by the frame's base scale, with each divisor
        // at least 1e-5. The scene therefore keeps its loaded size once it is a child of the
        // frame. For example, a lossy scale of 0.5 over a base of 0.25 gives 2, which is then
        // multiplied by the calibration factor.
        Vector3 lossy = cubierta.transform.lossyScale;
        Vector3 marcoScale = builder.EscalaBase;
        Vector3 conv = new Vector3(
            lossy.x / Mathf.Max(1e-5f, Mathf.Abs(marcoScale.x)),
            lossy.y / Mathf.Max(1e-5f, Mathf.Abs(marcoScale.y)),
            lossy.z / Mathf.Max(1e-5f, Mathf.Abs(marcoScale.z)));

        
        // worldPositionStays is false, because rotation, scale and position are all set in frame
        // space on the next lines.
        cubierta.transform.SetParent(marco, false);
        cubierta.transform.localRotation = Quaternion.Euler(0f, rotY, 0f);
        cubierta.transform.localScale = Vector3.Scale(conv, factorEscala);
        cubierta.transform.localPosition = posLocal;

        
        
        
        // The prefix lets CubiertasAnidadas find the scene, and the static counter keeps names
        // unique across instances. The scene layer is released after the rename.
        cubierta.name = PREFIJO_CUBIERTA + (++_cubiertaSeq);
        GetComponent<UserRotateTouch>().LiberarCapaCubierta(capaCubierta);
        DestruirSombrasDe(cubierta);

        
        
        
        
        // The height fit runs before the footprint fit, so the footprint is measured on the band's
        // final height.
        if (ajustarBandaViga)
            yield return StartCoroutine(AjustarBandaVigaEstable(cubierta, marco, margenBandaY));

        
        
        
        
        
        
        if (cubierta != null && targetBanda.HasValue)
            yield return StartCoroutine(AjustarHuellaSeccionEstable(cubierta, marco, targetBanda.Value, rotY));

        // Unity reports a destroyed object as null, so a scene removed during the fitting waits
        // ends here as a failure.
        if (cubierta == null)
        {
            
            
            RestaurarReferencia(refScale);
            if (onDone != null) onDone(false);
            yield break;
        }
        Debug.Log(string.Format("PergolaHibrida: cubierta {0} anidada en marco, conv={1}, ",
                  capaCubierta, conv) + string.Format("scale={0}", cubierta.transform.localScale));

        
        
        
        
        ElegirPanoLona(cubierta, targetBanda);

        
        
        
        AplicarVigasIntermedias(cubierta, _vigasIntermedias);

        
        
        
        
        
        
        // Makes the hybrid product and the frame's layer active again in place of the scene's
        // layer.
        var urt = GetComponent<UserRotateTouch>();
        urt.SetProductoActivo(PRODUCT_ID);
        urt.cambiarCapa(capaHibrida);

        RestaurarReferencia(refScale);

        
        // The saved panel scales are reapplied, then the design water-slope panel, its button
        // sync, the opening panel and the roof list are refreshed.
        if (esUltima)
        {
            if (panelesRestaurar != null)
            {
                for (int i = 0; i < panelesRestaurar.Length; i++)
                    if (panelesRestaurar[i] != null) panelesRestaurar[i].transform.localScale = escalasRestaurar[i];
            }
            RefrescarPanelModoCubierta();
            WirarSyncModoCubierta();
            RefrescarPanelApertura();
            MantenerPanelCubiertasAbierto();
        }
        if (onDone != null) onDone(true);
    }

    
    
    static void RestaurarReferencia(Vector3 refScale)
    {
        GameObject refGo = GameObject.Find("referencia");
        if (refGo != null) refGo.transform.localScale = refScale;
    }

    
    
    
    
    
    
    
    
    
    
    
    
    
    
    /// <summary>
    /// Scales the scene's Y so the lowest aluminium band sits at the rear beam's bottom plus a
    /// margin, measured in root space from the scene's origin. For example, origin 0, band 2.60,
    /// beam 2.50 and margin 0.013 give a target of 2.513 and scale Y by about 0.9665. If either
    /// side cannot be measured, the calibrated factor stays.
    /// </summary>
    void AjustarAlturaBandaViga(GameObject cubierta, Transform root, float? margenBandaY = null)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();

        
        float? bandaMinY = MedirBandaMinY(cubierta);

        float? vigaMinY = null;
        Transform vigaT = root.Find("viga_trasera");
        if (vigaT != null &&
            builder.BoundsLocalDeRoot(vigaT.gameObject, out Vector3 vMin, out Vector3 vMax,
                                      soloVisibles: true))
            vigaMinY = vMin.y;     

        if (bandaMinY == null || vigaMinY == null)
        {
            Debug.LogWarning("PergolaHibrida: no se pudo medir banda/viga — se conserva el factor Y calibrado");
            return;
        }

        
        
        
        
        // An explicit margin wins. Otherwise arched design scenes use their own margin and the
        // rest use pergostarMargenBandaY.
        float margen = margenBandaY ?? (EsCubiertaArqueada(cubierta) ? pergostarMargenBandaYArqueado : pergostarMargenBandaY);
        float cubOriginY = root.InverseTransformPoint(cubierta.transform.position).y;
        float bandaAlturaOriginal = bandaMinY.Value - cubOriginY;
        float objetivoBanda = vigaMinY.Value + margen - cubOriginY;
        // A band less than 5 cm above the origin would give an extreme ratio, so the scale is left
        // alone.
        if (bandaAlturaOriginal < 0.05f)
        {
            Debug.LogWarning("PergolaHibrida: altura de banda degenerada (" +
                             bandaAlturaOriginal + ") — se conserva el factor Y calibrado");
            return;
        }

        Vector3 s = cubierta.transform.localScale;
        s.y *= objetivoBanda / bandaAlturaOriginal;
        cubierta.transform.localScale = s;
        Debug.Log(string.Format("PergolaHibrida: banda alineada a viga (local root) — banda.min={0:F4}, ",
                  bandaMinY.Value) + string.Format("viga.min={0:F4}, scaleY={1:F5}", vigaMinY.Value, s.y));
    }

    /// <summary>
    /// The scene's first child carries the loaded product name, and an arched scene has "arqueado"
    /// in it.
    /// </summary>
    static bool EsCubiertaArqueada(GameObject cubierta)
    {
        return cubierta.transform.childCount > 0 &&
               cubierta.transform.GetChild(0).name.Contains("arqueado");
    }

    
    
    
    /// <summary>
    /// Builds the rectangle one section's roof should cover: the outer extents of the four frame
    /// beams inset by the perimeter margin, with cuts at the midpoint between neighbouring sections
    /// inset by the divisor margin. Returns null when any beam is missing or cannot be measured,
    /// and then no footprint fit is done.
    /// </summary>
    PergolaHibridaBuilder.SeccionHueco? CalcularTargetBandaSeccion(List<PergolaHibridaBuilder.SeccionHueco> secciones, int i,
                                    bool transversal, bool arqueado)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (!builder.ModeloConstruido || secciones.Count == 0) return null;
        Transform marco = builder.Root;

        // Arched scenes use a larger front inset than the other three edges.
        float delantero = arqueado ? seccionMargenDelanteraArqueado : seccionMargenPerimetral;

        
        float eLx = float.MaxValue, eRx = float.MinValue, fTz = float.MaxValue, fDz = float.MinValue;
        Transform tm = marco.Find("viga_izquierda");
        if (tm != null && builder.BoundsLocalDeRoot(tm.gameObject, out Vector3 mn, out Vector3 mx, true))
            eLx = mn.x;
        tm = marco.Find("viga_derecha");
        if (tm != null && builder.BoundsLocalDeRoot(tm.gameObject, out mn, out mx, true))
            eRx = mx.x;
        tm = marco.Find("viga_trasera");
        if (tm != null && builder.BoundsLocalDeRoot(tm.gameObject, out mn, out mx, true))
            fTz = mx.z;
        tm = marco.Find("viga_delantera");
        if (tm != null && builder.BoundsLocalDeRoot(tm.gameObject, out mn, out mx, true))
            fDz = mn.z;

        if (eLx == float.MaxValue || eRx == float.MinValue
            || fTz == float.MaxValue || fDz == float.MinValue)
            return null;

        bool primera = (i == 0);
        bool ultima = (i == secciones.Count - 1);

        
        
        // With section 0 ending at x 4.45 and section 1 starting at 4.55, the cut is at 4.5, so
        // section 0 ends at 4.47 and section 1 starts at 4.53.
        float DivCentro(int a, int p) => transversal
            ? (secciones[a].zMax + secciones[p].zMin) * 0.5f
            : (secciones[a].xMax + secciones[p].xMin) * 0.5f;

        PergolaHibridaBuilder.SeccionHueco t = new PergolaHibridaBuilder.SeccionHueco();
        if (transversal)
        {
            t.xMin = eLx + seccionMargenPerimetral;
            t.xMax = eRx - seccionMargenPerimetral;
            // Transversal sections run from the front beam (lowest Z) to the rear beam, so only
            // the first one takes the front inset.
            t.zMin = primera ? fDz + delantero : DivCentro(i - 1, i) + seccionMargenDivisor;
            t.zMax = ultima  ? fTz - seccionMargenPerimetral : DivCentro(i, i + 1) - seccionMargenDivisor;
        }
        else
        {
            t.xMin = primera ? eLx + seccionMargenPerimetral : DivCentro(i - 1, i) + seccionMargenDivisor;
            t.xMax = ultima  ? eRx - seccionMargenPerimetral : DivCentro(i, i + 1) - seccionMargenDivisor;
            t.zMin = fDz + delantero;
            t.zMax = fTz - seccionMargenPerimetral;
        }
        return t;
    }

    
    
    /// <summary>
    /// Waits until the band's XZ bounds have stayed within 0.5 mm over two frame-to-frame
    /// comparisons, for at most 3 s, and then fits the footprint. A failed measurement resets the
    /// count. The fit runs even when the time runs out.
    /// </summary>
    IEnumerator AjustarHuellaSeccionEstable(GameObject cubierta, Transform root,
                                            PergolaHibridaBuilder.SeccionHueco target, float rotY)
    {
        float timeout = Time.realtimeSinceStartup + 3f;
        Vector3? prevMin = null, prevMax = null;
        int estables = 0;
        while (Time.realtimeSinceStartup < timeout && estables < 2)
        {
            if (cubierta == null) yield break;
            bool ok = MedirBandaXZ(cubierta, out Vector3 mn, out Vector3 mx);
            estables = (ok && prevMin.HasValue
                        && (mn - prevMin.Value).magnitude < 5e-4f
                        && (mx - prevMax.Value).magnitude < 5e-4f) ? estables + 1 : 0;
            prevMin = ok ? mn : (Vector3?)null;
            prevMax = ok ? mx : (Vector3?)null;
            yield return null;
        }
        if (cubierta == null) yield break;
        AjustarHuellaSeccion(cubierta, root, target, rotY);
    }

    
    
    
    /// <summary>
    /// Removes every descendant, including inactive ones, whose name contains "sombra" in any case,
    /// but keeps names containing "sombralina".
    /// </summary>
    void DestruirSombrasDe(GameObject cubierta)
    {
        if (cubierta == null) return;
        foreach (Transform t in cubierta.GetComponentsInChildren<Transform>(true))
        {
            if (t == null) continue;
            string n = t.name.ToLower();
            if (n.Contains("sombra") && !n.Contains("sombralina"))
                Destroy(t.gameObject);
        }
    }

    
    
    /// <summary>
    /// Scales X and Z so the measured aluminium band matches the target section, then moves the
    /// scene so the band centre matches the section centre. For example, a 4.0×3.0 band and a
    /// 4.2×2.85 target give fx 1.05 and fz 0.95.
    /// </summary>
    void AjustarHuellaSeccion(GameObject cubierta, Transform root,
                              PergolaHibridaBuilder.SeccionHueco s, float rotY)
    {
        if (!MedirBandaXZ(cubierta, out Vector3 minB, out Vector3 maxB))
        {
            Debug.LogWarning("PergolaHibrida: banda del techo no medible — se conserva la escala declarada");
            return;
        }
        float targetX = s.Ancho, targetZ = s.Prof;
        float bandaX = maxB.x - minB.x, bandaZ = maxB.z - minB.z;
        if (bandaX < 0.05f || bandaZ < 0.05f || targetX < 0.05f || targetZ < 0.05f)
        {
            Debug.LogWarning(string.Format("PergolaHibrida: banda/sección degenerada (banda {0:F3}×{1:F3}, ",
                             bandaX, bandaZ) + string.Format("target {0:F3}×{1:F3}) — se conserva la escala declarada",
                             targetX, targetZ));
            return;
        }
        float fx = targetX / bandaX, fz = targetZ / bandaZ;
        // Ratios outside 0.7–1.6 are taken as a bad measurement, and the declared scale is kept.
        if (fx < 0.7f || fx > 1.6f || fz < 0.7f || fz > 1.6f)
        {
            
            Debug.LogWarning(string.Format("PergolaHibrida: corrección de banda fuera de rango (fx={0:F3}, fz={1:F3}) ", fx, fz) +
                             "— medición sospechosa, se conserva la escala declarada");
            return;
        }

        
        
        
        // A scene turned by more than 45° has its local X along the frame's Z, so the two factors
        // are swapped.
        bool rotada = Mathf.Abs(Mathf.DeltaAngle(rotY, 0f)) > 45f;
        Vector3 scl = cubierta.transform.localScale;
        if (rotada) { scl.z *= fx; scl.x *= fz; } else { scl.x *= fx; scl.z *= fz; }
        cubierta.transform.localScale = scl;

        
        
        
        // Scaling works about the scene's origin and moves the band centre, so the band is
        // measured again before recentring.
        if (MedirBandaXZ(cubierta, out minB, out maxB))
        {
            Vector3 bandaCentro = (minB + maxB) * 0.5f;
            Vector3 lp = cubierta.transform.localPosition;
            lp.x += s.CX - bandaCentro.x;    
            lp.z += s.CZ - bandaCentro.z;
            cubierta.transform.localPosition = lp;
        }

        Debug.Log("PergolaHibrida: vigas de la cubierta ajustadas a la sección — " +
                  string.Format("banda {0:F3}×{1:F3} → {2:F3}×{3:F3} (fx={4:F4}, fz={5:F4})",
                  bandaX, bandaZ, targetX, targetZ, fx, fz));
    }

    
    /// <summary>
    /// Combines the root-space bounds of the visible, direct children of the "fijo" node whose
    /// names start with "aluminio" in any case. Returns false when there is no such node or no
    /// child could be measured.
    /// </summary>
    bool MedirBandaXZ(GameObject cubierta, out Vector3 min, out Vector3 max)
    {
        min = max = Vector3.zero;
        var builder = GetComponent<PergolaHibridaBuilder>();
        Transform fijo = BuscarNodoFijo(cubierta.transform);
        if (fijo == null) return false;

        bool primero = false;
        foreach (Transform t in fijo)
        {
            if (!t.name.StartsWith("aluminio", System.StringComparison.OrdinalIgnoreCase)) continue;
            if (!builder.BoundsLocalDeRoot(t.gameObject, out Vector3 mn, out Vector3 mx, true))
                continue;
            if (!primero) { min = mn; max = mx; primero = true; }
            else { min = Vector3.Min(min, mn); max = Vector3.Max(max, mx); }
        }
        return primero;
    }

    
    /// <summary>
    /// Lowest root-space Y among the same aluminium children MedirBandaXZ uses, or null when none
    /// can be measured.
    /// </summary>
    float? MedirBandaMinY(GameObject cubierta)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        Transform fijo = BuscarNodoFijo(cubierta.transform);
        if (fijo == null) return null;

        float? minY = null;
        foreach (Transform t in fijo)
        {
            if (!t.name.StartsWith("aluminio", System.StringComparison.OrdinalIgnoreCase)) continue;
            if (!builder.BoundsLocalDeRoot(t.gameObject, out Vector3 mn, out Vector3 mx, true))
                continue;
            if (minY == null || mn.y < minY.Value) minY = mn.y;
        }
        return minY;
    }

    
    
    
    
    
    /// <summary>
    /// Waits until the band's lowest Y has changed by less than 0.5 mm over two frame-to-frame
    /// comparisons, for at most 3 s. It then fits the height, waits two frames and fits again on a
    /// fresh measurement.
    /// </summary>
    IEnumerator AjustarBandaVigaEstable(GameObject cubierta, Transform root, float? margenBandaY = null)
    {
        float timeout = Time.realtimeSinceStartup + 3f;
        float? previa = null;
        int estables = 0;
        while (Time.realtimeSinceStartup < timeout && estables < 2)
        {
            if (cubierta == null) yield break;
            float? m = MedirBandaMinY(cubierta);
            estables = (m != null && previa != null && Mathf.Abs(m.Value - previa.Value) < 0.0005f)
                        ? estables + 1 : 0;
            previa = m;
            yield return null;
        }
        if (cubierta == null) yield break;
        AjustarAlturaBandaViga(cubierta, root, margenBandaY);
        yield return null;
        yield return null;
        if (cubierta == null) yield break;
        AjustarAlturaBandaViga(cubierta, root, margenBandaY);
    }

    
    /// <summary>
    /// Depth-first search that also tests the node itself and returns the first match. The name
    /// matches "fijo" in any case, with trailing underscores ignored, so "Fijo__" counts.
    /// </summary>
    static Transform BuscarNodoFijo(Transform t)
    {
        if (t.name.TrimEnd('_').ToLowerInvariant() == "fijo") return t;
        foreach (Transform h in t)
        {
            Transform f = BuscarNodoFijo(h);
            if (f != null) return f;
        }
        return null;
    }

    /// <summary>
    /// Turns a tag into a lower-case key with spaces, so "Lona_agua_2 " becomes "lona agua 2". Null
    /// or empty gives "".
    /// </summary>
    internal static string NormVariante(string tag)
    {
        if (string.IsNullOrEmpty(tag)) return "";
        return tag.Replace('_', ' ').Trim().ToLowerInvariant();
    }

    
    
    /// <summary>
    /// True when any axis is below 1e-4. Zero scale is how this class hides objects.
    /// </summary>
    static bool EscalaNula(Transform t)
    {
        return Mathf.Abs(t.localScale.x) < 1e-4f
            || Mathf.Abs(t.localScale.y) < 1e-4f
            || Mathf.Abs(t.localScale.z) < 1e-4f;
    }

    
    
    /// <summary>
    /// Picks which canvas variant to show on a non-arched scene. A canvas that fits within
    /// lonaExcesoMax of the band beats one that does not. Among fitting canvases the largest area
    /// wins, and among the rest the smallest excess wins. Near ties prefer "lona agua". The band
    /// size comes from measurement, or from the section target when the band cannot be measured.
    /// </summary>
    void ElegirPanoLona(GameObject cubierta, PergolaHibridaBuilder.SeccionHueco? target)
    {
        if (cubierta == null) return;
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido) return;

        
        
        if (EsCubiertaArqueada(cubierta)) return;

        var panos = new List<Transform>();
        foreach (Transform t in cubierta.GetComponentsInChildren<Transform>(true))
        {
            string key = NormVariante(t.tag);
            if (key == "lona agua" || key == "lona agua 2") panos.Add(t);
        }
        if (panos.Count == 0) return; 

        float refX, refZ;
        if (MedirBandaXZ(cubierta, out Vector3 bMin, out Vector3 bMax))
        {
            refX = bMax.x - bMin.x;
            refZ = bMax.z - bMin.z;
        }
        else if (target.HasValue)
        {
            refX = target.Value.Ancho;
            refZ = target.Value.Prof;
        }
        else
        {
            Debug.LogWarning("PergolaHibrida: sin referencia para elegir el paño de lona — se conserva el estado de la escena");
            return;
        }
        if (refX < 0.05f || refZ < 0.05f) return;

        Transform mejor = null;
        float mejorExcesoMax = float.MaxValue;
        float mejorArea = -1f;
        bool mejorEsAgua1 = false;
        foreach (Transform pano in panos)
        {
            if (!MedirPanoLona(pano, cubierta, out Vector3 pMin, out Vector3 pMax)) continue;
            float pL = pMax.x - pMin.x, pW = pMax.z - pMin.z;
            if (pL < 0.05f || pW < 0.05f) continue;
            // The excess is the larger of the two size ratios. A 4.2×3.1 canvas on a 4×3 band
            // gives max(1.05, 1.033) = 1.05, which fits under 1.12.
            float exceso = Mathf.Max(pL / refX, pW / refZ);
            float area = pL * pW;
            bool esAgua1 = NormVariante(pano.tag) == "lona agua";
            bool cabe = exceso <= lonaExcesoMax;
            bool mejorCabe = mejorExcesoMax <= lonaExcesoMax;
            
            
            // Fitting canvases tie within 2% of area, and non-fitting ones tie within 0.02 of
            // excess.
            bool empate = cabe
                ? Mathf.Abs(area - mejorArea) <= 0.02f * Mathf.Max(area, mejorArea)
                : Mathf.Abs(exceso - mejorExcesoMax) <= 0.02f;
            
            
            
            
            bool esMejor = mejor == null
                ? true
                : cabe != mejorCabe
                    ? cabe
                    : empate
                        ? esAgua1 && !mejorEsAgua1
                        : cabe ? area > mejorArea : exceso < mejorExcesoMax;
            Debug.Log(string.Format("PergolaHibrida: paño '{0}' [{1}] {2:F2}×{3:F2} vs banda {4:F2}×{5:F2} ",
                      pano.name, pano.tag, pL, pW, refX, refZ) +
                      string.Format("(exceso {0:F2}, cabe={1})", exceso, cabe));
            if (esMejor)
            {
                mejor = pano;
                mejorExcesoMax = exceso;
                mejorArea = area;
                mejorEsAgua1 = esAgua1;
            }
        }
        if (mejor == null)
        {
            Debug.LogWarning("PergolaHibrida: ningún paño de lona medible — se conserva el estado de la escena");
            return;
        }

        
        
        
        // Zero-scaled ancestors of the winner, up to but not including the scene root, are set to
        // scale one so it shows.
        for (Transform n = mejor; n != null && n != cubierta.transform; n = n.parent)
            if (EscalaNula(n)) n.localScale = Vector3.one;
        // Every other transform whose tag is one of the canvas variants is hidden by zero scale.
        foreach (Transform t in cubierta.GetComponentsInChildren<Transform>(true))
        {
            if (t == mejor) continue;
            if (System.Array.IndexOf(VARIANTES_LONA, NormVariante(t.tag)) >= 0)
                t.localScale = Vector3.zero;
        }
        Debug.Log("PergolaHibrida: tela elegida '" + mejor.name + "' [" + mejor.tag + "] " +
                  string.Format("(exceso {0:F2}, banda {1:F2}×{2:F2})", mejorExcesoMax, refX, refZ));
    }

    
    
    /// <summary>
    /// Zero-scaled ancestors are set to one just for the bounds call and then put back, so a hidden
    /// variant is measured at its real size.
    /// </summary>
    bool MedirPanoLona(Transform pano, GameObject cubierta, out Vector3 min, out Vector3 max)
    {
        var quitados = new List<Transform>();
        var escalas = new List<Vector3>();
        for (Transform n = pano; n != null && n != cubierta.transform; n = n.parent)
        {
            if (EscalaNula(n))
            {
                quitados.Add(n);
                escalas.Add(n.localScale);
                n.localScale = Vector3.one;
            }
        }
        bool ok = GetComponent<PergolaHibridaBuilder>().BoundsLocalDeRoot(
            pano.gameObject, out min, out max, soloVisibles: true);
        for (int i = 0; i < quitados.Count; i++)
            quitados[i].localScale = escalas[i];
        return ok;
    }

    
    /// <summary>
    /// Direct children of the frame root named with the scene prefix or starting with "capa". Empty
    /// ones are skipped, so each returned entry has a first child. The list is empty when no frame
    /// is built.
    /// </summary>
    List<GameObject> CubiertasAnidadas()
    {
        var lista = new List<GameObject>();
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (!builder.ModeloConstruido) return lista;
        foreach (Transform t in builder.Root)
        {
            if (t.name.StartsWith(PREFIJO_CUBIERTA) || t.name.StartsWith("capa"))
            {
                
                if (t.childCount == 0) continue;
                lista.Add(t.gameObject);
            }
        }
        return lista;
    }

    
    GameObject CubiertaAnidada()
    {
        var lista = CubiertasAnidadas();
        return lista.Count > 0 ? lista[0] : null;
    }

    
    /// <summary>
    /// Clears every roof the builder made: fixed panel, glass unless it is kept, and animated
    /// panels. It also forgets a Galaxy registration and destroys the nested scenes, except design
    /// scenes when conservarEscenaDesign is set. The removals only take effect at frame end, so
    /// CubiertasAnidadas still lists them until then.
    /// </summary>
    void EliminarCubiertaAnterior(bool conservarVidrio = false, bool conservarEscenaDesign = false)
    {
        // A roof scene still downloading is cleared too: the new generation keeps it from being
        // nested, and the frame's layer is active again in place of the scene's. A design scene is
        // kept by the same rule as the nested ones below.
        var builder = GetComponent<PergolaHibridaBuilder>();
        var urtCapa = GetComponent<UserRotateTouch>();
        if (!(conservarEscenaDesign && _cubEscenaDesign))
        {
            _cubEscenaGen++;
            if (builder != null && builder.ModeloConstruido && urtCapa.CapaReservada(urtCapa.capaActiva))
            {
                urtCapa.SetProductoActivo(PRODUCT_ID);
                urtCapa.cambiarCapa(builder.Root.root.name);
            }
        }
        if (builder != null && builder.PanelFijoActivo)
            builder.EliminarPanelFijo();
        if (builder != null && builder.VidrioActivo && !conservarVidrio)
            builder.EliminarVidrio();
        if (builder != null && builder.CubiertaAnimadaActiva)
            builder.EliminarCubiertaAnimada();

        
        
        // Runs before the Destroy loop, while the nested scene's name still identifies the roof as
        // Galaxy.
        if (builder != null && builder.ModeloConstruido && CubiertaEsGalaxy())
            GetComponent<UserRotateTouch>().OlvidarGalaxy(builder.Root.root.name);

        
        
        
        foreach (GameObject cn in CubiertasAnidadas())
        {
            if (conservarEscenaDesign && EsCapaDesign(cn)) continue;   
            Debug.Log("PergolaHibrida: eliminando cubierta anterior " + cn.name);
            Destroy(cn);
        }
        // The open and close buttons and the beam-count button are hidden until a roof that needs
        // them is loaded again.
        MostrarBotonesTecho(false);

        
        GameObject btnViga = GameObject.Find(BTN_VIGAS_CUBIERTA);
        if (btnViga != null) btnViga.transform.localScale = Vector3.zero;
    }

    
    /// <summary>
    /// The open and close buttons show only for a Galaxy scene or an animated panel roof.
    /// </summary>
    public void RefrescarBotonesTecho()
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        MostrarBotonesTecho(CubiertaEsGalaxy() ||
                            (builder != null && builder.CubiertaAnimadaActiva));
    }

    
    
    public void MostrarBotonesTecho(bool mostrar)
    {
        GameObject btnAbre = GameObject.Find("btnAbre");
        GameObject btnCierra = GameObject.Find("btnCierra");
        if (btnAbre != null)  btnAbre.transform.localScale  = mostrar ? Vector3.one : Vector3.zero;
        if (btnCierra != null) btnCierra.transform.localScale = mostrar ? Vector3.one : Vector3.zero;
    }

    
    
    /// <summary>
    /// Both design variants count, because the arched product name also contains productoPergostar.
    /// </summary>
    bool EsCapaDesign(GameObject capa)
    {
        return capa.transform.childCount > 0 &&
               capa.transform.GetChild(0).name.Contains(productoPergostar);
    }

    
    
    /// <summary>
    /// Substrings tested against the nested scene's name to decide whether the enclosures option
    /// applies.
    /// </summary>
    static readonly string[] CUBIERTAS_CERRAMIENTO = { "syvitroIASO", "galaxy", "pergotek", "syvitrolite", "pergoslide", "design" };

    void RefrescarBotonCerramientos()
    {
        GameObject boton = GameObject.Find("btn_cerramientos");
        if (boton == null) return;
        // Shown only for one compatible nested scene, so a roof loaded by sections keeps the
        // button hidden.
        bool tiene = CubiertaConCerramientos(out _) && CubiertasAnidadas().Count == 1;
        boton.transform.localScale = tiene ? Vector3.one : Vector3.zero;
    }

    
    
    /// <summary>
    /// Only the first nested scene is checked, and its name is returned so opcionesCerramiento can
    /// use it.
    /// </summary>
    bool CubiertaConCerramientos(out string nombreProducto)
    {
        nombreProducto = null;
        GameObject cubierta = CubiertaAnidada();
        if (cubierta == null) return false;
        string nom = cubierta.transform.GetChild(0).name;
        foreach (string comp in CUBIERTAS_CERRAMIENTO)
            if (nom.Contains(comp)) { nombreProducto = nom; return true; }
        return false;
    }

    
    /// <summary>
    /// Opens the enclosure menu for the nested roof and hides the hybrid panel while it is open.
    /// </summary>
    public void AbrirCerramientosCubierta()
    {
        string producto;
        if (!CubiertaConCerramientos(out producto))
        {
            Debug.LogWarning("PergolaHibrida: no hay cubierta compatible con cerramientos");
            return;
        }
        var urt = GetComponent<UserRotateTouch>();
        urt.opcionesCerramiento(producto);

        GameObject panelHibrida = GameObject.Find("hibrida_multiopcion");
        if (panelHibrida != null)
            panelHibrida.transform.localScale = Vector3.zero; 
        urt.SetHibridaPanelAbierto(0);
        urt.activarMenu("cerramiento_dynamic");
    }

    string NombreEscenaCubierta()
    {
        GameObject cubierta = CubiertaAnidada();
        if (cubierta == null || cubierta.transform.childCount == 0) return null;
        return cubierta.transform.GetChild(0).name;
    }

    bool CubiertaEsPergostar()
    {
        return (NombreEscenaCubierta() ?? "").Contains("pergostar");
    }

    
    public bool CubiertaEsGalaxy()
    {
        return (NombreEscenaCubierta() ?? "").Contains(productoGalaxy);
    }

    
    /// <summary>
    /// True only when the given layer is the frame's root object and its nested scene is Galaxy.
    /// </summary>
    public bool CubiertaGalaxyEnCapa(string capa)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido) return false;
        if (builder.Root.root.name != capa) return false;
        return CubiertaEsGalaxy();
    }

    
    
    
    /// <summary>
    /// Names of the original water-slope buttons. The hybrid panel copies carry the same name with
    /// "_hib" added.
    /// </summary>
    internal static readonly string[] BOTONES_AGUAS = { "1aguas_btn", "2aguas_btn", "recto_btn", "recto2_btn" };

    /// <summary>
    /// Shown only for the non-arched design scene. After UserRotateTouch updates the originals,
    /// each hybrid copy takes its original's scale, which mirrors which buttons are visible.
    /// </summary>
    public void RefrescarPanelModoCubierta()
    {
        GameObject panel = GameObject.Find("modo_cubierta_hib");
        if (panel == null) return;
        string nom = NombreEscenaCubierta() ?? "";
        
        bool pergostar = nom.Contains("pergostar") && !nom.Contains("arqueado");
        panel.transform.localScale = pergostar ? Vector3.one : Vector3.zero;
        if (!pergostar) return;

        
        
        var urt = GetComponent<UserRotateTouch>();
        urt.SetNombreEscena(nom);
        urt.checkAguas();

        foreach (string baseName in BOTONES_AGUAS)
        {
            GameObject src = GameObject.Find(baseName);
            GameObject dst = GameObject.Find(baseName + "_hib");
            if (src != null && dst != null)
                dst.transform.localScale = src.transform.localScale;
        }
        GameObject aguasGrp = GameObject.Find("aguas_grp_hib");
        if (aguasGrp != null) aguasGrp.transform.localScale = Vector3.one;
    }

    
    
    
    
    
    public void RefrescarPanelApertura()
    {
        SyvitroGalaxyAperturaUI.RefrescarHib(CubiertaEsGalaxy());
    }

    
    /// <summary>
    /// RemoveAllListeners drops only listeners added from script, so Inspector-set actions stay.
    /// Each button then also refreshes this panel after the click.
    /// </summary>
    void WirarSyncModoCubierta()
    {
        GameObject panel = GameObject.Find("modo_cubierta_hib");
        if (panel == null) return;
        foreach (Button b in panel.GetComponentsInChildren<Button>(true))
        {
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(RefrescarPanelModoCubierta);
        }
    }

    
    
    /// <summary>
    /// True when the active layer is the frame's root or one of the nested scenes, as long as at
    /// least one scene is nested.
    /// </summary>
    public bool EsContextoCubiertaHibrida()
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (!builder.ModeloConstruido) return false;
        var cubis = CubiertasAnidadas();
        if (cubis.Count == 0) return false;
        var urt = GetComponent<UserRotateTouch>();
        if (builder.Root.root.name == urt.capaActiva) return true;
        foreach (GameObject cb in cubis)
            if (cb.name == urt.capaActiva) return true;
        return false;
    }

    
    
    /// <summary>
    /// Does nothing without a nested scene or when the requested shape is already loaded. It makes
    /// the frame's layer active before reloading the design scene in the other shape.
    /// </summary>
    public void CambiarArqueadoCubierta(bool arqueado)
    {
        string nom = NombreEscenaCubierta();
        if (nom == null) return;
        if (nom.Contains("arqueado") == arqueado) return; 
        var urt = GetComponent<UserRotateTouch>();
        var builder = GetComponent<PergolaHibridaBuilder>();
        urt.SetProductoActivo(PRODUCT_ID);
        urt.cambiarCapa(builder.Root.root.name);
        CargarCubiertaPergostar(arqueado ? productoPergostar + " arqueado" : productoPergostar);
    }

    
    public string productoCubierta = "syvitroIASO";   
    /// <summary>
    /// Per-axis calibration multipliers. AlinearCubierta applies them after converting the scene's
    /// scale into frame space.
    /// </summary>
    public Vector3 cubiertaFactorEscala = new Vector3(1.0013f, 0.8817f, 0.9873f);
    public Vector3 cubiertaOffsetLocal = new Vector3(0.0252f, 0f, -0.0199f);

    
    
    
    public string productoPergostar = "pergostar design";
    public Vector3 pergostarFactorEscala = new Vector3(0.9748f, 0.9811f, 0.9890f);
    public Vector3 pergostarOffsetLocal = new Vector3(0f, 0f, 0f);
    
    
    
    /// <summary>
    /// Meters added above the rear beam's bottom when AjustarAlturaBandaViga places the band, for
    /// the straight design scene.
    /// </summary>
    public float pergostarMargenBandaY = 0.013f;

    
    public float pergostarMargenBandaYArqueado = 0f;

    public float galaxyMargenBandaY = 0f;

    
    /// <summary>
    /// Largest allowed size ratio between a canvas and the band; 1.12 lets a canvas be up to 12%
    /// larger and still count as fitting.
    /// </summary>
    public float lonaExcesoMax = 1.12f;

    public string productoGalaxy = "syvitrogalaxy";   
    public Vector3 galaxyFactorEscala = new Vector3(1.0013f, 0.9811f, 0.9873f);
    public Vector3 galaxyOffsetLocal = new Vector3(0f, 0f, 0f);

    
    
    /// <summary>
    /// Upper limit in meters for the length requested from the Galaxy scene (see LargoEscena).
    /// </summary>
    public float galaxyLargoMaxEscena = 9f;

    /// <summary>
    /// Insets in meters used by CalcularTargetBandaSeccion: perimeter edges, the front edge of
    /// arched scenes, and each side of a section cut.
    /// </summary>
    public float seccionMargenPerimetral = 0.045f;
    public float seccionMargenDelanteraArqueado = 0.095f;
    public float seccionMargenDivisor = 0.03f;

    public bool cubiertaEscenaPorSeccion = true;
    public float seccionMinEscenaEje = 1f;
    /// <summary>
    /// Yaw in degrees for transversal section scenes. Its sign also picks the anchor edge in
    /// CargarCubiertaEscena.
    /// </summary>
    public float escenaRotYTransversal = 90f;

    
    
    const string PREFIJO_CUBIERTA = "cubierta_escena_";

    /// <summary>
    /// Generation counter bumped by each roof load and each clearing. Loads that see a newer value
    /// stop.
    /// </summary>
    int _cubEscenaGen;
    bool _cubEscenaDesign;

    /// <summary>
    /// Static, so names stay unique across every instance of this component.
    /// </summary>
    static int _cubiertaSeq = 0;

    
    /// <summary>
    /// Marks cloned intermediate beams, so they can be found and removed before new ones are
    /// placed.
    /// </summary>
    const string SUFIJO_VIGA_EXTRA = "_extra_";

    
    
    const string BTN_VIGAS_CUBIERTA = "btn_vigas_cubierta";

    
    
    /// <summary>
    /// Lists the six fixed colour buttons plus the runtime ones created before this one in
    /// GRUPO_COL_RUNTIME. For example, "col_estructura_rejilla" gets the six plus the frame button.
    /// </summary>
    static string[] HermanosDe(string yo)
    {
        var hermanos = new List<string>(GRUPO_COL_ESTRUCTURA);
        foreach (string h in GRUPO_COL_RUNTIME)
        {
            if (h == yo) break;
            hermanos.Add(h);
        }
        return hermanos.ToArray();
    }

    
    
    /// <summary>
    /// Clones the posts colour button, places it after the button named by tras or after the
    /// original, and leaves it hidden. Clicking it sets its mode, paints it red and paints its
    /// siblings white, and each sibling also paints it white when clicked. An existing button
    /// returns early, so this wiring happens only once.
    /// </summary>
    void CrearBotonColEstructura(string nombre, string etiqueta, string modo, string tras)
    {
        if (GameObject.Find(nombre) != null) return;
        GameObject original = GameObject.Find("col_estructura_postes");
        if (original == null) return;
        ButonColor bc = GetComponent<ButonColor>();
        if (bc == null)
        {
            Debug.LogWarning("PergolaHibrida: sin ButonColor para el botón " + etiqueta);
            return;
        }

        GameObject go = Instantiate(original, original.transform.parent, false);
        go.name = nombre;
        go.SetActive(true);
        GameObject pre = tras != null ? GameObject.Find(tras) : null;
        go.transform.SetSiblingIndex((pre != null ? pre.transform : original.transform).GetSiblingIndex() + 1);
        go.transform.localScale = Vector3.zero;
        Text label = go.GetComponentInChildren<Text>(true);
        if (label != null) label.text = etiqueta;

        Button b = go.GetComponent<Button>();
        if (b == null) return;
        string[] hermanos = HermanosDe(nombre);
        // A new event drops the listeners copied from the original by Instantiate, persistent ones
        // included.
        b.onClick = new Button.ButtonClickedEvent();
        b.onClick.AddListener(() => GetComponent<UserRotateTouch>().setColEstructura(modo));
        b.onClick.AddListener(() => bc.ColorBotonROJO(nombre));
        foreach (string hermano in hermanos)
        {
            string h = hermano;
            b.onClick.AddListener(() => bc.ColorBotonBLANCO(h));
        }
        foreach (string h in hermanos)
        {
            GameObject hg = GameObject.Find(h);
            Button hb = hg != null ? hg.GetComponent<Button>() : null;
            if (hb != null)
                hb.onClick.AddListener(() => bc.ColorBotonBLANCO(nombre));
            else
                Debug.LogWarning("PergolaHibrida: falta el botón del grupo col_estructura: " + h);
        }
        bc.ColorBotonBLANCO(nombre);
    }

    
    void CrearBotonColorMarcoSiFalta()
    {
        CrearBotonColEstructura(BTN_COL_MARCO, "MARCO", "marco", null);
    }

    /// <summary>
    /// Creates the frame colour button if needed and shows it only for the hybrid product.
    /// </summary>
    public void RefrescarBotonColorMarco(bool esHibrida)
    {
        
        CrearBotonColorMarcoSiFalta();
        GameObject b = GameObject.Find(BTN_COL_MARCO);
        if (b != null) b.transform.localScale = esHibrida ? ESCALA_COL_VISIBLE : Vector3.zero;
    }

    public const string BTN_COL_MARCO = "col_estructura_marco";

    public const string BTN_COL_REJILLA = "col_estructura_rejilla";

    public const string BTN_COL_MARCO_PANEL = "col_estructura_marco_panel";

    
    
    static readonly string[] GRUPO_COL_ESTRUCTURA = {
        "col_estructura_todo", "col_estructura_estructura", "col_estructura_cubierta",
        "col_estructura_cerramiento", "col_estructura_inox", "col_estructura_postes" };

    
    
    
    /// <summary>
    /// The order has to match creation order (frame, grid, panel frame), because HermanosDe stops
    /// at the calling button.
    /// </summary>
    static readonly string[] GRUPO_COL_RUNTIME = { BTN_COL_MARCO, BTN_COL_REJILLA, BTN_COL_MARCO_PANEL };

    static readonly Vector3 ESCALA_COL_VISIBLE = Vector3.one;

    /// <summary>
    /// Anchored X positions in the hybrid panel: the catalogue button goes at the first, and the
    /// roof and enclosure buttons move to the other two to make room.
    /// </summary>
    const float X_CAT_POSTE = -133.5f;
    const float X_BTN_CUBIERTA = -53.5f;
    const float X_BTN_CERRAMIENTOS = 76.5f;

    /// <summary>
    /// Clones the create-post button at the same height and size, at its own X position. Moving the
    /// other buttons and setting the icon run even when the button already exists.
    /// </summary>
    void CrearBotonCatalogoPostesSiFalta()
    {
        GameObject go = GameObject.Find(BTN_CATALOGO_POSTES);
        if (go == null)
        {
            GameObject original = GameObject.Find("btn_crear_poste");
            if (original == null)
            {
                Debug.LogWarning("PergolaHibrida: sin modelo para el botón CAT de postes");
                return;
            }
            go = Instantiate(original, original.transform.parent, false);
            go.name = BTN_CATALOGO_POSTES;
            go.SetActive(true);
            go.transform.localScale = original.transform.localScale;
            RectTransform rt = (RectTransform)go.transform;
            RectTransform rtOriginal = (RectTransform)original.transform;
            rt.sizeDelta = rtOriginal.sizeDelta;
            rt.anchoredPosition = new Vector2(X_CAT_POSTE, rtOriginal.anchoredPosition.y);
        }
        AbrirHuecoBotonCatalogo();
        PonerIconoBotonCatalogo(go);
    }

    
    
    static void AbrirHuecoBotonCatalogo()
    {
        MoverBotonPanelX("btn_cubierta", X_BTN_CUBIERTA);
        MoverBotonPanelX("btn_cerramientos", X_BTN_CERRAMIENTOS);
    }

    /// <summary>
    /// A button within 0.1 of the target X is left where it is.
    /// </summary>
    static void MoverBotonPanelX(string nombre, float x)
    {
        GameObject go = GameObject.Find(nombre);
        if (go == null) return;
        RectTransform rt = go.transform as RectTransform;
        if (rt == null || Mathf.Abs(rt.anchoredPosition.x - x) < 0.1f) return;
        rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
    }

    const string ICONO_CATALOGO_POSTE = "51";

    
    
    /// <summary>
    /// Uses the sprite as the icon and blanks the label when both the sprite and an icon renderer
    /// exist. Otherwise it falls back to the text "CAT", sized between 8 and the label's font size.
    /// </summary>
    void PonerIconoBotonCatalogo(GameObject go)
    {
        Text label = go.GetComponentInChildren<Text>(true);
        Transform icon = go.transform.Find("icon_btn");
        SpriteRenderer sr = icon != null ? icon.GetComponent<SpriteRenderer>() : null;
        Sprite sprite = BuscarSpriteCargado(ICONO_CATALOGO_POSTE);

        if (sr != null && sprite != null)
        {
            sr.sprite = sprite;
            icon.gameObject.SetActive(true);
            AjustarTamanoIcono(icon, sr);
            if (label != null) label.text = "";
            return;
        }

        
        if (label != null)
        {
            label.text = "CAT";
            label.resizeTextForBestFit = true;
            label.resizeTextMinSize = 8;
            label.resizeTextMaxSize = label.fontSize;
        }
        Debug.LogWarning("PergolaHibrida: sin sprite '" + ICONO_CATALOGO_POSTE +
                         "' para el botón del catálogo — se usa el label CAT");
    }

    
    /// <summary>
    /// Matches the icon's height to the select-post button's icon. A 0.4 height against a 0.5
    /// reference scales it by 1.25.
    /// </summary>
    void AjustarTamanoIcono(Transform icon, SpriteRenderer sr)
    {
        GameObject post = GameObject.Find("btn_sel_poste");
        Transform postIcon = post != null ? post.transform.Find("icon_btn") : null;
        SpriteRenderer postSr = postIcon != null ? postIcon.GetComponent<SpriteRenderer>() : null;
        if (postSr == null || postSr.sprite == null) return;
        float h = postSr.bounds.size.y;
        float myH = sr.bounds.size.y;
        if (h <= 0f || myH <= 0f) return;
        icon.localScale *= h / myH;
    }

    /// <summary>
    /// Tries Resources.Load first, then searches every Sprite already loaded in memory for one with
    /// this exact name.
    /// </summary>
    static Sprite BuscarSpriteCargado(string nombre)
    {
        Sprite s = Resources.Load<Sprite>(nombre);
        if (s != null) return s;
        foreach (Sprite sp in Resources.FindObjectsOfTypeAll<Sprite>())
            if (sp != null && sp.name == nombre) return sp;
        return null;
    }

    
    
    public const string BTN_SIN_CUBIERTA = "btn_cubierta_sin";

    
    
    
    
    /// <summary>
    /// Clones the Syvitro roof button as the first entry of its parent, keeping the original's
    /// scale. WirarBotones sets its label and action.
    /// </summary>
    void CrearBotonSinCubiertaSiFalta()
    {
        if (GameObject.Find(BTN_SIN_CUBIERTA) != null) return;
        GameObject original = GameObject.Find("btn_cubierta_syvitro");
        if (original == null)
        {
            Debug.LogWarning("PergolaHibrida: sin modelo para el botón SIN CUBIERTA");
            return;
        }
        GameObject go = Instantiate(original, original.transform.parent, false);
        go.name = BTN_SIN_CUBIERTA;
        go.SetActive(true);
        go.transform.SetSiblingIndex(0);
        go.transform.localScale = original.transform.localScale;
    }

    

    
    /// <summary>
    /// Clones the enclosures button into the hybrid panel with centred anchors, a fixed size and a
    /// fixed position, and stretches every child over it. It starts hidden until
    /// RefrescarBotonVigasCubierta shows it.
    /// </summary>
    void CrearBotonVigasCubiertaSiFalta()
    {
        if (GameObject.Find(BTN_VIGAS_CUBIERTA) != null) return;
        GameObject pnl = GameObject.Find("hibrida_multiopcion");
        GameObject original = GameObject.Find("btn_cerramientos");
        if (pnl == null || original == null) return;

        GameObject go = Instantiate(original, pnl.transform, false);
        go.name = BTN_VIGAS_CUBIERTA;
        go.SetActive(true);

        
        RectTransform rt = (RectTransform)go.transform;
        rt.pivot = rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(150f, 30f);
        rt.anchoredPosition = new Vector2(-270f, -110f);

        foreach (RectTransform child in go.GetComponentsInChildren<RectTransform>(true))
        {
            if (child == rt) continue;
            child.anchorMin = Vector2.zero; child.anchorMax = Vector2.one;
            child.offsetMin = Vector2.zero; child.offsetMax = Vector2.zero;
        }
        go.transform.localScale = Vector3.zero;   
    }

    
    /// <summary>
    /// Current intermediate-beam count. CargarCubiertaEscena resets it for each load, and the beam
    /// button cycles it.
    /// </summary>
    int _vigasIntermedias = 1;

    
    
    
    
    
    /// <summary>
    /// Scenes whose length is at least this many meters start with the maximum beam count.
    /// </summary>
    public float vigasIntermediasLargoMin = 10f;
    public int vigasIntermediasN = 3;

    
    
    
    
    /// <summary>
    /// Never below 2, so cycling always offers more than one beam.
    /// </summary>
    int VigasIntermediasMax => Mathf.Max(2, vigasIntermediasN);

    
    
    /// <summary>
    /// First direct child of "fijo" whose name starts with "Aluminio_" (case-sensitive here) and is
    /// not a clone.
    /// </summary>
    static Transform BuscarVigaIntermedia(GameObject capa)
    {
        Transform fijo = capa == null ? null : BuscarNodoFijo(capa.transform);
        if (fijo == null) return null;
        foreach (Transform t in fijo)
            if (t.name.StartsWith("Aluminio_", System.StringComparison.Ordinal)
                && !t.name.Contains(SUFIJO_VIGA_EXTRA))
                return t;
        return null;
    }

    
    
    
    
    
    
    
    
    /// <summary>
    /// Spreads n copies of the design scene's intermediate beam evenly across the aluminium band.
    /// The original beam keeps the slot nearest its position, and clones fill the rest. Non-design
    /// scenes, a missing beam, a band under 0.5 m or an unbuilt frame leave the scene unchanged
    /// once the old clones are removed.
    /// </summary>
    void AplicarVigasIntermedias(GameObject capa, int n)
    {
        if (capa == null || !EsCapaDesign(capa)) return;
        Transform fijo = BuscarNodoFijo(capa.transform);
        if (fijo == null) return;

        var viejas = new List<Transform>();
        foreach (Transform t in fijo)
            if (t.name.Contains(SUFIJO_VIGA_EXTRA)) viejas.Add(t);
        foreach (Transform t in viejas)
        {
            // Destroy only takes effect at the end of the frame, so the old clones are also
            // deactivated right away.
            t.gameObject.SetActive(false);
            Destroy(t.gameObject);
        }

        var vig = BuscarVigaIntermedia(capa);
        if (vig == null) return;
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null || !builder.ModeloConstruido) return;
        Transform marco = builder.Root;

        
        if (!builder.BoundsLocalDeRoot(vig.gameObject, out Vector3 vMin, out Vector3 vMax,
                                       soloVisibles: true)) return;

        
        if (!MedirBandaXZ(capa, out Vector3 bMin, out Vector3 bMax)) return;

        
        
        
        
        // A beam longer along Z is spread along X, and otherwise along Z.
        bool lon = (vMax.z - vMin.z) >= (vMax.x - vMin.x);
        Vector3 dir = lon ? Vector3.right : Vector3.forward;
        float span = lon ? (bMax.x - bMin.x) : (bMax.z - bMin.z);
        float bandaCentro = lon ? (bMin.x + bMax.x) * 0.5f : (bMin.z + bMax.z) * 0.5f;
        float vigaCentro = lon ? (vMin.x + vMax.x) * 0.5f : (vMin.z + vMax.z) * 0.5f;
        if (span < 0.5f) return;

        n = Mathf.Clamp(n, 1, VigasIntermediasMax);
        
        
        var posTarget = new float[n];
        // The slots split the span into n+1 equal gaps. With span 8, centre 0 and n 3, the beams
        // land at -2, 0 and 2.
        for (int k = 0; k < n; k++) posTarget[k] = bandaCentro + span * ((k + 1f) / (n + 1f) - 0.5f);

        
        // On a tie the lower index is kept.
        int idx0 = 0;
        for (int k = 1; k < n; k++)
            if (Mathf.Abs(posTarget[k] - vigaCentro) < Mathf.Abs(posTarget[idx0] - vigaCentro)) idx0 = k;

        
        var vigas = new Transform[n];
        for (int k = 0; k < n; k++)
        {
            if (k == idx0) { vigas[k] = vig; continue; }
            GameObject clon = Instantiate(vig.gameObject, vig.parent, false);
            clon.name = vig.name + SUFIJO_VIGA_EXTRA + k;
            clon.SetActive(true);
            vigas[k] = clon.transform;
        }

        
        
        
        for (int k = 0; k < n; k++)
        {
            float delta = posTarget[k] - vigaCentro;
            // The offset is in frame space. It goes to world space and then into the beam's parent
            // space, so any scale in between is accounted for.
            vigas[k].localPosition += vigas[k].parent.InverseTransformVector(marco.TransformVector(dir * delta));
        }
        Debug.Log(string.Format("PergolaHibrida: vigas intermedias de {0} → {1} ",
                  capa.name, n) + string.Format("(eje {0}, span {1:F3} m, centro {2:F3})",
                  lon ? "X" : "Z", span, bandaCentro));
    }

    
    
    public void CiclarVigasIntermediasCubierta()
    {
        // Cycles 1, 2, …, max and back to 1. With the defaults that is 1→2→3→1.
        _vigasIntermedias = (_vigasIntermedias % VigasIntermediasMax) + 1;
        foreach (GameObject cubierta in CubiertasAnidadas())
            AplicarVigasIntermedias(cubierta, _vigasIntermedias);
        RefrescarBotonVigasCubierta();
    }

    /// <summary>
    /// Shown only when a nested design scene has an intermediate beam, and labelled with the
    /// current count.
    /// </summary>
    void RefrescarBotonVigasCubierta()
    {
        GameObject btn = GameObject.Find(BTN_VIGAS_CUBIERTA);
        if (btn == null) return;
        bool tiene = false;
        foreach (GameObject cubierta in CubiertasAnidadas())
            if (EsCapaDesign(cubierta) && BuscarVigaIntermedia(cubierta) != null) { tiene = true; break; }
        btn.transform.localScale = tiene ? Vector3.one : Vector3.zero;
        if (!tiene) return;
        RefrescarLabelBtn(BTN_VIGAS_CUBIERTA,
                          _vigasIntermedias == 1 ? "1 VIGA" : _vigasIntermedias + " VIGAS");
    }

    
    public void AbrirPanelRejilla()
    {
        PergolaHibridaRejillaUI.Abrir(this);
    }

    
    public void ToggleRejilla()
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null) return;
        builder.SetRejillaActiva(!builder.RejillaActiva);
    }

    
    /// <summary>
    /// A non-negative axis changes the length count and a negative one the width count, neither
    /// going below 0. A grid that was off is switched on once either count is above 0.
    /// </summary>
    public void AjustarRejilla(int eje, int delta)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null) return;
        int l = builder.RejillaNLargo, a = builder.RejillaNAncho;
        if (eje >= 0) l = Mathf.Max(0, l + delta); else a = Mathf.Max(0, a + delta);
        builder.SetRejillaConteo(l, a);
        
        if (!builder.RejillaActiva && builder.RejillaNLargo + builder.RejillaNAncho > 0)
            builder.SetRejillaActiva(true);
    }

    
    /// <summary>
    /// Turns an absolute value into a delta, so current length 2 with value 5 adds 3.
    /// </summary>
    public void FijarRejilla(int eje, int valor)
    {
        var builder = GetComponent<PergolaHibridaBuilder>();
        if (builder == null) return;
        int l = builder.RejillaNLargo, a = builder.RejillaNAncho;
        AjustarRejilla(eje, eje >= 0 ? valor - l : valor - a);
    }

    
    /// <summary>
    /// The frame button is created first, because this one is placed after it and registers with
    /// it.
    /// </summary>
    void CrearBotonColorRejillaSiFalta()
    {
        
        CrearBotonColorMarcoSiFalta();
        CrearBotonColEstructura(BTN_COL_REJILLA, "REJILLA", "rejilla", BTN_COL_MARCO);
    }

    void CrearBotonColorMarcoPanelSiFalta()
    {
        
        CrearBotonColorRejillaSiFalta();
        CrearBotonColEstructura(BTN_COL_MARCO_PANEL, "MARCO PANEL", "marcopanel", BTN_COL_REJILLA);
    }

    
    /// <summary>
    /// Shown only for the hybrid product with a built frame whose panel has a frame.
    /// </summary>
    public void RefrescarBotonColorMarcoPanel(bool esHibrida)
    {
        CrearBotonColorMarcoPanelSiFalta();
        var builder = GetComponent<PergolaHibridaBuilder>();
        MostrarBotonColEstructura(BTN_COL_MARCO_PANEL,
            esHibrida && builder != null && builder.ModeloConstruido && builder.PanelConMarco);
    }

    public void RefrescarBotonColorMarcoPanel()
    {
        var urt = GetComponent<UserRotateTouch>();
        RefrescarBotonColorMarcoPanel(urt != null && urt.ProductoActivo.StartsWith(PRODUCT_ID));
    }

    public void RefrescarBotonColorRejilla(bool esHibrida)
    {
        CrearBotonColorRejillaSiFalta();
        
        
        
        var builder = GetComponent<PergolaHibridaBuilder>();
        bool visible = esHibrida && builder != null && builder.ModeloConstruido
                       && builder.RejillaActiva;
        if (!MostrarBotonColEstructura(BTN_COL_REJILLA, visible) || visible) return;
        var urt = GetComponent<UserRotateTouch>();
        var bc = GetComponent<ButonColor>();
        if (urt == null || bc == null || urt.ColEstructuraActivo != "rejilla") return;
        urt.setColEstructura("todo");
        bc.ColorBotonBLANCO(BTN_COL_REJILLA);
        bc.ColorBotonROJO("col_estructura_todo");
    }

    public void RefrescarBotonColorRejilla()
    {
        var urt = GetComponent<UserRotateTouch>();
        RefrescarBotonColorRejilla(urt != null && urt.ProductoActivo.StartsWith(PRODUCT_ID));
    }

    
    
    
    /// <summary>
    /// Hidden buttons also ignore layout, so they leave no gap. A LayoutElement is added when
    /// missing. Returns false when the button is not found.
    /// </summary>
    bool MostrarBotonColEstructura(string nombre, bool visible)
    {
        GameObject b = GameObject.Find(nombre);
        if (b == null) return false;
        b.transform.localScale = visible ? ESCALA_COL_VISIBLE : Vector3.zero;
        LayoutElement le = b.GetComponent<LayoutElement>();
        if (le == null) le = b.AddComponent<LayoutElement>();
        le.ignoreLayout = !visible;
        return true;
    }

    
    /// <summary>
    /// Runtime buttons are created before their WirarBtn call, because that call finds them by
    /// name. Labels for the beam and pergoframe buttons come from the builder's current state.
    /// </summary>
    public void WirarBotones()
    {
        WirarBtn("btn_tipo_gazebo", "GAZEBO", () => CambiarTipoHibrida("_gazebo"));
        WirarBtn("btn_tipo_postes", "POSTES", () => CambiarTipoHibrida("_postes"));
        WirarBtn("btn_tipo_entremuros", "ENTRE MUROS", () => CambiarTipoHibrida("_entremuros"));
        WirarBtn("btn_tipo_tensor", "TENSOR", () => CambiarTipoHibrida("_tensor"));
        WirarBtn("btn_pos_bajo", "BAJO VIGA", () => CambiarPosicionPoste((int)PergolaHibridaBuilder.PosicionPoste.BajoViga));
        WirarBtn("btn_pos_atravez", "A TRAVÉS", () => CambiarPosicionPoste((int)PergolaHibridaBuilder.PosicionPoste.AtravezViga));
        WirarBtn("btn_pos_lateral", "LATERAL", () => CambiarPosicionPoste((int)PergolaHibridaBuilder.PosicionPoste.Lateral));
        WirarBtn("btn_pos_lateral_inv", "LATERAL INV", () => CambiarPosicionPoste((int)PergolaHibridaBuilder.PosicionPoste.LateralInv));
        WirarBtn("btn_portico_si", "SÍ", () => CambiarPortico(true));
        WirarBtn("btn_portico_no", "NO", () => CambiarPortico(false));
        WirarBtn("btn_sel_poste", null, () => SeleccionarPosteHibrida());
        WirarBtn("btn_borrar_poste", null, () => BorrarPosteHibrida());
        WirarBtn("btn_copiar_poste", null, () => CopiarPosteHibrida());
        WirarBtn("btn_crear_poste", null, () => CrearPosteHibrida());
        CrearBotonCatalogoPostesSiFalta();
        WirarBtn(BTN_CATALOGO_POSTES, null, () => AbrirCatalogoPostes());
        var builderVig = GetComponent<PergolaHibridaBuilder>();
        WirarBtn("btn_switch_viga", builderVig.VigaSwitchNombre, () => SwitchVigaDir(1));
        WirarBtn("btn_viga_ant", "-", () => SwitchVigaDir(-1));
        WirarBtn("btn_viga_sig", "+", () => SwitchVigaDir(1));
        WirarBtn("btn_pergoframe_doble", builderVig.PergoframeModoNombre, () => CiclarPergoframeDir(1));
        WirarBtn("btn_pergoframe_ant", "-", () => CiclarPergoframeDir(-1));
        WirarBtn("btn_pergoframe_sig", "+", () => CiclarPergoframeDir(1));
        WirarBtn("btn_cubierta", "CUBIERTA", () => ToggleCubiertaPanel());
        
        CrearBotonSinCubiertaSiFalta();
        WirarBtn(BTN_SIN_CUBIERTA, "SIN CUBIERTA", () => SeleccionarSinCubierta());
        WirarBtn("btn_cubierta_syvitro", "SYVITRO", () => SeleccionarCubiertaSyvitro());
        WirarBtn("btn_cubierta_galaxy", "SYVITRO GALAXY", () => SeleccionarCubiertaGalaxy());
        WirarBtn("btn_cubierta_pergostar", "DESIGN", () => SeleccionarCubiertaPergostar());
        WirarBtn("btn_cubierta_design_arq", "DESIGN ARQUEADO", () => SeleccionarCubiertaDesignArqueado());
        WirarBtn("btn_cubierta_panel_3", "FIJA 3\"", () => SeleccionarCubiertaPanelFijo(0));
        WirarBtn("btn_cubierta_panel_4", "FIJA 4\"", () => SeleccionarCubiertaPanelFijo(1));
        WirarBtn("btn_cubierta_panel_6", "FIJA 6\"", () => SeleccionarCubiertaPanelFijo(2));
        WirarBtn("btn_cubierta_vidrio", "VIDRIO", () => SeleccionarCubiertaVidrio());
        WirarBtn("btn_cubierta_animada", "PANEL 8 CENTRO", () => SeleccionarCubiertaAnimada(0));
        WirarBtn("btn_cubierta_animada_centro_6", "PANEL 6 CENTRO", () => SeleccionarCubiertaAnimada(2));
        WirarBtn("btn_cubierta_animada_centro_4", "PANEL 4 CENTRO", () => SeleccionarCubiertaAnimada(3));
        WirarBtn("btn_cubierta_animada_lateral", "PANEL 5 LATERAL", () => SeleccionarCubiertaAnimada(1));
        WirarBtn("btn_cubierta_animada_lateral_4", "PANEL 4 LATERAL", () => SeleccionarCubiertaAnimada(4));
        WirarBtn("btn_cubierta_animada_lateral_3", "PANEL 3 LATERAL", () => SeleccionarCubiertaAnimada(5));
        WirarBtn("btn_cubierta_animada_lateral_2", "PANEL 2 LATERAL", () => SeleccionarCubiertaAnimada(6));
        WirarBtn("btn_cubierta_animada_doble_centro_8", "PANEL DOBLE 8 CENTRO", () => SeleccionarCubiertaAnimada(7));
        WirarBtn("btn_cubierta_animada_doble_lateral_4", "PANEL DOBLE 4 LATERAL", () => SeleccionarCubiertaAnimada(8));
        WirarBtn("btn_cubierta_animada_doble_lateral_6", "PANEL DOBLE 6 LATERAL", () => SeleccionarCubiertaAnimada(9));
        WirarBtn("btn_cubierta_cerrar", "CERRAR", () => CerrarCubiertaPanel());
        WirarBtn("btn_cerramientos", "CERRAMIENTOS", () => AbrirCerramientosCubierta());
        RefrescarBotonCerramientos();
        RefrescarPanelModoCubierta();
        WirarSyncModoCubierta();
        RefrescarPanelApertura();
        RefrescarBotonesTecho();
        CrearBotonVigasCubiertaSiFalta();
        WirarBtn(BTN_VIGAS_CUBIERTA, "1 VIGA", () => CiclarVigasIntermediasCubierta());
        RefrescarBotonVigasCubierta();
        
        
        
        PergolaHibridaRejillaUI.CrearSiFalta(this);
    }

    /// <summary>
    /// A missing button only logs a warning. A null label keeps the existing text. The click event
    /// is replaced, so earlier and Inspector-set actions are dropped.
    /// </summary>
    void WirarBtn(string nombre, string label, UnityEngine.Events.UnityAction accion)
    {
        GameObject go = GameObject.Find(nombre);
        if (go == null)
        {
            Debug.LogWarning("PergolaHibrida: botón no encontrado: " + nombre);
            return;
        }
        if (label != null)
        {
            Text t = go.GetComponentInChildren<Text>(true);
            if (t != null) t.text = label;
        }
        Button b = go.GetComponent<Button>();
        if (b == null) return;
        b.onClick = new Button.ButtonClickedEvent();   
        b.onClick.AddListener(accion);
    }

    /// <summary>
    /// A null label or a missing button leaves the text unchanged.
    /// </summary>
    void RefrescarLabelBtn(string nombre, string label)
    {
        if (label == null) return;
        GameObject go = GameObject.Find(nombre);
        if (go == null) return;
        Text t = go.GetComponentInChildren<Text>(true);
        if (t != null) t.text = label;
    }
}
