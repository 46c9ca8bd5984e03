/*
 * Builds on demand a Unity UI panel for setting how many grid profiles run along each of two axes
 * of a hybrid pergola, plus a button that opens it, all under the "hibrida_multiopcion" object.
 * Objects are never held as references: every writer looks its target up by name with
 * GameObject.Find and does nothing if it is absent. Buttons are clones of an existing template
 * button, whose Text font and colour also set the style for the panel's own labels. Each button or
 * field action calls the controller and then Refrescar, which copies counts and the active flag
 * from the PergolaHibridaBuilder back into the field texts and button labels.
 */
using UnityEngine;
using UnityEngine.UI;

public static class PergolaHibridaRejillaUI
{
    public const string BTN_ABRIR = "btn_rejilla";
    public const string PANEL = "pnl_rejilla_hib";

    /// <summary>
    /// Read only when the open button is cloned, so changing these later does not move an existing
    /// button.
    /// </summary>
    public static Vector2 posicionBoton = new Vector2(-110f, -110f);
    public static Vector2 tamanoBoton = new Vector2(150f, 30f);

    private const string PADRE = "hibrida_multiopcion";
    private const string MODELO_BTN = "btn_cerramientos";
    private const string VAL_LARGO = "rejilla_val_largo";
    private const string VAL_ANCHO = "rejilla_val_ancho";
    private const string BTN_TOGGLE = "btn_rejilla_toggle";
    private const string AVISO = "rejilla_aviso";

    /// <summary>
    /// Used with overrideSorting on the panel's own Canvas, so the panel draws above canvases in
    /// the same layer that have a lower order.
    /// </summary>
    public const int ORDEN_OVERLAY = 20;

    static Font _fuente = null;
    static Color _color = new Color(0.259f, 0.259f, 0.259f);
    static readonly Color COLOR_AVISO = new Color(0.80f, 0.15f, 0.15f);
    /// <summary>
    /// Set before the template lookup, so the style is read at most once, even if the template was
    /// missing at that moment.
    /// </summary>
    static bool _estiloLeido = false;

    /// <summary>
    /// Safe to call repeatedly: each step checks for its object by name first. The final Refrescar
    /// shows the builder's current values even when nothing new was created.
    /// </summary>
    public static void CrearSiFalta(PergolaHibridaController ctrl)
    {
        if (null == ctrl) return;
        CrearBotonAbrirSiFalta(ctrl);
        CrearPanelSiFalta(ctrl);
        Refrescar(ctrl);
    }

    static void CrearBotonAbrirSiFalta(PergolaHibridaController ctrl)
    {
        if (null != GameObject.Find(BTN_ABRIR)) return;
        GameObject contenedor = GameObject.Find(PADRE);
        // Without the container nothing is created, and a later call can try again.
        if (null == contenedor) return;
        GameObject btn = ClonarBoton(contenedor.transform, BTN_ABRIR, "REJILLA",
            posicionBoton, tamanoBoton, delegate { Abrir(ctrl); });
        // ClonarBoton returns null when no template button named MODELO_BTN is found.
        if (null == btn) Debug.LogWarning("PergolaHibrida: sin modelo para el botón REJILLA");
    }

