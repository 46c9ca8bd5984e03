/*
 * Creates, shows and synchronizes the two copies of the opening-mode panel and turns the dropdown
 * choice into a SyvitroGalaxyApertura mode. Construir clones the source once per copy, renames its
 * dropdown and text children, destroys its buttons and leaves the clone hidden at zero scale.
 * Refrescar and RefrescarHib show a copy, building it on demand, or hide it. The mode lives in the
 * static modoPorDefecto and in the components chosen by ComponentesObjetivo; AlCambiarModo writes
 * both, and Sincronizar copies it back into each dropdown without firing events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// ============================================================================
// SyvitroGalaxyAperturaUI.cs — Panel "Apertura" multiopción para el Galaxy
// ----------------------------------------------------------------------------
// Ofrece un dropdown con dos modos de apertura (lateral y central). El panel
// se clona de luzdia_multiopcion bajo "multiopcion" y, para las híbridas,
// bajo "hibrida_multiopcion".
// ============================================================================

public static class SyvitroGalaxyAperturaUI
{
    public const string NOMBRE_PANEL = "apertura_multiopcion";
    public const string NOMBRE_DROPDOWN = "tipo_apertura";
    public const string NOMBRE_HEADER = "apertura_txt";
    /// <summary>
    /// The hybrid copy appends this suffix to the panel, dropdown and header names, so each copy is
    /// found by name on its own.
    /// </summary>
    public const string SUFIJO_HIB = "_hib";

    private const string FUENTE = "luzdia_multiopcion";
    private const string PADRE = "multiopcion";
    private const string PADRE_HIB = "hibrida_multiopcion";

    // Colocación por defecto del panel y de su cabecera.
    public static Vector2 posicion = new Vector2(-265.1f, -78.6f);
    public static Vector2 offsetHeader = new Vector2(73f, 50.7f);
    public static string EtiquetaHeader = "APERTURA";

    // Colocación en el panel híbrido.
    public static Vector2 posicionHib = new Vector2(205.25f, -50.5f);
    public static Vector2 offsetHeaderHib = new Vector2(36.75f, 65.9f);

    // Leer siempre por índice.
    public static readonly string[] Etiquetas = { "LATERAL", "CENTRAL" };

    public static GameObject CrearSiFalta()
    {
        return Construir(PADRE, "", posicion, offsetHeader, false);
    }

    public static GameObject CrearHibSiFalta()
    {
        return Construir(PADRE_HIB, SUFIJO_HIB, posicionHib, offsetHeaderHib, true);
    }

    /// <summary>
    /// Idempotent by name: an existing panel is returned as is, and null is returned, with a
    /// warning, when the parent or the source is missing.
    /// </summary>
    static GameObject Construir(string nombrePadre, string sufijo, Vector2 pos, Vector2 posHeader, bool estiloHdrPanel)
    {
        string rutaPanel = NOMBRE_PANEL + sufijo;
        GameObject existente = GameObject.Find(rutaPanel);
        if (existente != null) return existente;

        GameObject padre = GameObject.Find(nombrePadre);
        GameObject fuente = GameObject.Find(FUENTE);
        if (padre == null || fuente == null)
        {
            Debug.LogWarning("[GalaxyAperturaUI] falta '" +
                (padre == null ? nombrePadre : FUENTE) + "': no se crea " + rutaPanel + ".");
            return null;
        }

        // The clone then takes the source's anchors, pivot and size, and its position is set to
        // pos.
        GameObject panel = GameObject.Instantiate(fuente, padre.transform);
        panel.name = rutaPanel;

        RectTransform rtFuente = fuente.GetComponent<RectTransform>();
        RectTransform rtPanel = panel.GetComponent<RectTransform>();
        if (rtFuente != null && rtPanel != null)
        {
            rtPanel.anchorMin = rtFuente.anchorMin;
            rtPanel.anchorMax = rtFuente.anchorMax;
            rtPanel.pivot = rtFuente.pivot;
            rtPanel.sizeDelta = rtFuente.sizeDelta;
            rtPanel.anchoredPosition = pos;
        }

        // The loop below renames and destroys children, so it walks this snapshot instead of the
        // live transform.
        List<Transform> hijos = new List<Transform>();
        foreach (Transform c in panel.transform) hijos.Add(c);
        Dropdown dd = null;
        // Only direct children are checked, in this order: Dropdown, then Button, then Text, so a
        // child with several of these is handled by the first match. If several children carry a
        // Dropdown, dd ends up as the last one.
        foreach (Transform hijo in hijos)
        {
            Dropdown ddHijo = hijo.GetComponent<Dropdown>();
            if (ddHijo != null)
            {
                hijo.name = NOMBRE_DROPDOWN + sufijo;
                dd = ddHijo;
                continue;
            }

            Button btnHijo = hijo.GetComponent<Button>();
            if (btnHijo != null)
            {
                // Los botones del clon se descartan.
                hijo.name = rutaPanel + "_descartado";
                // Object.Destroy takes effect at the end of the frame, so the renamed child stays
                // in the hierarchy until then.
                Object.Destroy(hijo.gameObject);
                continue;
            }

            Text txt = hijo.GetComponent<Text>();
            if (txt != null)
            {
                hijo.name = NOMBRE_HEADER + sufijo;
                txt.text = EtiquetaHeader;
                RectTransform rtH = hijo.GetComponent<RectTransform>();
                if (rtH != null) rtH.anchoredPosition = posHeader;
                if (estiloHdrPanel)
                {
                    // Cabecera en negrita centrada.
                    txt.fontStyle = FontStyle.Bold;
                    txt.alignment = TextAnchor.MiddleCenter;
                }
                // With raycasts off, clicks pass through the header text.
                txt.raycastTarget = false;
            }
        }

        // A clone without a dropdown is returned with no options and no listener.
        if (dd == null)
        {
            Debug.LogWarning("[GalaxyAperturaUI] el clon de '" + FUENTE +
                "' no trae Dropdown.");
            return panel;
        }

        // Se descartan los eventos que traía el clon; solo queda nuestro
        // cambio de modo.
        dd.onValueChanged = new Dropdown.DropdownEvent();
        dd.ClearOptions();
        dd.AddOptions(new List<string>(Etiquetas));
        // The cast requires each mode's value to equal its label's index in Etiquetas.
        dd.SetValueWithoutNotify((int)SyvitroGalaxyApertura.modoPorDefecto);
        dd.RefreshShownValue();
        // The listener is added only after the initial value is set, so building the panel never
        // runs AlCambiarModo.
        dd.onValueChanged.AddListener(AlCambiarModo);

        // Zero scale keeps the panel active, so GameObject.Find in Construir, Mostrar and
        // SincronizarPanel can still locate it.
        panel.transform.localScale = Vector3.zero; // oculto hasta que toque Galaxy
        return panel;
    }

    public static void Refrescar(string producto)
    {
        // string.Contains is case-sensitive here: only names containing lowercase "galaxy" show
        // the panel; null or empty hides it.
        bool esGalaxy = !string.IsNullOrEmpty(producto) && producto.Contains("galaxy");
        Mostrar("", esGalaxy);
    }

    public static void RefrescarHib(bool mostrar)
    {
        Mostrar(SUFIJO_HIB, mostrar);
    }

    /// <summary>
    /// Showing builds the panel if needed and then syncs both dropdowns; hiding only looks the
    /// panel up, so it never creates one.
    /// </summary>
    static void Mostrar(string sufijo, bool visible)
    {
        GameObject panel = visible
            ? (sufijo == SUFIJO_HIB ? CrearHibSiFalta() : CrearSiFalta())
            : GameObject.Find(NOMBRE_PANEL + sufijo);
        if (panel == null) return;

        panel.transform.localScale = visible ? Vector3.one : Vector3.zero;
        if (visible) Sincronizar();
    }

    /// <summary>
    /// The shown mode comes from the first targeted component, or the static default when there is
    /// none; both copies get the same value, and a missing panel or dropdown is skipped.
    /// </summary>
    public static void Sincronizar()
    {
        var modo = SyvitroGalaxyApertura.modoPorDefecto;
        var comps = ComponentesObjetivo();
        if (comps.Length > 0) modo = comps[0].modo;
        SincronizarPanel("", modo);
        SincronizarPanel(SUFIJO_HIB, modo);
    }

    static void SincronizarPanel(string sufijo, SyvitroGalaxyApertura.ModoApertura modo)
    {
        GameObject panel = GameObject.Find(NOMBRE_PANEL + sufijo);
        if (panel == null) return;
        var t = panel.transform.Find(NOMBRE_DROPDOWN + sufijo);
        if (t == null) return;
        Dropdown dd = t.GetComponent<Dropdown>();
        if (dd == null) return;
        dd.SetValueWithoutNotify((int)modo);
        dd.RefreshShownValue();
    }

    static void AlCambiarModo(int valor)
    {
        // Any index other than Central's maps to Lateral.
        var modo = valor == (int)SyvitroGalaxyApertura.ModoApertura.Central
            ? SyvitroGalaxyApertura.ModoApertura.Central
            : SyvitroGalaxyApertura.ModoApertura.Lateral;
        SyvitroGalaxyApertura.modoPorDefecto = modo;

        // Se aplica a los componentes de la raíz activa o, si no hay, a todos
        // los de la escena.
        var comps = ComponentesObjetivo();
        foreach (var p in comps) p.modo = modo;
        // Resyncing pushes the new mode into the other copy too, keeping the main and hybrid
        // dropdowns in step.
        Sincronizar();

        Debug.Log("[GalaxyAperturaUI] modo " + modo + " aplicado a " + comps.Length + " cubierta(s) galaxy.");
    }

    static SyvitroGalaxyApertura[] ComponentesObjetivo()
    {
        // Primero los de la raíz activa; si no hay, todos los de la escena.
        GameObject activa = RaizActiva();
        if (activa != null)
        {
            // The true argument includes inactive children, so hidden covers under the active root
            // are targeted as well.
            var enRaiz = activa.GetComponentsInChildren<SyvitroGalaxyApertura>(true);
            if (enRaiz.Length > 0) return enRaiz;
        }
        // With FindObjectsSortMode.None the order is unspecified, so which component Sincronizar
        // reads first is not fixed.
        return Object.FindObjectsByType<SyvitroGalaxyApertura>(FindObjectsSortMode.None);
    }

    // Raíz del producto activo; null si no hay.
    static GameObject RaizActiva()
    {
        // The active root is resolved by name: the capaActiva string of whichever UserRotateTouch
        // is found is passed to GameObject.Find.
        var drag = Object.FindAnyObjectByType<UserRotateTouch>();
        if (drag == null || string.IsNullOrEmpty(drag.capaActiva)) return null;
        return GameObject.Find(drag.capaActiva);
    }
}