    static void CrearPanelSiFalta(PergolaHibridaController ctrl)
    {
        if (null != GameObject.Find(PANEL)) return;
        GameObject contenedor = GameObject.Find(PADRE);
        if (null == contenedor) return;

        GameObject root = new GameObject(PANEL, typeof(RectTransform));
        root.transform.SetParent(contenedor.transform, false);
        root.tag = "menu";
        RectTransform rt = (RectTransform)root.transform;
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = new Vector2(700f, 240f);
        rt.anchoredPosition = Vector2.zero;

        Image img = root.AddComponent<Image>();
        // The panel takes its sprite and image type from the container so it looks the same, and
        // is then tinted almost opaque white.
        Image plantillaImg = contenedor.GetComponent<Image>();
        if (null != plantillaImg)
        {
            img.sprite = plantillaImg.sprite;
            img.type = plantillaImg.type;
        }
        img.color = new Color(1f, 1f, 1f, 0.96f);

        // A nested Canvas needs its own GraphicRaycaster, or the buttons inside it would not
        // receive clicks.
        Canvas canvas = root.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Default";
        canvas.sortingOrder = ORDEN_OVERLAY;
        root.AddComponent<GraphicRaycaster>();

        Transform p = root.transform;

        CrearTexto(p, "rejilla_hdr", "REJILLA DE PERFILES  ·  1½\" × 3\"",
            new Vector2(0f,  92f), new Vector2(660f, 26f), 16, TextAnchor.MiddleCenter);
        CrearTexto(p, "rejilla_sub", "se reparten equitativamente bajo el marco · con pergoframe doble, por sección",
            new Vector2(0f,  66f), new Vector2(660f, 22f), 11, TextAnchor.MiddleCenter, false);

        // The two rows sit at y 24 and -22. The axis code passed to the controller is 1 for length
        // and -1 for width.
        FilaConteo(p, ctrl, "largo", "A LO LARGO", VAL_LARGO,
            "perfiles que corren a lo largo del LARGO", 24f, 1);
        FilaConteo(p, ctrl, "ancho", "A LO ANCHO", VAL_ANCHO,
            "perfiles que corren a lo largo de la PROYECCIÓN", -22f, -1);

        // The warning line starts empty and is filled only through MostrarAviso.
        Text aviso = CrearTexto(p, AVISO, "",
            new Vector2(0f, -50f), new Vector2(660f, 18f), 12, TextAnchor.MiddleCenter);
        aviso.color = COLOR_AVISO;

        // Refrescar after the toggle flips this button's label between ACTIVAR and QUITAR.
        ClonarBoton(p, BTN_TOGGLE, "ACTIVAR",
            new Vector2(-170f, -82f), new Vector2(170f, 42f),
            delegate { ctrl.ToggleRejilla(); Refrescar(ctrl); });
        ClonarBoton(p, "btn_rejilla_cerrar", "CERRAR",
            new Vector2(170f, -82f), new Vector2(170f, 42f),
            delegate { Cerrar(); });

        // The panel is hidden by scale rather than deactivated, so GameObject.Find, which only
        // sees active objects, can still reach it and its named children.
        root.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Lays out one row left to right: a right-aligned label spanning x -332 to -132, then minus at
    /// -92, the number field at -38, plus at 16, and the hint at 200.
    /// </summary>
    static void FilaConteo(Transform p, PergolaHibridaController ctrl, string id,
        string etiqueta, string nombreValor, string pista, float y, int eje)
    {
        CrearTexto(p, "rejilla_lbl_" + id, etiqueta,
            new Vector2(-232f, y), new Vector2(200f, 34f), 14, TextAnchor.MiddleRight);

        ClonarBoton(p, "btn_rejilla_" + id + "_menos", "-",
            new Vector2(-92f, y), new Vector2(44f, 38f),
            delegate { ctrl.AjustarRejilla(eje, -1); Refrescar(ctrl); });

        // The three delegates confirm a typed value, restore the builder's value on bad input, and
        // supply the current maximum.
        CrearCampoNumero(p, nombreValor, new Vector2(-38f, y), new Vector2(56f, 34f),
            delegate(int valor) { ctrl.FijarRejilla(eje, valor); Refrescar(ctrl); },
            delegate { Refrescar(ctrl); },
            delegate { return TopePorEje(ctrl); });

        ClonarBoton(p, "btn_rejilla_" + id + "_mas", "+",
            new Vector2(16f, y), new Vector2(44f, 38f),
            delegate { ctrl.AjustarRejilla(eje, +1); Refrescar(ctrl); });

        CrearTexto(p, "rejilla_pista_" + id, pista,
            new Vector2(200f, y), new Vector2(300f, 30f), 11, TextAnchor.MiddleLeft, false);
    }

    /// <summary>
    /// Creates anything missing, shows the panel at unit scale, and clears any warning left from an
    /// earlier session.
    /// </summary>
    public static void Abrir(PergolaHibridaController ctrl)
    {
        CrearSiFalta(ctrl);
        GameObject panel = GameObject.Find(PANEL);
        if (null != panel) panel.transform.localScale = Vector3.one;
        MostrarAviso("");
        Refrescar(ctrl);
    }

    public static void Cerrar()
    {
        GameObject panel = GameObject.Find(PANEL);
        if (null != panel) panel.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Returns silently without a builder. When the grid is active with counts 3 and 2, the open
    /// button reads "REJILLA 3x2".
    /// </summary>
    public static void Refrescar(PergolaHibridaController ctrl)
    {
        PergolaHibridaBuilder b = (null != ctrl) ? ctrl.GetComponent<PergolaHibridaBuilder>() : null;
        if (null == b) return;
        EscribirCampo(VAL_LARGO, b.RejillaNLargo);
        EscribirCampo(VAL_ANCHO, b.RejillaNAncho);
        EscribirLabelBoton(BTN_TOGGLE, b.RejillaActiva ? "QUITAR" : "ACTIVAR");
        EscribirLabelBoton(BTN_ABRIR, b.RejillaActiva
            ? "REJILLA " + b.RejillaNLargo + "x" + b.RejillaNAncho : "REJILLA");
    }

    static GameObject ClonarBoton(Transform padre, string nombre, string label,
        Vector2 pos, Vector2 size, UnityEngine.Events.UnityAction accion)
    {
        GameObject plantilla = GameObject.Find(MODELO_BTN);
        if (null == plantilla) return null;
        // Instantiating with worldPositionStays false keeps the template's local layout relative
        // to the new parent. The clone is then forced active and at unit scale, whatever state the
        // template is in.
        GameObject btn = Object.Instantiate(plantilla, padre, false);
        btn.name = nombre;
        btn.SetActive(true);
        btn.transform.localScale = Vector3.one;
        RectTransform rt = (RectTransform)btn.transform;
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = size;
        rt.anchoredPosition = pos;
        // Every descendant is stretched to fill the button, so its graphics and text follow the
        // new sizeDelta.
        foreach (RectTransform h in btn.GetComponentsInChildren<RectTransform>(true))
        {
            if (h == rt) continue;
            h.anchorMin = Vector2.zero; h.anchorMax = Vector2.one;
            h.offsetMin = Vector2.zero; h.offsetMax = Vector2.zero;
        }
        Text txt = btn.GetComponentInChildren<Text>(true);
        if (null != txt) { txt.text = label; txt.alignment = TextAnchor.MiddleCenter; }
        Button boton = btn.GetComponent<Button>();
        // A fresh ButtonClickedEvent drops any listeners the template had, so each click runs only
        // accion.
        if (null != boton) { boton.onClick = new Button.ButtonClickedEvent(); boton.onClick.AddListener(accion); }
        return btn;
    }

    static InputField CrearCampoNumero(Transform padre, string nombre, Vector2 pos, Vector2 size,
        System.Action<int> alConfirmar, System.Action alRestaurar, System.Func<int> tope)
    {
        GameObject root = new GameObject(nombre, typeof(RectTransform));
        root.transform.SetParent(padre, false);
        RectTransform rt = (RectTransform)root.transform;
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = size;
        rt.anchoredPosition = pos;

        Image img = root.AddComponent<Image>();
        // Here padre is the panel root, so the field reuses the panel's sprite, tinted light grey.
        Image plantillaImg = padre.GetComponent<Image>();
        if (null != plantillaImg) { img.sprite = plantillaImg.sprite; img.type = plantillaImg.type; }
        img.color = new Color(0.9f, 0.9f, 0.9f, 1f);

        Text texto = CrearTexto(root.transform, "Text", "", Vector2.zero, size, 18, TextAnchor.MiddleCenter);
        texto.horizontalOverflow = HorizontalWrapMode.Wrap;
        texto.supportRichText = false;

        Text placeholder = CrearTexto(root.transform, "Placeholder", "0", Vector2.zero, size, 18, TextAnchor.MiddleCenter, false);
        // The placeholder uses the panel text colour at 35% alpha.
        placeholder.color = new Color(_color.r, _color.g, _color.b, 0.35f);

        InputField f = root.AddComponent<InputField>();
        f.targetGraphic = img;
        f.textComponent = texto;
        f.placeholder = placeholder;
        // Custom content type with no built-in validation, so all filtering happens in
        // onValidateInput. With the 3-character limit, at most 999 can be typed.
        f.contentType = InputField.ContentType.Custom;
        f.lineType = InputField.LineType.SingleLine;
        f.inputType = InputField.InputType.Standard;
        f.keyboardType = TouchScreenKeyboardType.NumberPad;
        f.characterValidation = InputField.CharacterValidation.None;
        f.characterLimit = 3;

        f.onValidateInput = delegate(string _texto, int _indice, char c)
        {
            // Returning '\0' rejects the character, so only digits get in and no minus sign can
            // make a value negative.
            return (c >= '0' && c <= '9') ? c : '\0';
        };
        f.onValueChanged.AddListener(delegate(string _) { MostrarAviso(""); });
        // The maximum is read when editing ends, not when the field is built. Empty text shows a
        // warning and restores the stored value. With a maximum of 50, typing 120 shows the
        // warning and confirms 50.
        f.onEndEdit.AddListener(delegate(string texto2)
        {
            int maximo = tope();
            int valor;
            if (string.IsNullOrEmpty(texto2) || !int.TryParse(texto2, out valor))
            {
                MostrarAviso("El valor no puede quedar vacío — escribe un número entre 0 y " + maximo);
                alRestaurar();
                return;
            }
            if (valor > maximo)
            {
                MostrarAviso("Máximo " + maximo + " perfiles por eje — se ajustó a " + maximo);
                valor = maximo;
            }
            alConfirmar(valor);
        });
        return f;
    }

    static int TopePorEje(PergolaHibridaController ctrl)
    {
        PergolaHibridaBuilder b = (null != ctrl) ? ctrl.GetComponent<PergolaHibridaBuilder>() : null;
        // Without a builder the cap falls back to 200. Otherwise it is at least 1, so a configured
        // 0 becomes 1.
        if (null == b) return 200;
        return Mathf.Max(1, b.rejillaMaxPorEje);
    }

    static void MostrarAviso(string msg) { EscribirTexto(AVISO, msg); }

    static void EscribirCampo(string nombre, int valor)
    {
        GameObject g = GameObject.Find(nombre);
        InputField f = (null != g) ? g.GetComponent<InputField>() : null;
        // A focused field is skipped so a refresh does not overwrite what the user is typing.
        // SetTextWithoutNotify keeps onValueChanged from firing and clearing a warning just shown.
        if (null != f && !f.isFocused) f.SetTextWithoutNotify(valor.ToString());
    }

    static Text CrearTexto(Transform padre, string nombre, string texto, Vector2 pos, Vector2 size,
        int fontSize, TextAnchor align, bool bold = true)
    {
        GameObject go = new GameObject(nombre, typeof(RectTransform));
        go.transform.SetParent(padre, false);
        RectTransform rt = (RectTransform)go.transform;
        rt.pivot = new Vector2(0.5f, 0.5f);
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.sizeDelta = size;
        rt.anchoredPosition = pos;
        Text t = go.AddComponent<Text>();
        t.font = FuentePanel();
        t.fontSize = fontSize;
        t.fontStyle = bold ? FontStyle.Bold : FontStyle.Normal;
        t.alignment = align;
        t.color = ColorTextoPanel();
        t.text = texto;
        // Labels ignore raycasts so they never block clicks meant for the buttons beneath them.
        // Overflow modes let text spill past the rectangle instead of being clipped.
        t.raycastTarget = false;
        t.horizontalOverflow = HorizontalWrapMode.Overflow;
        t.verticalOverflow = VerticalWrapMode.Overflow;
        return t;
    }

    static void LeerEstilo()
    {
        if (_estiloLeido) return;
        _estiloLeido = true;
        GameObject plantilla = GameObject.Find(MODELO_BTN);
        // The first Text under the template, including inactive children, supplies both the font
        // and the colour. The colour is only taken when a font is present.
        Text textoPlantilla = (null != plantilla) ? plantilla.GetComponentInChildren<Text>(true) : null;
        if (null != textoPlantilla && null != textoPlantilla.font)
        {
            _fuente = textoPlantilla.font;
            _color = textoPlantilla.color;
        }
        // The built-in legacy font is the fallback when no template font was found.
        if (null == _fuente) _fuente = Resources.GetBuiltinResource<Font>("LegacyRuntime.ttf");
    }

    static Font FuentePanel() { LeerEstilo(); return _fuente; }
    static Color ColorTextoPanel() { LeerEstilo(); return _color; }

    static void EscribirTexto(string nombre, string valor)
    {
        GameObject g = GameObject.Find(nombre);
        Text t = (null != g) ? g.GetComponent<Text>() : null;
        if (null != t) t.text = valor;
    }

    static void EscribirLabelBoton(string nombre, string label)
    {
        GameObject g = GameObject.Find(nombre);
        // Writes to the first Text in the button's children, the same one ClonarBoton labelled.
        Text t = (null != g) ? g.GetComponentInChildren<Text>(true) : null;
        if (null != t) t.text = label;
    }
}
