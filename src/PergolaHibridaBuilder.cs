/*
 * Builds and edits a pergola model in the Unity scene from GLB parts that are downloaded, cached
 * on disk and imported with GLTFUtility. Construir loads the post, beam and portal templates in
 * order, then creates four corner posts and four perimeter beams under one root transform. Each
 * part is sized by rewriting nodes named [scaleX], [scaleY] or [scaleZ] and tagged from names in
 * parentheses. Public setters then change the shared `postes` list and rebuild whatever depends on
 * it: portals, pergoframe dividers, beam variants, panel, glass and animated covers, grille
 * profiles, tensors and colours. Coroutines check generation counters so that results from a
 * superseded build are dropped. Selection is shared through the UserRotateTouch component's
 * postePlus field, and post placement works on pivot-compensated reference points and a perimeter
 * track parameter, measured in the root's local space.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Siccity.GLTFUtility;

public class PergolaHibridaBuilder : MonoBehaviour
{
    /// <summary>
    /// Asset locations of the static parts. A download is cached as a file named from the id passed
    /// to CargarGlb plus the last URL segment, so two parts with the same file name need different
    /// ids.
    /// </summary>
    public string urlPoste = "https://assets.example/hibrido/poste.glb";
    public string urlViga = "https://assets.example/hibrido/viga_new.glb";
    public string urlPortico = "https://assets.example/hibrido/portico2.glb";
    public string urlPanel = "https://assets.example/hibrido/panel.glb";
    public string urlPanelVidrio = "https://assets.example/hibrido/panel_vidrio.glb";
    public string urlTensorDoble = "https://assets.example/hibrido/tensor_doble.glb";
    public string urlTensorSencillo = "https://assets.example/hibrido/tensor_sencillo.glb";
    // Recargar glb desde S3 y descartar los cacheados (activar al retocar los GLB)
    public bool devMode = true;
    /// <summary>
    /// Tensor placement tuning in metres. tensorMargenY is added to the left beam's lower edge,
    /// tensorOffsetZ is where the tensor's maximum Z lands, and tensorUmbralProyeccion picks the
    /// double model when the projection is strictly greater than it.
    /// </summary>
    public float tensorMargenY = 0f;
    public float tensorOffsetZ = 0.046f;
    public float tensorUmbralProyeccion = 5f;
    public float cubiertaAnimadaMargenY = 0f;
    /// <summary>
    /// How far posts in the AtravezViga position are pushed out past the beam face. Zero or less
    /// turns the section shift in AplicarOffsetAtravez off altogether.
    /// </summary>
    public float posteResalteAtravez = 0.01f;

    public string ModeloPosteDefecto { get { return _modeloPosteDefecto; } }
    /// <summary>
    /// A catalog model chosen as the default wins. An empty default falls back to the base post
    /// asset, so this value never holds an empty string.
    /// </summary>
    private string UrlPosteActual { get { return string.IsNullOrEmpty(_modeloPosteDefecto) ? urlPoste : _modeloPosteDefecto; } }
    // Grosor por tipo de panel (0, 1, 2)
    public static readonly float[] PANEL_GROSOR_TIPO = new float[] { 3f, 4f, 6f };
    /// <summary>
    /// Width of one full panel module. RepartirModulos splits every span into modules of this width
    /// plus two equal end pieces.
    /// </summary>
    public const float PANEL_ANCHO_MAX = 1.2f;         // ancho de cada módulo de panel
    public const float PANEL_LARGO_MAX = 4.5f;
    /// <summary>
    /// Maximum line length for each fixed-panel type, indexed by _panelTipoIndex. SetTipoPanelFijo
    /// clamps against this array's length, so PANEL_GROSOR_TIPO must have at least as many entries.
    /// </summary>
    public static readonly float[] PANEL_LARGO_MAX_TIPO = new float[] { 4.5f, 5.5f, 6.5f };  // span máx. por panel, en largo
    /// <summary>
    /// Dividing a type's thickness by this gives the thickness factor for ConstruirGridPaneles. For
    /// example, type 2 gives 6 / 3 = 2 and type 0 gives 1.
    /// </summary>
    public const float PANEL_GROSOR_NATIVO = 3f;       // grosor de referencia del .glb
    private int _panelTipoIndex = 0;                   // 0, 1 o 2
    public int PanelTipoIndex { get { return _panelTipoIndex; } }
    private GameObject _panelfab;
    private GameObject _tensorfabDoble;
    private GameObject _tensorfabSencillo;
    /// <summary>
    /// Incremented by every tensor build and every removal. A tensor coroutine that finishes
    /// loading with an older value stops before it instantiates anything.
    /// </summary>
    private int _tensorGen;
    /// <summary>
    /// Variant list indexed by _cubAnimTipoIndex together with the cubAnim* arrays below.
    /// SetTipoCubiertaAnimada clamps only against this array, so a shorter parallel array falls
    /// back to the defaults chosen in ConstruirUnaCubiertaAnimada.
    /// </summary>
    public string[] urlsCubiertaAnimada = new string[]
    {
        "https://assets.example/hibrido/panel_animado_centro_8.glb",
        "https://assets.example/hibrido/panel_animado_lateral_5.glb",
        "https://assets.example/hibrido/panel_animado_centro_6_tex.glb",
        "https://assets.example/hibrido/panel_animado_centro_4_tex.glb",
        "https://assets.example/hibrido/panel_animado_lateral_4_tex.glb",
        "https://assets.example/hibrido/panel_animado_lateral_3_tex.glb",
        "https://assets.example/hibrido/panel_animado_lateral_2_tex.glb",
        "https://assets.example/hibrido/panel_doble_animado_centro_8.glb",
        "https://assets.example/hibrido/panel_doble_animado_lateral_4.glb",
        "https://assets.example/hibrido/panel_doble_animado_lateral_6.glb"
    };

    // Medidas por variante de cubierta animada: bounds nativas y escala Y
    public float[] cubAnimLargoNativo = new float[] { 10f, 6.3f, 7.5f, 5f, 5.04f, 3.78f, 2.52f, 10f, 5.04f, 7.56f };
    /// <summary>
    /// Native projection per variant, paired with cubAnimLargoNativo. The scale is the target size
    /// divided by these values, unless auto-fit is on for that variant.
    /// </summary>
    public float[] cubAnimProyNativo = new float[] { 4.5f, 4.5f, 4.5f, 4.5f, 4.5f, 4.5f, 4.5f, 4.5f, 4.5f, 4.5f };
    public string[] cubAnimVigaNombre = new string[] { "D+D", "D+D", "D+D", "D+D", "D+D", "D+D", "D+D", "D+D", "D+D", "D+D" };
    public float[] cubAnimEscalaY = new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
    /// <summary>
    /// When an entry is true, the GLB's measured Z and X sizes replace the native length and
    /// projection tables. All ten entries start as false.
    /// </summary>
    public bool[] cubAnimAutoFit = new bool[10];
    private GameObject _cubiertaAnimadaGo = null;
    private int _cubAnimTipoIndex = 0;

    public float cubiertaAnimadaMargen = 0.03f;           // mismo margen lateral del panel fijo
    /// <summary>
    /// Margin cut from each end of the projection when one animated cover spans the whole frame, or
    /// when the divider sections are still nominal.
    /// </summary>
    public float cubiertaAnimadaMargenProy = 0.2f;
    /// <summary>
    /// Per-variant flag. When it is set and the GLB carries clips, the cover is recentred on the
    /// opened last frame, unless the per-section fit already did that.
    /// </summary>
    public bool[] cubAnimAnclarIzquierda = new bool[] { false, true, false, false, true, true, true, false, true, true };
    private bool _panelFijoActivo = false;
    public bool PanelFijoActivo { get { return _panelFijoActivo; } }
    private GameObject _vidriofab;
    private Bounds _vidrioNativeBounds;                     // bounds del mesh nativo del vidrio
    private bool _vidrioActivo = false;
    public bool VidrioActivo { get { return _vidrioActivo; } }
    /// <summary>
    /// Vertical offsets added to the rear beam's lower edge to get the support height of the fixed
    /// panel and glass grids. They are slightly negative by default.
    /// </summary>
    public float panelFijoMargenY = -0.004f;
    public float panelFijoMargen = 0.03f;
    public float vidrioMargenY = -0.004f;
    public float vidrioMargen = 0.03f;
    /// <summary>
    /// Passed to ConstruirGridPaneles as the maximum line length for glass, in place of the
    /// per-type table used by fixed panels.
    /// </summary>
    public float vidrioLargoMaxLinea = 5f;        // largo de línea por panel VIDRIO
    public bool CubiertaAnimadaActiva { get { return _cubiertaAnimadaActiva; } }
    private bool _cubiertaAnimadaActiva = false;

    /// <summary>
    /// Perimeter parameter of a single selected post, advanced by MoverEnTrack. InicializarTrack
    /// recomputes it from the post's real position whenever the selection changes.
    /// </summary>
    private float _trackT;
    /// <summary>
    /// Distance lateral posts stand outside the beam lines: along Z for the rear and front beams,
    /// and along X (LATERAL_OFFSET_X) for the sides. The corner tables below use the same 0.2.
    /// </summary>
    private const float LATERAL_OFFSET = 0.2f;
    private const float LATERAL_OFFSET_X = 0.2f;
    /// <summary>
    /// Face offsets used by the A TRAVÉS shift. With the default posteResalteAtravez 0.01 the shift
    /// is -0.0015 - 0.01 + 0.0001 = -0.0114 m on each axis.
    /// </summary>
    private const float VIGA_CARA_EXTERIOR = -0.0015f;
    private const float POSTE_CARA_EXTERIOR = -0.0001f;
    /// <summary>
    /// Largest distance along a beam, in metres, at which a post on the opposite side still counts
    /// as the other leg of the same portal.
    /// </summary>
    private const float TOL_SOCIO = 0.45f;
    /// <summary>
    /// Step along the track from the selected post to a newly created post.
    /// </summary>
    private const float PASO_CREAR = 0.2f;

    /// <summary>
    /// Selection is shared with this component. The code stores the selected post object in
    /// postePlus and writes 48 into controlRotacion while something is selected and 99 when the
    /// selection is cleared.
    /// </summary>
    private UserRotateTouch mainController;

    /// <summary>
    /// BajoViga posts end at the frame height. Every other value counts as elevated and gets extra
    /// height to pass the beam. Lateral and LateralInv also move the post 0.2 m off the beam lines.
    /// </summary>
    public enum PosicionPoste { BajoViga, AtravezViga, Lateral, LateralInv }

    /// <summary>
    /// Per-post state kept next to its scene object. The placement, portal and copy code reads and
    /// updates these fields instead of inferring them from the transform.
    /// </summary>
    [System.Serializable]
    public class Poste
    {
        public string nombre;
        public GameObject objeto;
        /// <summary>
        /// Portal child built by AplicarPorticos. It is parented to the post, so it moves with the
        /// post and is destroyed with it.
        /// </summary>
        public GameObject portico;
        public bool esTrasero;
        /// <summary>
        /// Object this post was copied from. CalcularStepExtra follows the chain back to the first
        /// original to reuse its copy spacing.
        /// </summary>
        public GameObject sourcePost;
        public PosicionPoste posicion;
        public bool porticoActivo;
        /// <summary>
        /// Corner posts deleted by BorrarPosteHibrida are hidden and flagged rather than destroyed,
        /// and AplicarTipo keeps them hidden until AdoptarSocioPortico clears the flag.
        /// </summary>
        public bool dadoDeBaja;
        /// <summary>
        /// Total Y scale added through EscalarPosteY on [scaleY] nodes. AlturaPoste adds it, so
        /// later resizes keep the user's extra height.
        /// </summary>
        public float alturaExtra;
        /// <summary>
        /// Whether seccionShift is currently applied to the children. AplicarOffsetAtravez compares
        /// it with the wanted state so the shift is never applied twice.
        /// </summary>
        public bool seccionAtravez;
        // true = esquina, false = lateral (track)
        public bool enEsquina = true;
        // Desplazamiento de la sección en la posición A TRAVÉS
        public Vector3 seccionShift = Vector3.zero;
        // Compensación del pivote del modelo de poste
        public Vector3 pivoteShift = Vector3.zero;
        // Url del modelo de poste del catálogo
        public string modeloId = "";

        public Poste(string nombre, GameObject objeto, bool esTrasero)
        {
            this.nombre = nombre;
            this.objeto = objeto;
            this.esTrasero = esTrasero;
        }
    }
    /// <summary>
    /// Corners come first as poste1..poste4, followed by poste_extra_N entries. Loops check objeto
    /// for null before using a record.
    /// </summary>
    public List<Poste> postes = new List<Poste>();

    /// <summary>
    /// Mounting type: _gazebo, _entremuros, _tensor or _postes. AplicarTipo derives post and portal
    /// visibility from it, and the last three count as wall-mounted in TipoContraPared.
    /// </summary>
    private string tipoToldo = "_gazebo";
    /// <summary>
    /// Position used for new builds, and in the track maths when the selected object has no Poste
    /// record. SetPosicionPoste updates it only when no post is selected.
    /// </summary>
    private PosicionPoste posicionPoste = PosicionPoste.BajoViga; // todos los postes
    private float porticoPerfilSize;  // grosor del hierro del pórtico, en metros
    /// <summary>
    /// Beam height measured from the loaded beam template. AlturaVigaActual falls back to it when
    /// the active variant cannot be measured.
    /// </summary>
    private float alturaViga = 0.1f;
    private float _largo, _proyeccion, _altura;

    /// <summary>
    /// Parent of every generated part. It is null until ConstruirCoroutine has loaded the post and
    /// beam, and most public operations return early while it is null.
    /// </summary>
    private Transform _root;
    private GameObject _porticofab;
    private GameObject _postefab;

    // Dictionary<url, modelo con medidas>
    private readonly Dictionary<string, ModeloPoste> _modelosPoste = new Dictionary<string, ModeloPoste>();
    /// <summary>
    /// Url key into _modelosPoste of the catalog post used as the default. Empty means the base
    /// post.
    /// </summary>
    private string _modeloPosteDefecto = ""; // variante del catálogo elegida como defecto
    /// <summary>
    /// Tensor instances in the order PuntosTensor produced them. ReposicionarTensores relies on
    /// this order to pair each instance with its target point.
    /// </summary>
    private readonly List<GameObject> _tensores = new List<GameObject>();
    /// <summary>
    /// Built dividers of the current mode. ObtenerSecciones measures them only when their count
    /// matches the mode's nominal count.
    /// </summary>
    [SerializeField] private List<DivisorPergoframe> _divisores = new List<DivisorPergoframe>();

    /// <summary>
    /// Measured catalog post. fab is a hidden template whose lowest point sits at y = 0. shaftMin
    /// and shaftMax bound the first [scaleY] subtree in the template's own space, and PivotePoste
    /// picks a corner of that box as the post's reference point.
    /// </summary>
    public class ModeloPoste               // poste del catálogo — medidas en espacio local de la plantilla
    {
        public string url;
        public string nombre;
        public GameObject fab;             // prefab re-pivotado a min.y = 0
        public Vector3 shaftMin, shaftMax; // bounds locales del subárbol [scaleY]
        public float shaftAltura;
        public bool medido;
        /// <summary>
        /// Shaft footprint as X width by Z depth. ValidarYMedirModeloPoste warns when it differs
        /// from the base post's footprint by more than 5 mm.
        /// </summary>
        public Vector2 Seccion { get { return new Vector2(shaftMax.x - shaftMin.x, shaftMax.z - shaftMin.z); } }
    }

    // ─── Pergoframe (divisores de abertura) ──────────────────────────────────
    public enum PergoframeModo { Sencilla, Doble, Triple, DobleTransversal, TripleTransversal, SencillaInvertida }
    /// <summary>
    /// Longitudinal dividers sit at fixed X values and run front to back. Transversal dividers sit
    /// at fixed Z values and run left to right.
    /// </summary>
    public enum EjePergoframe { Longitudinal, Transversal }

    /// <summary>
    /// One divider line, made of two beam copies that share a centre point. posNominal is the X or
    /// Z value from DivisoresDeModo.
    /// </summary>
    [System.Serializable] private class DivisorPergoframe
    {
        public EjePergoframe eje;
        public float posNominal;               // posición nominal
        public List<GameObject> piezas = new List<GameObject>();
    }

    /// <summary>
    /// Axis-aligned opening in root-local space, bounded by inner beam faces and divider faces.
    /// zMax is the rear side near 0 and zMin the front side near -proyeccion.
    /// </summary>
    public struct SeccionHueco
    {
        public float xMin;
        public float xMax;
        public float zMin;
        public float zMax;
        public float CX { get { return (xMin + xMax) * 0.5f; } }
        public float CZ { get { return (zMin + zMax) * 0.5f; } }
        public float Ancho { get { return xMax - xMin; } }
        public float Prof { get { return zMax - zMin; } }
    }

    [SerializeField] private PergoframeModo _pergoframeModo;
    /// <summary>
    /// Index, in the CalcularSeleccionables list, of the next group MoverPosteHibrida will pick.
    /// After any selection change it is set to one past the selected group.
    /// </summary>
    private int contadorPostesHibrida;
    /// <summary>
    /// The selected group when it contains a post with an active portal, otherwise null. Moving,
    /// scaling, colouring, copying and deleting then act on every post in it.
    /// </summary>
    private List<Poste> _bloque;

    /// <summary>
    /// Chosen frame colour, null until one is picked. It is kept so that RepintarMarco can paint
    /// divider pieces built later.
    /// </summary>
    private string _colorMarco;
    /// <summary>
    /// A value of 1 loads the material named with the "_sin" suffix instead of the plain name. The
    /// same rule applies to every colour pair in this class.
    /// </summary>
    private int _colorMarcoSin;

    public PergoframeModo Modo { get { return _pergoframeModo; } }
    /// <summary>
    /// Also true for SencillaInvertida, which has no dividers, unlike TieneDivisores. The animated
    /// cover uses this flag to pick the per-section path.
    /// </summary>
    public bool PergoframeActivo { get { return _pergoframeModo != PergoframeModo.Sencilla; } }
    public bool TieneDivisores { get { return _pergoframeModo != PergoframeModo.Sencilla && _pergoframeModo != PergoframeModo.SencillaInvertida; } }
    public string PergoframeModoNombre
    {
        get
        {
            switch (_pergoframeModo)
            {
                case PergoframeModo.SencillaInvertida: return "SENCILLA INV";
                case PergoframeModo.Doble:             return "DOBLE";
                case PergoframeModo.Triple:            return "TRIPLE";
                case PergoframeModo.DobleTransversal:  return "DOBLE TRANSV";
                case PergoframeModo.TripleTransversal: return "TRIPLE TRANSV";
                default:                               return "SENCILLA";
            }
        }
    }
    /// <summary>
    /// Nominal divider positions in root space. Longitudinal values are X around the centre,
    /// transversal values are Z going forward. Triple with largo 6 gives X = -1 and 1, three strips
    /// 2 m wide. TripleTransversal with proyeccion 3 gives Z = -1 and -2. Sencilla,
    /// SencillaInvertida and unknown modes give none.
    /// </summary>
    private static void DivisoresDeModo(PergoframeModo modo, float largo, float proyeccion,
                                        out EjePergoframe eje, out float[] posiciones)
    {
        switch (modo)
        {
            case PergoframeModo.Doble:             eje = EjePergoframe.Longitudinal; posiciones = new float[] { 0f }; break;
            case PergoframeModo.Triple:            eje = EjePergoframe.Longitudinal; posiciones = new float[] { -largo / 6f, largo / 6f }; break;
            case PergoframeModo.DobleTransversal:  eje = EjePergoframe.Transversal;  posiciones = new float[] { -proyeccion / 2f }; break;
            case PergoframeModo.TripleTransversal: eje = EjePergoframe.Transversal;  posiciones = new float[] { -proyeccion / 3f, -2f * proyeccion / 3f }; break;
            default:                               eje = EjePergoframe.Longitudinal; posiciones = new float[0]; break;   // sencilla e invertida
        }
    }

    /// <summary>
    /// Cycle order for CiclarPergoframe. Triple and TripleTransversal are not in it and can only be
    /// set through SetPergoframeModo.
    /// </summary>
    private static readonly PergoframeModo[] CICLO_PERGOFRAME = new PergoframeModo[]
    { PergoframeModo.Sencilla, PergoframeModo.SencillaInvertida, PergoframeModo.Doble, PergoframeModo.DobleTransversal };

    /// <summary>
    /// Incremented on every mode change and rebuild. A divider coroutine compares its captured
    /// value after loading and discards the beam if it no longer matches.
    /// </summary>
    private int _pergoframeGen = 0;       // invalida corrutinas de construcción en curso

    // Switch de vigas: índice del hijo activo en cada canal
    private int _vigaSwitchIndex = 0;
    /// <summary>
    /// Name of the active variant, taken from the first canal that has a child at the current
    /// index. "D" when nothing is built or no canal is long enough.
    /// </summary>
    public string VigaSwitchNombre
    {
        get
        {
            if (_root != null)
                foreach (Transform canal in CanalesDeRoot())
                    if (_vigaSwitchIndex < canal.childCount) return canal.GetChild(_vigaSwitchIndex).name;
            return "D";
        }
    }

    public float Largo { get { return _largo; } }
    public float Proyeccion { get { return _proyeccion; } }
    /// <summary>
    /// Height to the top of the active beam variant. SuperficieApoyoLocalDe returns it when the
    /// rear beam cannot be measured.
    /// </summary>
    public float AlturaTotalMarco { get { return _altura + AlturaVigaActual(); } }
    public bool ModeloConstruido { get { return _root != null; } }
    public Transform Root { get { return _root; } }
    // Escala de escena: la de la referencia si existe; si no, la guardada al construir
    public Vector3 EscalaBase { get { Vector3 b = EscalaBaseReferencia(); return b != Vector3.zero ? b : _escalaBase; } }
    /// <summary>
    /// Climbs four parents from the scene object "punto_partida" and returns that ancestor's local
    /// scale. Vector3.zero means the object or an ancestor is missing, and EscalaBase then uses the
    /// scale saved at build time.
    /// </summary>
    public static Vector3 EscalaBaseReferencia()
    {
        GameObject inicio = GameObject.Find("punto_partida");
        Transform t = inicio != null ? inicio.transform : null;
        for (int i = 0; i < 4 && t != null; i++) t = t.parent;
        return t != null ? t.localScale : Vector3.zero;
    }
    /// <summary>
    /// Scale copied from the same ancestor by ConstruirCoroutine.
    /// </summary>
    private Vector3 _escalaBase = Vector3.one;

    // ─── Poste seleccionado: highlight ──
    private Dictionary<Renderer, Material[]> _matCache = new Dictionary<Renderer, Material[]>();
    /// <summary>
    /// Posts currently showing the highlight material. _matCache holds each metal renderer's real
    /// materials so RestaurarHighlight can put them back, which is why colour changes also write
    /// into that cache.
    /// </summary>
    private readonly List<GameObject> _highlightedPosts = new List<GameObject>();

    // ─── Mascarable ──
    [Tooltip("Cola de render de los materiales del GLB para que la máscara pueda taparlos. 2450 = TransparentCutout, la misma que usan los .mat del proyecto.")]
    public int colaMascara = 2450;
    public bool Mascarable { get { return _mascarable; } }
    /// <summary>
    /// Materials whose render queue SetMascarable switches between colaMascara and COLA_INMUNE.
    /// Entries for destroyed materials are purged before use.
    /// </summary>
    private readonly HashSet<Material> _matsGlb = new HashSet<Material>();   // shader GLTFUtility/*
    private bool _mascarable = true;
    public const int COLA_INMUNE = 2000;

    /// <summary>
    /// Native bounds of the panel template, measured once on first load and reused for every
    /// rebuild.
    /// </summary>
    private Bounds _panelNativeBounds;

    // ─── Rejilla ──
    public const string NODO_REJILLA = "rejilla_perfiles";
    public float rejillaMargenY;
    /// <summary>
    /// Profile cross-section in metres: 0.0381 wide and 0.0762 tall. rejillaSolape lengthens each
    /// profile past both ends of its section, and rejillaMaxPorEje caps the count per direction.
    /// </summary>
    public float rejillaAncho = 0.0381f;
    public float rejillaAlto = 0.0762f;
    public float rejillaSolape = 0.03f;
    public int rejillaMaxPorEje = 200;
    /// <summary>
    /// Whether the grille is wanted. Mode changes and rebuilds check it to rebuild the grille.
    /// </summary>
    private bool _rejillaActiva;
    private int _rejillaNLargo = 4;
    private int _rejillaNAncho;
    private string _colorRejilla;
    private int _colorRejillaSin;
    /// <summary>
    /// Cube mesh shared by all grille profiles of every instance, created once by CuboRejilla.
    /// </summary>
    private static Mesh _cuboRejilla;
    private string _colorMarcoPanel;
    private int _colorMarcoPanelSin;

    /// <summary>
    /// Lateral offsets per corner index (0 rear-left, 1 rear-right, 2 front-right, 3 front-left).
    /// Each post moves 0.2 outward in Z and 0.2 inward in X. With mitadX 2, corner 0 goes to (-1.8,
    /// 0, 0.2).
    /// </summary>
    private static readonly Vector3[] LATERAL_OFFSETS = new Vector3[] { new Vector3(0.2f, 0f, 0.2f), new Vector3(-0.2f, 0f, 0.2f), new Vector3(-0.2f, 0f, -0.2f), new Vector3(0.2f, 0f, -0.2f) };
    /// <summary>
    /// Mirror of the Lateral table: each post moves 0.2 outward in X and 0.2 inward in Z. With
    /// mitadX 2, corner 0 goes to (-2.2, 0, -0.2).
    /// </summary>
    private static readonly Vector3[] LATERAL_INV_OFFSETS = new Vector3[] { new Vector3(-0.2f, 0f, -0.2f), new Vector3(0.2f, 0f, -0.2f), new Vector3(0.2f, 0f, 0.2f), new Vector3(-0.2f, 0f, 0.2f) };
    /// <summary>
    /// Y rotation per corner index. IndiceCuadrante maps any point to the same indices, so
    /// mid-frame posts can take the rotation of their quadrant.
    /// </summary>
    private static readonly float[] ROT_Y_ESQUINA = new float[] { 0f, 90f, -180f, -90f };
    /// <summary>
    /// Corners 0 and 1 lie at z = 0, the rear line. The _postes type hides posts flagged as rear.
    /// </summary>
    private static readonly bool[] ESQUINA_TRASERA = new bool[] { true, true, false, false };
    private static readonly Vector3 TENSOR_ROT_EULER = new Vector3(0f, 0f, 180f);
    /// <summary>
    /// Cycle order of beam variants by normalised child name. Names not listed follow in child
    /// order.
    /// </summary>
    private static readonly string[] ORDEN_VIGA = new string[] { "S", "D", "D+S", "D+D", "D+D+S" };
    /// <summary>
    /// Y rotation per track segment: 0 rear, 1 right, 2 front, 3 left.
    /// </summary>
    private static readonly float[] ROT_Y_SEGMENTO = new float[] { 0f, 90f, 180f, -90f };
    /// <summary>
    /// Captures the text inside the first pair of parentheses in a node name. "tubo(metal)" gives
    /// "metal".
    /// </summary>
    internal static readonly Regex tagRegex = new Regex("\\(([^)]+)\\)");
    /// <summary>
    /// Matches [scaleX], [scaleY] or [scaleZ] anywhere in a node name and captures the axis letter.
    /// </summary>
    private static readonly Regex scaleRegex = new Regex("\\[scale([XYZ])\\]");
    private static readonly string[] VIGAS_PERIMETRALES = new string[] { "viga_trasera", "viga_delantera", "viga_izquierda", "viga_derecha" };
    /// <summary>
    /// Renderer name prefixes, compared in upper case, that mark frame pieces inside panel covers.
    /// Both spellings of PESTAÑA are listed.
    /// </summary>
    private static readonly string[] MARCO_PANEL_PIEZAS = new string[] { "MARCO", "GANCHO", "PESTAÑA", "PESTANA", "ESTRUCTURA" };
    private static readonly string[] NODOS_CUBIERTA_PANEL = new string[] { "cubierta_panel_fijo", "cubierta_vidrio", "cubierta_animada" };

    // ─── Pivote y referencia de postes ───────────────────────────────────────
    private float RotYPorCuadrante(Vector3 lp)
    {
        // Posts placed away from the corners get the rotation of the corner whose quadrant
        // contains them.
        return ROT_Y_ESQUINA[IndiceCuadrante(lp)];
    }

    /// <summary>
    /// Splits the frame at its centre, and z strictly above -proyeccion/2 counts as rear. With
    /// proyeccion 4, (1, 0, -1.5) is rear-right (index 1) and (-1, 0, -3) is front-left (index 3).
    /// A point exactly on the centre lines counts as front and left.
    /// </summary>
    private int IndiceCuadrante(Vector3 lp)
    {
        bool trasero = lp.z > -_proyeccion / 2f;
        bool derecho = lp.x > 0f;
        if (!trasero) return derecho ? 2 : 3;
        return derecho ? 1 : 0;
    }

    /// <summary>
    /// Returns the template point that becomes the post's reference. For non-lateral posts this is
    /// the shaft corner with minimum X and maximum Z. Lateral posts pick between the max and min
    /// corners by quarter-turn parity. Zero when the model is missing or unmeasured, which leaves
    /// the GLB's own pivot as the reference.
    /// </summary>
    private Vector3 PivotePoste(Poste p)
    {
        if (p == null || p.objeto == null) return Vector3.zero;
        ModeloPoste m = ModeloDePoste(p);
        if (m == null || !m.medido) return Vector3.zero;
        if (!EsLateral(p.posicion)) return new Vector3(m.shaftMin.x, 0f, m.shaftMax.z);
        bool impar = CuadranteImpar(p.objeto.transform.localEulerAngles.y);
        // Lateral on an odd quarter turn, or LateralInv on an even one, uses the max X and max Z
        // corner. The other two cases use the min corner.
        if ((p.posicion == PosicionPoste.Lateral) == impar) return new Vector3(m.shaftMax.x, 0f, m.shaftMax.z);
        return new Vector3(m.shaftMin.x, 0f, m.shaftMin.z);
    }

    /// <summary>
    /// Wraps rotY into 0..360, rounds to the nearest quarter turn and tests the low bit. -90 → 270
    /// → 3 is odd, 180 → 2 is even, and 359 rounds to 4, which is 0 and even.
    /// </summary>
    private static bool CuadranteImpar(float rotY)
    {
        return ((Mathf.RoundToInt(((rotY % 360f) + 360f) % 360f / 90f) % 4) & 1) == 1;
    }

    /// <summary>
    /// Lookup falls back from the post's own model, to the current default, to the base post. It
    /// returns null when none of these has been loaded.
    /// </summary>
    private ModeloPoste ModeloDePoste(Poste p)
    {
        ModeloPoste m;
        if (p != null && !string.IsNullOrEmpty(p.modeloId) && _modelosPoste.TryGetValue(p.modeloId, out m) && m != null) return m;
        ModeloPoste actual;
        if (_modelosPoste.TryGetValue(UrlPosteActual, out actual) && actual != null) return actual;
        ModeloPoste baseM;
        _modelosPoste.TryGetValue(urlPoste, out baseM);
        return baseM;
    }

    /// <summary>
    /// The pivot shift is stored in the post's own axes. Scaling and rotating it into root axes
    /// gives the offset between the object origin and the reference point.
    /// </summary>
    private Vector3 CompensacionPivote(Poste p)
    {
        Transform t = p.objeto.transform;
        return t.localRotation * Vector3.Scale(p.pivoteShift, t.localScale);
    }

    /// <summary>
    /// Reference point used by all placement maths, so the result does not depend on where each GLB
    /// puts its pivot.
    /// </summary>
    private Vector3 RefPoste(Poste p)
    {
        if (p == null || p.objeto == null) return Vector3.zero;
        return p.objeto.transform.localPosition + CompensacionPivote(p);
    }

    /// <summary>
    /// Objects that are not in `postes` fall back to their raw local position.
    /// </summary>
    private Vector3 RefPoste(GameObject go)
    {
        Poste p = postes.Find(q => q.objeto == go);
        if (p == null) return go != null ? go.transform.localPosition : Vector3.zero;
        return RefPoste(p);
    }

    /// <summary>
    /// The pivot is synchronised first so that the compensation subtracted here matches the
    /// children's current shift.
    /// </summary>
    private void ColocarPoste(Poste p, Vector3 refPos)
    {
        if (p == null || p.objeto == null) return;
        SincronizarPivote(p);
        p.objeto.transform.localPosition = refPos - CompensacionPivote(p);
    }

    /// <summary>
    /// The rotation is set before placing because both the pivot choice (quarter-turn parity) and
    /// the compensation depend on it.
    /// </summary>
    private void ColocarPoste(Poste p, Vector3 refPos, float rotY)
    {
        if (p == null || p.objeto == null) return;
        p.objeto.transform.localRotation = Quaternion.Euler(0f, rotY, 0f);
        ColocarPoste(p, refPos);
    }

    /// <summary>
    /// Moves the post's non-portal children so the model's reference corner sits at the object
    /// origin, and stores the applied shift. Only the difference from the stored shift is applied,
    /// so repeated calls do not stack. shaftMin.x -0.05 and shaftMax.z 0.05 give a target of (0.05,
    /// 0, -0.05).
    /// </summary>
    private void SincronizarPivote(Poste p)
    {
        if (p == null || p.objeto == null) return;
        Vector3 objetivo = -PivotePoste(p);
        Vector3 delta = objetivo - p.pivoteShift;
        if (delta.sqrMagnitude < 1e-10f) return;
        foreach (Transform t in p.objeto.transform)
            if (!t.name.StartsWith("portico")) t.localPosition += delta;
        p.pivoteShift = objetivo;
    }

    /// <summary>
    /// Later methods dereference mainController without a null check, so a UserRotateTouch must be
    /// on the same GameObject.
    /// </summary>
    private void Awake()
    {
        mainController = GetComponent<UserRotateTouch>();
    }

    // ─── Construir ───────────────────────────────────────────────────────────
    public void Construir(float largo, float proyeccion, float altura)
    {
        // The build is a coroutine because parts are downloaded, so callers get control back
        // before the model exists.
        StartCoroutine(ConstruirCoroutine(largo, proyeccion, altura));
    }

    /// <summary>
    /// Re-derives visibility, portals and selection for the new type. For freestanding types it
    /// also completes portals, creating or adopting opposite legs. The tensor set follows the type.
    /// </summary>
    public void SetTipoToldo(string tipo)
    {
        tipoToldo = tipo;
        if (postes.Count > 0)
        {
            AplicarTipo();
            AplicarPorticos();
            SincronizarSeleccionConGrupos();
            if (!TipoContraPared)
            {
                var alcance = postes.FindAll(q => q.objeto != null && q.porticoActivo);
                if (alcance.Count > 0) StartCoroutine(CompletarPorticosCoroutine(alcance));
            }
        }
        if (tipo == "_tensor") AplicarTensores(); else EliminarTensores();
    }

    /// <summary>
    /// Applies to the current scope: the block, the selected post or every post. The stored default
    /// changes only when no post is selected.
    /// </summary>
    public void SetPosicionPoste(PosicionPoste posicion)
    {
        if (postes.Count == 0) { posicionPoste = posicion; return; }
        foreach (Poste p in PostesEnAlcance()) AplicarPosicionAPoste(p, posicion);
        if (PosteSeleccionado() == null) posicionPoste = posicion;
        // The selected post has moved, so the track parameter is reread from its new position.
        if (mainController.postePlus != null) InicializarTrack();
        AplicarPorticos();
        SincronizarSeleccionConGrupos();
    }

    /// <summary>
    /// Corner posts snap to the corner layout for the new position. Other posts are projected onto
    /// the track using the previous position, so the old lateral offset is recognised, then placed
    /// again with the new one. The height is reset through AlturaPoste, which includes alturaExtra.
    /// </summary>
    private void AplicarPosicionAPoste(Poste p, PosicionPoste posicion)
    {
        if (p.objeto == null) return;
        PosicionPoste anterior = p.posicion;
        p.posicion = posicion;
        int esquina = IndiceEsquina(p);
        if (esquina >= 0)
        {
            ColocarPoste(p, PosicionBase(esquina, _largo / 2f, _proyeccion, posicion));
            p.enEsquina = true;
        }
        else
        {
            // The old position is used here because PosicionATrackT measures distances against
            // that layout's lines.
            float t = PosicionATrackT(RefPoste(p), anterior);
            ColocarPoste(p, TrackTAPosicion(t, posicion));
        }
        ProcesarParte(p.objeto, new Vector3(1f, AlturaPoste(p), 1f));
        AplicarOffsetAtravez(p);
    }

    // Desplaza la sección del poste en la posición A TRAVÉS (los hijos que no son pórtico)
    private void AplicarOffsetAtravez(Poste p)
    {
        // Entering AtravezViga adds (d, 0, -d) to the non-portal children, with d built from the
        // face constants and posteResalteAtravez, about -0.0114 by default. Leaving subtracts the
        // stored shift. The early return when the flag already matches keeps repeated calls from
        // stacking the shift.
        if (p?.objeto == null) return;
        bool atravez = p.posicion == PosicionPoste.AtravezViga && posteResalteAtravez > 0f;
        if (p.seccionAtravez == atravez) return;
        List<Transform> hijosPoste = new List<Transform>();
        foreach (Transform t in p.objeto.transform) if (!t.name.StartsWith("portico")) hijosPoste.Add(t);
        if (hijosPoste.Count == 0) return;
        Vector3 sh;
        if (atravez)
        {
            float d = VIGA_CARA_EXTERIOR - posteResalteAtravez - POSTE_CARA_EXTERIOR;
            sh = new Vector3(d, 0f, -d);
        }
        else sh = -p.seccionShift;
        p.seccionAtravez = atravez;
        p.seccionShift = atravez ? sh : Vector3.zero;
        foreach (Transform t in hijosPoste) t.localPosition += sh;
    }

    /// <summary>
    /// Turning portals off only rebuilds. Turning them on goes through the coroutine, because a
    /// missing opposite leg may need the post template loaded first.
    /// </summary>
    public void SetPortico(bool activo)
    {
        if (postes.Count == 0) return;
        List<Poste> alcance = PostesEnAlcance();
        foreach (Poste p in alcance) p.porticoActivo = activo;
        if (!activo) { AplicarPorticos(); SincronizarSeleccionConGrupos(); return; }
        StartCoroutine(CompletarPorticosCoroutine(alcance));
    }

    /// <summary>
    /// After groups may have changed, finds the group that holds the selected object and selects
    /// the whole group again. The selection is cleared when the object is no longer in any visible
    /// group. The counter becomes idx + 1, so the next MoverPosteHibrida continues after this
    /// group.
    /// </summary>
    private void SincronizarSeleccionConGrupos()
    {
        if (mainController.postePlus == null) return;
        List<List<Poste>> ciclo = CalcularSeleccionables();
        int idx = ciclo.FindIndex(g => g.Exists(p => p.objeto == mainController.postePlus));
        if (idx < 0)
        {
            RestaurarHighlight(); mainController.postePlus = null; mainController.controlRotacion = 99; contadorPostesHibrida = 0; _bloque = null; return;
        }
        List<Poste> grupo = ciclo[idx];
        _bloque = grupo.Exists(p => p.porticoActivo) ? grupo : null;
        AplicarHighlight(grupo.ConvertAll(p => p.objeto));
        mainController.postePlus = DuenoVisible(grupo).objeto;
        contadorPostesHibrida = idx + 1;
        InicializarTrack();
        mainController.controlRotacion = 48;
    }

    /// <summary>
    /// Null when nothing is selected or the selected object is no longer in `postes`.
    /// </summary>
    private Poste PosteSeleccionado()
    {
        if (mainController.postePlus == null) return null;
        return postes.Find(p => p.objeto == mainController.postePlus);
    }

    // Alcance de las operaciones: el bloque, el poste seleccionado o todos
    private List<Poste> PostesEnAlcance()
    {
        // A block whose posts were all destroyed falls through to the single selection, and then
        // to every live post.
        if (_bloque != null)
        {
            List<Poste> vivos = _bloque.FindAll(p => p != null && p.objeto != null);
            if (vivos.Count > 0) return vivos;
        }
        Poste sel = PosteSeleccionado();
        if (sel != null) { List<Poste> l = new List<Poste>(); l.Add(sel); return l; }
        return postes.FindAll(q => q.objeto != null);
    }

    /// <summary>
    /// Corners are recognised by their fixed names. Copies and created partners return -1 and are
    /// treated as track posts.
    /// </summary>
    private int IndiceEsquina(Poste p)
    {
        switch (p.nombre)
        {
            case "poste1": return 0;
            case "poste2": return 1;
            case "poste3": return 2;
            case "poste4": return 3;
            default: return -1;
        }
    }

    // ─── Pergoframe: construcción y ciclo ────────────────────────────────────
    public void SetPergoframeModo(PergoframeModo modo, bool reconstruirCubiertas = true)
    {
        // Incrementing the generation makes a divider coroutine that is still loading discard its
        // result. Old pieces are destroyed both through _divisores and by name prefix under the
        // root, so untracked pieces go as well.
        _pergoframeModo = modo;
        _pergoframeGen++;
        foreach (DivisorPergoframe d in _divisores) foreach (GameObject g in d.piezas) if (g != null) Destroy(g);
        _divisores.Clear();
        if (_root != null)
            foreach (Transform hijo in _root)
                if (hijo.name.StartsWith("pergoframe_")) Destroy(hijo.gameObject);
        if (TieneDivisores && _root != null) StartCoroutine(ConstruirPergoframesCoroutine(_pergoframeGen));
        // ConstruirGridPaneles passes false here when it forces Doble during a build, so the
        // covers are not rebuilt again from inside that build.
        if (reconstruirCubiertas)
        {
            if (_panelFijoActivo) ConstruirCubiertaPanelFijo();
            if (_vidrioActivo) ConstruirCubiertaVidrio();
            if (_cubiertaAnimadaActiva) ConstruirCubiertaAnimada();
        }
        if (tipoToldo == "_tensor") AplicarTensores();
        // With dividers present, the divider coroutine rebuilds the grille once its pieces exist,
        // because the sections depend on them.
        if (_rejillaActiva && !TieneDivisores) ConstruirRejilla();   // con divisores la reconstruye la corrutina de divisores
        PergolaHibridaController ctl = GetComponent<PergolaHibridaController>();
        if (ctl != null) ctl.OnPergoframeModoCambiado();
    }

    public void CiclarPergoframe() { CiclarPergoframe(1); }
    // Dirección: 1 = siguiente en CICLO_PERGOFRAME, -1 = anterior
    public void CiclarPergoframe(int dir)
    {
        int n = CICLO_PERGOFRAME.Length;
        int i = System.Array.IndexOf(CICLO_PERGOFRAME, _pergoframeModo);
        if (i < 0) { SetPergoframeModo(PergoframeModo.Sencilla); return; }
        // The double modulo keeps negative steps in range. From index 0 with dir -1, ((0 - 1) % 4
        // + 4) % 4 = 3, which is DobleTransversal. Modes outside the cycle reset to Sencilla.
        SetPergoframeModo(CICLO_PERGOFRAME[((i + dir) % n + n) % n]);
    }

    /// <summary>
    /// Each divider is two copies of the beam template. Their [scaleZ] nodes are set to half the
    /// span they cross, they are placed at the divider's centre point and turned to opposite Y
    /// rotations.
    /// </summary>
    private IEnumerator ConstruirPergoframesCoroutine(int gen)
    {
        GameObject vigafab = null;
        yield return StartCoroutine(CargarGlb(urlViga, "hibrido_viga", go => vigafab = go));
        // The mode changed while the beam was loading, so this run drops its template and stops.
        if (gen != _pergoframeGen) { if (vigafab != null) Destroy(vigafab); yield break; }
        if (vigafab == null) { Debug.LogError("Pergoframe: fallo carga viga"); yield break; }
        DivisoresDeModo(_pergoframeModo, _largo, _proyeccion, out EjePergoframe eje, out float[] pos);
        for (int i = 0; i < pos.Length; i++)
        {
            DivisorPergoframe d = new DivisorPergoframe();
            d.eje = eje; d.posNominal = pos[i];
            bool esLong = eje == EjePergoframe.Longitudinal;
            float mitadAncho = esLong ? _proyeccion / 2f : _largo / 2f;
            Vector3 centro = esLong ? new Vector3(pos[i], _altura, -_proyeccion / 2f)
                                    : new Vector3(0f, _altura, pos[i]);
            float[] rots = esLong ? new float[] { 90f, -90f } : new float[] { 0f, 180f };
            string[] lados = esLong ? new string[] { "der", "izq" } : new string[] { "tras", "del" };
            for (int k = 0; k < 2; k++)
            {
                GameObject go = Instantiate(vigafab);
                go.name = $"pergoframe_{(esLong ? "L" : "T")}{i}_{lados[k]}";
                // The scale nodes are processed before parenting, like every other part, so the
                // tags also exist before RepintarMarco looks for metal nodes.
                ProcesarParte(go, new Vector3(1f, 1f, mitadAncho));
                go.transform.SetParent(_root, false);
                go.transform.localPosition = centro;
                go.transform.localRotation = Quaternion.Euler(0f, rots[k], 0f);
                RepintarMarco(go);
                d.piezas.Add(go);
            }
            _divisores.Add(d);
        }
        Destroy(vigafab);
        // The active beam variant is reapplied so the new pieces' canal children show the same
        // variant as the perimeter beams, and so elevated posts and tensors are updated.
        AplicarVigaSwitch(_vigaSwitchIndex);
        if (_rejillaActiva) ConstruirRejilla();
    }

    /// <summary>
    /// Resets cover, tensor and colour state, then loads the post, beam and portal templates in
    /// sequence. A catalog default that fails to load is replaced by the base post. A failed post
    /// or beam load hides the loading panel and stops. The hierarchy is capa → modelo → raiz, with
    /// capa placed on "punto_partida".
    /// </summary>
    private IEnumerator ConstruirCoroutine(float largo, float proyeccion, float altura)
    {
        _largo = largo;
        _proyeccion = proyeccion;
        _altura = altura;
        _panelFijoActivo = false;
        _vidrioActivo = false;
        _cubiertaAnimadaActiva = false;
        _cubiertaAnimadaGo = null;
        MostrarBotonesTecho(false);
        _divisores.Clear();
        _tensores.Clear();
        _tensorGen++;
        _colorMarco = null;
        _colorRejilla = null;
        _colorMarcoPanel = null;
        // The loading panel is shown by setting its scale to one and hidden by setting it to zero.
        // Every exit path of this coroutine hides it again.
        GameObject.Find("cargando_pnl").transform.localScale = Vector3.one;

        ModeloPoste modeloPoste = null;
        yield return StartCoroutine(ObtenerModeloPoste(UrlPosteActual, ModeloPosteNombre, m => modeloPoste = m));
        // The catalog default is cleared before retrying with the base post, so UrlPosteActual and
        // ModeloPosteNombre agree with the post actually built.
        if (modeloPoste == null && !string.IsNullOrEmpty(_modeloPosteDefecto))
        {
            Debug.LogWarning("PergolaHibrida: el poste del catálogo no está disponible — se usa el poste base");
            _modeloPosteDefecto = "";
            yield return StartCoroutine(ObtenerModeloPoste(urlPoste, "poste base", m => modeloPoste = m));
        }
        if (modeloPoste == null)
        {
            Debug.LogError("PergolaHibrida: fallo la carga del poste");
            GameObject.Find("cargando_pnl").transform.localScale = Vector3.zero;
            yield break;
        }
        GameObject postefab = modeloPoste.fab;
        _postefab = postefab;

        GameObject vigafab = null;
        yield return StartCoroutine(CargarGlb(urlViga, "hibrido_viga", go => vigafab = go));
        if (vigafab == null)
        {
            Debug.LogError("PergolaHibrida: fallo la carga de la viga");
            GameObject.Find("cargando_pnl").transform.localScale = Vector3.zero;
            yield break;
        }
        // Measured on the unscaled template. A zero or negative height falls back to 0.1 m.
        alturaViga = ObtenerBounds(vigafab).size.y;
        if (alturaViga <= 0f) alturaViga = 0.1f;

        if (_porticofab != null) Destroy(_porticofab);
        _porticofab = null;
        yield return StartCoroutine(CargarGlb(urlPortico, "hibrido_portico", go => _porticofab = go));
        // The portal template is kept hidden and survives scene loads. Each portal is instantiated
        // from it later.
        if (_porticofab != null)
        {
            porticoPerfilSize = ObtenerBounds(_porticofab).size.z;
            _porticofab.SetActive(false);
            DontDestroyOnLoad(_porticofab);
        }

        // The previous model layer is found by the name in capaActiva and replaced by a new layer
        // with the same name.
        GameObject capaAnterior = GameObject.Find(mainController.capaActiva);
        if (capaAnterior != null) Destroy(capaAnterior);
        // For example, tipoToldo "_gazebo", largo 4 and proyeccion 3 give "pergola
        // hibrida_gazebo_4_3".
        string nombreModelo = string.Format("{0}_{1}_{2}_{3}", "pergola hibrida", tipoToldo.TrimStart('_'), largo, proyeccion);
        GameObject capa = new GameObject(mainController.capaActiva);
        capa.tag = "Player";
        DontDestroyOnLoad(capa);
        GameObject inicio = GameObject.Find("punto_partida");
        // The scale reference is the fourth ancestor of punto_partida, the same transform that
        // EscalaBaseReferencia reads.
        Transform referencia = inicio.transform.parent.parent.parent.parent;
        capa.transform.position = inicio.transform.position;
        capa.transform.eulerAngles = inicio.transform.eulerAngles;
        capa.transform.localScale = referencia.localScale;
        _escalaBase = referencia.localScale;
        GameObject modelo = new GameObject(nombreModelo);
        modelo.transform.SetParent(capa.transform, false);
        GameObject raiz = new GameObject(nombreModelo);
        raiz.transform.SetParent(modelo.transform, false);
        _root = raiz.transform;

        float mitadX = largo / 2f;
        string[] nombresPoste = new string[] { "poste1", "poste2", "poste3", "poste4" };
        // The highlight is restored and the caches are emptied before the post list is replaced,
        // so no renderer of the old model stays registered.
        RestaurarHighlight();
        _matCache.Clear();
        postes.Clear();
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Instantiate(postefab);
            go.name = nombresPoste[i];
            go.SetActive(true);
            // The [scaleY] nodes get the full post height. For elevated positions that includes
            // the beam height plus 0.122.
            ProcesarParte(go, new Vector3(1f, AlturaPoste(altura, posicionPoste), 1f));
            go.transform.SetParent(_root, false);
            Poste p = new Poste(nombresPoste[i], go, ESQUINA_TRASERA[i]);
            p.posicion = posicionPoste;
            p.modeloId = modeloPoste.url;
            ColocarPoste(p, PosicionBase(i, mitadX, proyeccion, posicionPoste), ROT_Y_ESQUINA[i]);
            AplicarOffsetAtravez(p);
            postes.Add(p);
            CachearMaterialesBase(go);
        }
        AplicarTipo();
        AplicarPorticos();

        float mitadZ = proyeccion / 2f;
        string[] nombresViga = new string[] { "viga_trasera", "viga_derecha", "viga_delantera", "viga_izquierda" };
        Vector3[] posViga = new Vector3[]
        {
            new Vector3(0f, altura, 0f),
            new Vector3(mitadX, altura, -mitadZ),
            new Vector3(0f, altura, -proyeccion),
            new Vector3(-mitadX, altura, -mitadZ)
        };
        // The Z scale is half the side length times 1.0045. With largo 4, the rear and front beams
        // get 2.009.
        Vector3[] escViga = new Vector3[]
        {
            new Vector3(1f, 1f, largo / 2f * 1.0045f),
            new Vector3(1f, 1f, proyeccion / 2f * 1.0045f),
            new Vector3(1f, 1f, largo / 2f * 1.0045f),
            new Vector3(1f, 1f, proyeccion / 2f * 1.0045f)
        };
        float[] rotViga = new float[] { 0f, 90f, 180f, -90f };
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Instantiate(vigafab);
            go.name = nombresViga[i];
            ProcesarParte(go, escViga[i]);
            go.transform.SetParent(_root, false);
            go.transform.localPosition = posViga[i];
            go.transform.localRotation = Quaternion.Euler(0f, rotViga[i], 0f);
        }
        Destroy(vigafab);

        // The trigger box is sized from the layer's world bounds, and its centre is converted into
        // the layer's local space.
        Bounds bCapa = ObtenerBounds(capa);
        BoxCollider col = capa.AddComponent<BoxCollider>();
        col.isTrigger = true;
        col.size = bCapa.size;
        col.center = capa.transform.InverseTransformPoint(bCapa.center);
        mainController.modeloObjeto = capa;
        mainController.cambiarEstado(CONTROLS.MOVER_3D);
        GetComponent<ButonColor>().CambiarColor("MOVER 3D");

        // The floor shadow sits at the frame centre. The wall shadow is turned -90° about X, and
        // ActualizarSombraPared shows it only for wall-mounted types.
        GameObject sombraFab = Resources.Load<GameObject>("sombra_prefab");
        if (sombraFab != null)
        {
            GameObject sombra = Instantiate(sombraFab);
            sombra.name = "sombra_prefab";
            sombra.transform.SetParent(_root, false);
            sombra.transform.localPosition = new Vector3(0f, 0f, -_proyeccion / 2f);
            sombra.transform.localRotation = Quaternion.identity;
            GameObject sombraPared = Instantiate(sombraFab);
            sombraPared.name = "sombra_pared";
            sombraPared.transform.SetParent(_root, false);
            sombraPared.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            ActualizarSombraPared();
        }
        else
        {
            Debug.LogWarning("PergolaHibrida: no se encontró Resources/sombra_prefab");
        }

        raiz.AddComponent<Model3DLiveController>().modelo = new Elemento3d("2060");
        // Every object tagged "menu" is hidden by setting its scale to zero.
        GameObject[] menus = GameObject.FindGameObjectsWithTag("menu");
        for (int i = 0; i < menus.Length; i++) menus[i].transform.localScale = Vector3.zero;

        // Mode-dependent parts are rebuilt for the new frame. Incrementing the generation first
        // invalidates any older divider coroutine.
        if (TieneDivisores)
        {
            _pergoframeGen++;
            StartCoroutine(ConstruirPergoframesCoroutine(_pergoframeGen));
        }
        // Each build starts on the first beam variant.
        _vigaSwitchIndex = 0;
        AplicarVigaSwitch(0);
        if (tipoToldo == "_tensor") AplicarTensores();
        if (_rejillaActiva) ConstruirRejilla();
        GameObject.Find("cargando_pnl").transform.localScale = Vector3.zero;
    }

    // Altura de la variante activa de la viga (canal activo); si no se puede medir, la del .glb de origen
    private float AlturaVigaActual()
    {
        // Only the first canal counts, because every path breaks after it. Its active child's
        // height is returned, and alturaViga is used when that canal lacks the index, has no
        // renderers or measures zero.
        if (_root != null)
            foreach (Transform canal in CanalesDeRoot())
            {
                if (_vigaSwitchIndex >= canal.childCount) break;                      // canal sin variante activa
                if (!BoundsLocalDeRoot(canal.GetChild(_vigaSwitchIndex).gameObject, out var mn, out var mx)) break;   // nodo vacío
                float alto = mx.y - mn.y;
                if (alto > 0f) return alto;
                break;
            }
        return alturaViga;
    }

    private static bool EsElevado(PosicionPoste p) { return p != PosicionPoste.BajoViga; }
    private static bool EsLateral(PosicionPoste p) { return p == PosicionPoste.Lateral || p == PosicionPoste.LateralInv; }

    /// <summary>
    /// Elevated posts rise past the beam: altura + active beam height + 0.122. With altura 2.5 and
    /// a 0.1 m beam that is 2.722, written into the [scaleY] node, which is expected to be 1 m tall
    /// at scale 1.
    /// </summary>
    private float AlturaPoste(float altura, PosicionPoste posicion)
    {
        return EsElevado(posicion) ? altura + AlturaVigaActual() + 0.122f : altura;
    }

    // [extraY] agranda solo el poste
    private float AlturaPoste(Poste p) { return AlturaPoste(_altura, p.posicion) + p.alturaExtra; }

    /// <summary>
    /// Corner positions in the index order of the tables above, with the lateral offsets added for
    /// Lateral and LateralInv.
    /// </summary>
    private Vector3 PosicionBase(int i, float mitadX, float proyeccion, PosicionPoste posicion)
    {
        Vector3[] esquinas = new Vector3[]
        {
            new Vector3(-mitadX, 0f, 0f),
            new Vector3(mitadX, 0f, 0f),
            new Vector3(mitadX, 0f, -proyeccion),
            new Vector3(-mitadX, 0f, -proyeccion)
        };
        Vector3 pos = esquinas[i];
        if (posicion == PosicionPoste.Lateral) pos += LATERAL_OFFSETS[i];
        else if (posicion == PosicionPoste.LateralInv) pos += LATERAL_INV_OFFSETS[i];
        return pos;
    }

    /// <summary>
    /// _gazebo shows every post, _postes hides rear posts, and _entremuros and _tensor hide all
    /// posts. Removed corners stay hidden in every case. Portal objects are hidden for _entremuros
    /// and _tensor.
    /// </summary>
    private void AplicarTipo()
    {
        foreach (Poste p in postes)
        {
            if (p.objeto == null) continue;
            bool visible;
            switch (tipoToldo)
            {
                case "_gazebo": visible = true; break;
                case "_entremuros": visible = false; break;
                case "_tensor": visible = false; break;
                case "_postes": visible = !p.esTrasero; break;
                default: visible = true; break;
            }
            // A removed corner stays hidden whatever the type, until AdoptarSocioPortico clears
            // the flag.
            if (p.dadoDeBaja) visible = false;
            p.objeto.SetActive(visible);
            if (p.portico != null) p.portico.SetActive(tipoToldo != "_entremuros" && tipoToldo != "_tensor");
        }
        ActualizarSombraPared();
    }

    /// <summary>
    /// Types mounted against a wall. They show the wall shadow, and they need no portal leg on the
    /// rear beam.
    /// </summary>
    private bool TipoContraPared
    {
        get { return tipoToldo == "_postes" || tipoToldo == "_entremuros" || tipoToldo == "_tensor"; }
    }

    /// <summary>
    /// Places the wall shadow at the origin, then lifts it so its lowest point is at root y = 0.
    /// </summary>
    private void ActualizarSombraPared()
    {
        if (_root == null) return;
        Transform sombra = _root.Find("sombra_pared");
        if (sombra == null) return;
        sombra.gameObject.SetActive(TipoContraPared);
        if (!TipoContraPared) return;
        sombra.localPosition = Vector3.zero;
        if (BoundsLocalDeRoot(sombra.gameObject, out Vector3 mn, out _))
            sombra.localPosition = new Vector3(0f, -mn.y, 0f);
    }

    // ─── Tensores ─────────────────────────────────────────────────────────────
    private void PuntosTensor(out string[] nombres, out float[] xObjetivos, out int[] modosX)
    {
        // The two outer tensors line up with the outer X edges of the side beams: mode -1 aligns
        // the tensor's min X and +1 its max X. Each longitudinal divider adds a centred tensor
        // (mode 0) at its nominal X. Triple with largo 6 adds intermediates at X = -1 and 1.
        // Transversal dividers add none.
        List<string> n = new List<string> { "tensor_izquierdo", "tensor_derecho" };
        List<float> x = new List<float>
        {
            BordeXDeViga("viga_izquierda", -1, -_largo / 2f),
            BordeXDeViga("viga_derecha",   +1,  _largo / 2f)
        };
        List<int> m = new List<int> { -1, +1 };
        DivisoresDeModo(_pergoframeModo, _largo, _proyeccion, out EjePergoframe eje, out float[] pos);
        if (eje == EjePergoframe.Longitudinal)
            for (int i = 0; i < pos.Length; i++) { n.Add("tensor_intermedio_" + i); x.Add(pos[i]); m.Add(0); }
        nombres = n.ToArray(); xObjetivos = x.ToArray(); modosX = m.ToArray();
    }

    // Borde X de la viga o fallback
    private float BordeXDeViga(string vigaNombre, int lado, float fallback)
    {
        // A positive lado returns the beam's max X, any other value its min X. The nominal edge is
        // used when the beam is missing or unmeasurable.
        Transform viga = _root != null ? _root.Find(vigaNombre) : null;
        if (viga == null) return fallback;
        if (!BoundsLocalDeRoot(viga.gameObject, out Vector3 mn, out Vector3 mx)) return fallback;
        return lado >= 0 ? mx.x : mn.x;
    }

    // Canto inferior de la viga izquierda
    private float ApoyoTensorY()
    {
        // Lowest Y of the left beam in root space, with canal children scaled to zero included.
        // Falls back to the frame height.
        Transform viga = _root != null ? _root.Find("viga_izquierda") : null;
        if (viga != null && BoundsLocalDeRoot(viga.gameObject, out Vector3 mn, out _)) return mn.y;
        return _altura;
    }

    /// <summary>
    /// Requires the left beam, which ConstruirCoroutine creates. Without it the old tensors are
    /// still cleared.
    /// </summary>
    private void AplicarTensores()
    {
        _tensorGen++;
        LimpiarTensores();
        if (_root == null || _root.Find("viga_izquierda") == null) return;
        StartCoroutine(ConstruirTensoresCoroutine(_tensorGen));
    }

    public void EliminarTensores() { _tensorGen++; LimpiarTensores(); }

    /// <summary>
    /// Also destroys root children named "tensor_*" that are not in the list.
    /// </summary>
    private void LimpiarTensores()
    {
        foreach (GameObject t in _tensores)
            if (t != null) Destroy(t);
        _tensores.Clear();
        if (_root != null)
            foreach (Transform hijo in _root)
                if (hijo.name.StartsWith("tensor_")) Destroy(hijo.gameObject);
    }

    /// <summary>
    /// The model is chosen by projection: with the default threshold 5, a projection of 5 uses the
    /// single tensor and 5.1 the double. Each template is loaded once, kept hidden and reused.
    /// </summary>
    private IEnumerator ConstruirTensoresCoroutine(int gen)
    {
        bool doble = _proyeccion > tensorUmbralProyeccion;
        GameObject fab = doble ? _tensorfabDoble : _tensorfabSencillo;
        if (fab == null)
        {
            yield return StartCoroutine(CargarGlb(doble ? urlTensorDoble : urlTensorSencillo, doble ? "hibrido_tensor_doble" : "hibrido_tensor_sencillo", go => fab = go));
            if (fab != null) { fab.name = doble ? "hibrido_tensor_doble" : "hibrido_tensor_sencillo"; fab.SetActive(false); DontDestroyOnLoad(fab); }
            if (doble) _tensorfabDoble = fab; else _tensorfabSencillo = fab;
        }
        // A superseded run stops here, but the template it loaded has already been stored for
        // reuse.
        if (gen != _tensorGen) yield break;
        if (fab == null) { Debug.LogError("PergolaHibrida: falló la carga del tensor"); yield break; }
        PuntosTensor(out string[] nombres, out float[] xs, out int[] modosX);
        float apoyoY = ApoyoTensorY() + tensorMargenY;
        for (int i = 0; i < nombres.Length; i++)
        {
            GameObject t = Instantiate(fab);
            t.name = nombres[i];
            t.SetActive(true);
            // With a target of one, ProcessarParte sets every scale node to 1 and applies the tags
            // from the node names.
            ProcesarParte(t, Vector3.one);
            t.transform.SetParent(_root, false);
            t.transform.localPosition = Vector3.zero;
            t.transform.localRotation = Quaternion.Euler(TENSOR_ROT_EULER);
            ColocarTensorPorBounds(t, xs[i], modosX[i], apoyoY);
            _tensores.Add(t);
        }
    }

    // X a la arista de viga, Z a la fachada frontal (+ offset), Y al apoyo
    private void ColocarTensorPorBounds(GameObject t, float xObjetivo, int modoX, float apoyoY)
    {
        // Works in root space after parenting. The tensor is shifted so its chosen X edge or
        // centre lands on xObjetivo, its max Z on tensorOffsetZ and its min Y on apoyoY. Bounds x
        // from -0.1 to 0.1 with xObjetivo -3 and mode -1 shift X by -2.9.
        if (!BoundsLocalDeRoot(t, out Vector3 mn, out Vector3 mx)) return;
        Vector3 p = t.transform.localPosition;
        p.x += modoX < 0 ? (xObjetivo - mn.x) : modoX > 0 ? (xObjetivo - mx.x) : (xObjetivo - (mn.x + mx.x) * 0.5f);
        p.z += tensorOffsetZ - mx.z;
        p.y += apoyoY - mn.y;
        t.transform.localPosition = p;
        float prof = mx.z - mn.z;
        if (prof > _proyeccion + 0.01f)
            Debug.LogWarning("PergolaHibrida: tensor (" + prof.ToString("0.00") + " m) excede la proyección (" + _proyeccion.ToString("0.00") + " m)");
    }

    // Recoloca los tensores presentes cuando cambian las bounds de la viga
    private void ReposicionarTensores()
    {
        // Pairs tensors with points by index, matching the order in which
        // ConstruirTensoresCoroutine created them. Extra entries on either side are left as they
        // are.
        PuntosTensor(out _, out float[] xs, out int[] modosX);
        float apoyoY = ApoyoTensorY() + tensorMargenY;
        for (int i = 0; i < _tensores.Count && i < xs.Length; i++)
            if (_tensores[i] != null) ColocarTensorPorBounds(_tensores[i], xs[i], modosX[i], apoyoY);
    }

    // ─── Pórticos ───────────────────────────────────────────────────────────
    // Viga más cercana al poste: 0=trasera, 1=derecha, 2=delantera, 3=izquierda
    private int VigaDeApoyo(Poste p)
    {
        // Measures the distance from the reference point to the four beam lines, moved outward for
        // lateral posts. Ties go to rear, then front, then right. With largo 4 and proyeccion 3, a
        // BajoViga post at (1.9, 0, -1) is 0.1 from the right line, so the result is 1.
        if (p == null || p.objeto == null) return 0;
        Vector3 r = RefPoste(p);
        float halfX = _largo / 2f;
        bool lat = EsLateral(p.posicion);
        float dT = Mathf.Abs(r.z - (lat ? LATERAL_OFFSET : 0f));
        float dD = Mathf.Abs(r.z - (lat ? -(_proyeccion + LATERAL_OFFSET) : -_proyeccion));
        float dR = Mathf.Abs(r.x - (lat ? (halfX + LATERAL_OFFSET_X) : halfX));
        float dL = Mathf.Abs(r.x - (lat ? -(halfX + LATERAL_OFFSET_X) : -halfX));
        float dMin = Mathf.Min(Mathf.Min(dT, dD), Mathf.Min(dR, dL));
        if (dMin == dT) return 0;          // 0=trasera
        if (dMin == dD) return 2;          // 2=delantera
        if (dMin == dR) return 1;          // 1=derecha
        return 3;                          // 3=izquierda
    }

    // El arco abarca en X cuando apoya en viga izq/der (1/3)
    private bool ArcoCruzaEnX(Poste p) { int a = VigaDeApoyo(p); return a == 1 || a == 3; }

    /// <summary>
    /// Loads the base post template only when a partner must be created and no template is cached.
    /// Then, for each elevated post in scope, it either creates a partner on the opposite beam,
    /// adopts and realigns an existing post, or leaves a half portal where the wall makes the rear
    /// leg unnecessary.
    /// </summary>
    private IEnumerator CompletarPorticosCoroutine(List<Poste> alcance)
    {
        bool necesitanSocio = false;
        foreach (Poste p in alcance)
            if (p.objeto != null && EsElevado(p.posicion) && SocioNecesario(p) && BuscarSocioPortico(p) == null) { necesitanSocio = true; break; }
        if (necesitanSocio && _postefab == null)
        {
            GameObject fab = null;
            yield return StartCoroutine(CargarGlb(urlPoste, "hibrido_poste", go => fab = go));
            if (fab != null) { fab.SetActive(false); DontDestroyOnLoad(fab); _postefab = fab; }
            // The model may have been rebuilt or discarded during the download.
            if (_root == null) yield break;  // el modelo se descartó durante la carga
        }
        foreach (Poste p in alcance)
        {
            if (p.objeto == null || !EsElevado(p.posicion)) continue;
            // Only a wall-mounted type with the opposite leg on the rear beam skips the partner.
            if (!SocioNecesario(p)) { Debug.Log("PergolaHibrida: " + p.nombre + " → medio pórtico (viga contra la pared, sin pata trasera)"); continue; }
            Poste socio = BuscarSocioPortico(p);
            if (socio == null) CrearSocioPortico(p);
            else if (!SocioCierraArco(p, socio)) AdoptarSocioPortico(p, socio);
            NormalizarRotacionArco(p);
            NormalizarRotacionArco(socio);
        }
        AplicarTipo();
        AplicarPorticos();
        SincronizarSeleccionConGrupos();
    }

    /// <summary>
    /// A candidate must span the same way, sit on the other side of the frame centre and lie within
    /// TOL_SOCIO along the beam, and the closest wins. A post at x = 1.0 on the front beam pairs
    /// with a rear post at x = 1.3 (0.3 apart) but not with one at x = 1.5.
    /// </summary>
    private Poste BuscarSocioPortico(Poste p)
    {
        bool cruzaX = ArcoCruzaEnX(p);
        Vector3 r = RefPoste(p);
        float halfP = -_proyeccion / 2f;
        Poste mejor = null; float menor = float.MaxValue;
        foreach (Poste q in postes)
        {
            if (q == p || q.objeto == null || ArcoCruzaEnX(q) != cruzaX) continue;
            Vector3 rq = RefPoste(q);
            if (cruzaX ? ((rq.x > 0f) == (r.x > 0f)) : ((rq.z > halfP) == (r.z > halfP))) continue;
            float sep = cruzaX ? Mathf.Abs(rq.z - r.z) : Mathf.Abs(rq.x - r.x);
            if (sep <= TOL_SOCIO && sep < menor) { menor = sep; mejor = q; }
        }
        return mejor;
    }

    /// <summary>
    /// An existing partner closes the arc only if it has the same position kind, its portal is on
    /// and it falls in the same rounded key. Otherwise it is adopted and realigned.
    /// </summary>
    private bool SocioCierraArco(Poste p, Poste socio)
    {
        return socio.posicion == p.posicion && socio.porticoActivo && MismaLlaveArco(p, socio);
    }

    // Llave del arco: eje constante redondeado a 0.05
    private bool MismaLlaveArco(Poste a, Poste b)
    {
        Vector3 ra = RefPoste(a), rb = RefPoste(b);
        // Keys round to 5 cm cells: 1.02 / 0.05 = 20.4 → 20 and 1.04 / 0.05 = 20.8 → 21, so posts
        // only 2 cm apart can land in different cells.
        if (!ArcoCruzaEnX(a)) return Mathf.RoundToInt(ra.x / 0.05f) == Mathf.RoundToInt(rb.x / 0.05f);
        return Mathf.RoundToInt(ra.z / 0.05f) == Mathf.RoundToInt(rb.z / 0.05f);
    }

    // Adopta el socio existente como pata opuesta del pórtico de [p]
    private void AdoptarSocioPortico(Poste p, Poste socio)
    {
        // The partner is revived if it was a removed corner, and it copies p's height and position
        // kind. It is then moved onto the opposite beam at p's coordinate and marked as a track
        // post, so it no longer keeps a fixed corner rotation.
        socio.dadoDeBaja = false;
        socio.porticoActivo = true;
        socio.alturaExtra = p.alturaExtra;
        AplicarPosicionAPoste(socio, p.posicion);
        ColocarPoste(socio, PosicionSocioPortico(p));
        socio.enEsquina = false;
        // Recomputed so the _postes type hides the partner when it lands on the rear beam.
        socio.esTrasero = VigaSocioPortico(p) == 0;
        NormalizarRotacionArco(socio);
        Debug.Log("PergolaHibrida: pórtico de " + p.nombre + " cerrado con " + socio.nombre + " (existente)");
    }

    // Ajusta la rotación Y del poste a la de su cuadrante (las esquinas quedan intactas)
    private void NormalizarRotacionArco(Poste p)
    {
        if (p == null || p.objeto == null) return;
        // Corners that have not left their corner keep the fixed corner rotation.
        if (IndiceEsquina(p) >= 0 && p.enEsquina) return;   // rotación fija de esquina
        Vector3 r = RefPoste(p);
        float cuadrante = RotYPorCuadrante(r);
        // Rotations within half a degree of the quadrant's value are left alone, so repeated calls
        // do not re-place the post.
        if (Mathf.Abs(Mathf.DeltaAngle(p.objeto.transform.localEulerAngles.y, cuadrante)) < 0.5f) return;
        ColocarPoste(p, r, cuadrante);
        Debug.Log("PergolaHibrida: " + p.nombre + " reorientado a " + cuadrante.ToString("0") + "° (cuadrante) para alinear el pórtico");
    }

    // Crea el poste del extremo opuesto del pórtico
    private void CrearSocioPortico(Poste p)
    {
        // Without a template the arc is left open. Otherwise the new post copies p's position
        // kind, extra height and portal flag, and takes the rotation of the quadrant it lands in.
        if (_postefab == null) { Debug.LogWarning("PergolaHibrida: sin plantilla de poste — el pórtico de " + p.nombre + " queda sin apoyo en el extremo opuesto"); return; }
        Vector3 dest = PosicionSocioPortico(p);
        bool esTrasero = VigaSocioPortico(p) == 0;
        GameObject go = Instantiate(_postefab);
        go.name = "poste_extra_" + postes.Count;
        go.SetActive(true);
        ProcesarParte(go, new Vector3(1f, AlturaPoste(_altura, p.posicion) + p.alturaExtra, 1f));
        go.transform.SetParent(_root, false);
        Poste extra = new Poste(go.name, go, esTrasero);
        extra.posicion = p.posicion;
        extra.modeloId = UrlPosteActual;
        extra.alturaExtra = p.alturaExtra;
        extra.porticoActivo = true;
        extra.enEsquina = false;
        ColocarPoste(extra, dest, RotYPorCuadrante(dest));
        AplicarOffsetAtravez(extra);
        postes.Add(extra);
        CachearMaterialesBase(go);
        HeredarColorPoste(go, p.objeto);
        Debug.Log("PergolaHibrida: creado " + go.name + " para cerrar el pórtico de " + p.nombre);
    }

    // Viga del extremo opuesto del pórtico de [p]
    private int VigaSocioPortico(Poste p)
    {
        Vector3 r = RefPoste(p);
        // A post in the front half (z ≤ -proyeccion/2) pairs with the rear beam (0), and a post in
        // the rear half with the front beam (2). For arcs across X, the right half (x ≥ 0) pairs
        // with the left beam (3) and the left half with the right beam (1).
        if (!ArcoCruzaEnX(p)) return r.z <= -_proyeccion / 2f ? 0 : 2;    // 0=trasera, 2=delantera
        return r.x >= 0f ? 3 : 1;                                          // 1=derecha, 3=izquierda
    }

    // Contra pared no hace falta pata en la viga trasera
    private bool SocioNecesario(Poste p) { return VigaSocioPortico(p) != 0 || !TipoContraPared; }

    /// <summary>
    /// Keeps the coordinate along the beam and snaps the other coordinate onto the opposite beam
    /// line, adding the lateral offset for lateral posts. With proyeccion 3, a BajoViga post at (1,
    /// 0, -3) maps to (1, 0, 0).
    /// </summary>
    private Vector3 PosicionSocioPortico(Poste p)
    {
        Vector3 r = RefPoste(p);
        int v = VigaSocioPortico(p);
        float halfX = _largo / 2f;
        Vector3 latSeg = EsLateral(p.posicion) ? LateralSegOffset(v) : Vector3.zero;
        switch (v)
        {
            case 0: r.z = 0f + latSeg.z; break;                      // viga trasera
            case 1: r.x = halfX + latSeg.x; break;                   // viga derecha
            case 2: r.z = -_proyeccion + latSeg.z; break;            // viga delantera
            default: r.x = -halfX + latSeg.x; break;                 // viga izquierda
        }
        return r;
    }

    /// <summary>
    /// Removes every portal within this call using DestroyImmediate, so later code in the same
    /// frame does not see them. It then builds one portal per arc from the visible elevated posts
    /// whose portal is on, grouped by the rounded coordinate that stays constant along the arc.
    /// Skipped for _entremuros and _tensor.
    /// </summary>
    private void AplicarPorticos()
    {
        foreach (Poste p in postes)
            if (p.portico != null) { DestroyImmediate(p.portico); p.portico = null; }
        if (tipoToldo == "_entremuros" || tipoToldo == "_tensor") return;
        Dictionary<int, List<Poste>> ejesX = new Dictionary<int, List<Poste>>();   // llave = X del arco
        Dictionary<int, List<Poste>> ejesZ = new Dictionary<int, List<Poste>>();   // llave = Z del arco
        foreach (Poste p in postes)
        {
            // Hidden posts, including removed corners and rear posts under _postes, get no portal.
            if (p.objeto == null || !p.objeto.activeSelf) continue;
            if (p.porticoActivo && EsElevado(p.posicion))
            {
                Vector3 r = RefPoste(p);
                Dictionary<int, List<Poste>> ejes = ArcoCruzaEnX(p) ? ejesZ : ejesX;
                int llave = ArcoCruzaEnX(p) ? Mathf.RoundToInt(r.z / 0.05f) : Mathf.RoundToInt(r.x / 0.05f);
                List<Poste> lista;
                if (!ejes.TryGetValue(llave, out lista)) { lista = new List<Poste>(); ejes[llave] = lista; }
                lista.Add(p);
            }
        }
        foreach (List<Poste> lista in ejesX.Values)
        {
            // The span starts as the full projection and widens to include posts outside it.
            // Lateral posts at z 0.2 and -3.2 with proyeccion 3 give a span of 3.4.
            float zMax = 0f, zMin = -_proyeccion;
            foreach (Poste p in lista)
            {
                float z = RefPoste(p).z;
                if (z > zMax) zMax = z;
                if (z < zMin) zMin = z;
            }
            ConstruirPorticoEje(DuenoVisible(lista), false, zMax, zMin);
        }
        foreach (List<Poste> lista in ejesZ.Values)
        {
            // Same widening along X, starting from the full length.
            float xMax = _largo / 2f, xMin = -xMax;
            foreach (Poste p in lista)
            {
                float x = RefPoste(p).x;
                if (x > xMax) xMax = x;
                if (x < xMin) xMin = x;
            }
            ConstruirPorticoEje(DuenoVisible(lista), true, xMax, xMin);
        }
    }

    // Primer poste activo del grupo (o el primero si ninguno lo está)
    private Poste DuenoVisible(List<Poste> lista)
    {
        // The first visible post of a group owns its portal and becomes postePlus, so selecting
        // any post of an arc resolves to the same object.
        Poste dueno = lista[0];
        foreach (Poste p in lista)
            if (p.objeto.activeSelf) { dueno = p; break; }
        return dueno;
    }

    /// <summary>
    /// Sets the portal's [scaleY] nodes to the span and stands it up with -90° about X, plus 90°
    /// about Y for arcs across X. It then measures its vertices in root space and slides it along
    /// the arc so its end on the owner's side meets the owner's coordinate. Finally it is set on
    /// the post top and parented to the post, keeping its world pose.
    /// </summary>
    private void ConstruirPorticoEje(Poste p, bool ejeX, float spanMax, float spanMin)
    {
        if (_porticofab == null || p.objeto == null) return;
        Vector3 r = RefPoste(p);
        float span = spanMax - spanMin;
        GameObject go = Instantiate(_porticofab);
        go.name = "portico_" + p.nombre;
        go.SetActive(true);
        ProcesarParte(go, new Vector3(1f, span, 1f));
        go.transform.SetParent(_root, false);
        if (ejeX) { go.transform.localPosition = new Vector3(spanMax, 0f, r.z); go.transform.localRotation = Quaternion.Euler(-90f, 90f, 0f); }
        else { go.transform.localPosition = new Vector3(r.x, 0f, spanMax); go.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f); }
        // Extremos del pórtico medidos en espacio local del root
        float minL = float.MaxValue, maxL = float.MinValue;
        foreach (MeshFilter mf in go.GetComponentsInChildren<MeshFilter>(true))
        {
            if (mf.sharedMesh == null) continue;
            foreach (Vector3 v in mf.sharedMesh.vertices)
            {
                Vector3 loc = _root.InverseTransformPoint(mf.transform.TransformPoint(v));
                float a = ejeX ? loc.z : loc.x;
                if (a < minL) minL = a; if (a > maxL) maxL = a;
            }
        }
        float iPos = ejeX ? r.z : r.x;
        float centroEje = ejeX ? -_proyeccion / 2f : 0f;
        // An owner in the rear half, or on the right, aligns the maximum end, otherwise the
        // minimum end. With the owner at z = 0 and vertices from -3.05 to 0.02, the portal shifts
        // by -0.02.
        float ajuste = iPos > centroEje ? iPos - maxL : iPos - minL;
        Vector3 pl = go.transform.localPosition;
        if (ejeX) pl.z += ajuste; else pl.x += ajuste;
        go.transform.localPosition = pl;
        ColocarPorticoSobrePoste(go, p.objeto);
        // Parenting keeps the world pose, so the portal follows later moves and scaling of its
        // post.
        go.transform.SetParent(p.objeto.transform, true);
        p.portico = go;
        HeredarColorPoste(go, p.objeto);
    }

    // Pinta las piezas metálicas de [destino] con el material base del poste
    private void HeredarColorPoste(GameObject destino, GameObject poste)
    {
        // Writes both the cache and the renderer, so a later RestaurarHighlight keeps the
        // inherited colour. Each renderer gets one copy of the material per slot, with at least
        // one slot.
        Material mat = MaterialBasePoste(poste);
        if (mat == null) return;
        foreach (Transform t in destino.GetComponentsInChildren<Transform>(true))
        {
            if (!t.CompareTag("metal")) continue;
            Renderer r = t.GetComponent<Renderer>();
            if (r == null) continue;
            int n = Mathf.Max(r.sharedMaterials.Length, 1);
            Material[] mats = new Material[n];
            for (int i = 0; i < n; i++) mats[i] = mat;
            _matCache[r] = mats;
            r.materials = mats;
        }
    }

    // Material metálico del poste (sin contar el pórtico); si está resaltado, el guardado en la caché
    private Material MaterialBasePoste(GameObject poste)
    {
        // Takes the first metal renderer outside any portal subtree. While the post is highlighted
        // its renderer shows the highlight material, so the cached real material is returned
        // instead.
        bool resaltado = _highlightedPosts.Contains(poste);
        foreach (Transform t in poste.GetComponentsInChildren<Transform>(true))
        {
            if (!t.CompareTag("metal")) continue;
            bool enPortico = false;
            for (Transform h = t; h != null && h != poste.transform; h = h.parent)
                if (h.name.StartsWith("portico")) { enPortico = true; break; }
            if (enPortico) continue;
            Renderer r = t.GetComponent<Renderer>();
            if (r == null) continue;
            Material[] cache;
            if (resaltado && _matCache.TryGetValue(r, out cache)) return cache.Length == 0 ? null : cache[0];
            return r.sharedMaterial;
        }
        return null;
    }

    /// <summary>
    /// Lifts the portal so its lowest point meets the post's highest point, measuring the post with
    /// the portal subtree excluded, both in root space.
    /// </summary>
    private void ColocarPorticoSobrePoste(GameObject portico, GameObject poste)
    {
        if (portico == null || poste == null) return;
        if (!BoundsLocalDeRoot(portico, out var porMn, out _)) return;            // canto inferior local del pórtico
        if (!BoundsLocalDeRoot(poste, out _, out var posMx, false, portico.transform)) return;   // canto superior del poste (sin el pórtico)
        Vector3 p = portico.transform.localPosition;
        p.y += posMx.y - porMn.y;                                                // apoya en el canto superior del poste
        portico.transform.localPosition = p;
    }

    private float AlturaActualPoste(GameObject poste)
    {
        if (poste == null) return _altura;
        foreach (Transform t in poste.GetComponentsInChildren<Transform>(true))
        {
            Match m = scaleRegex.Match(t.name);
            if (m.Success && m.Groups[1].Value == "Y") return t.localScale.y;
        }
        return _altura;
    }

    // ─── Color y highlight ───────────────────────────────────────────────────
    private void CachearMaterialesBase(GameObject poste)
    {
        // Only the first material set seen for each renderer is recorded, so colours already
        // stored by colour operations are not overwritten.
        foreach (Transform t in poste.GetComponentsInChildren<Transform>(true))
        {
            if (!t.CompareTag("metal")) continue;
            Renderer r = t.GetComponent<Renderer>();
            if (r != null && !_matCache.ContainsKey(r)) _matCache[r] = r.sharedMaterials;
        }
    }

    /// <summary>
    /// Updates only the cache. The selected posts are showing the highlight, and the
    /// RestaurarHighlight call below copies the cached materials onto them, which is what paints
    /// them. The selection is then cleared.
    /// </summary>
    public void AplicarColorPosteSeleccionado(string colorSelect, int capaSin)
    {
        if (mainController.postePlus == null) return;
        Material mat = Resources.Load<Material>(capaSin == 1 ? colorSelect + "_sin" : colorSelect);
        if (mat == null) return;
        List<GameObject> objetivos;
        if (_bloque == null)
        {
            objetivos = new List<GameObject>();
            objetivos.Add(mainController.postePlus);
        }
        else objetivos = _bloque.ConvertAll(p => p.objeto);
        foreach (GameObject go in objetivos)
        {
            if (go == null) continue;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (!t.CompareTag("metal")) continue;
                Renderer r = t.GetComponent<Renderer>();
                if (r == null) continue;
                int n = Mathf.Max(r.materials.Length, 1);
                Material[] mats = new Material[n];
                for (int i = 0; i < n; i++) mats[i] = mat;
                _matCache[r] = mats;
            }
        }
        RestaurarHighlight();
        mainController.postePlus = null;
        mainController.controlRotacion = 99;
        contadorPostesHibrida = 0;
        _bloque = null;
    }

    /// <summary>
    /// Covers every visible post, including its portal, which is a child of the post. It writes
    /// both the cache and the renderers, because these posts need not be highlighted.
    /// </summary>
    public void AplicarColorPostesYPorticos(string colorSelect, int capaSin)
    {
        Material mat = Resources.Load<Material>(capaSin == 1 ? colorSelect + "_sin" : colorSelect);
        if (mat == null) return;
        foreach (Poste p in postes)
        {
            if (p.objeto == null || !p.objeto.activeSelf) continue;
            foreach (Transform t in p.objeto.GetComponentsInChildren<Transform>(true))
            {
                if (!t.CompareTag("metal")) continue;
                Renderer r = t.GetComponent<Renderer>();
                if (r == null) continue;
                int n = Mathf.Max(r.sharedMaterials.Length, 1);
                Material[] mats = new Material[n];
                for (int i = 0; i < n; i++) mats[i] = mat;
                _matCache[r] = mats;
                r.materials = mats;
            }
        }
        RestaurarHighlight();
        mainController.postePlus = null;
        mainController.controlRotacion = 99;
        contadorPostesHibrida = 0;
        _bloque = null;
    }

    /// <summary>
    /// Paints the direct root children named viga_* or pergoframe_* and remembers the choice for
    /// pieces built later.
    /// </summary>
    public void AplicarColorMarco(string colorSelect, int capaSin)
    {
        if (_root == null) return;
        Material mat = Resources.Load<Material>(capaSin == 1 ? colorSelect + "_sin" : colorSelect);
        if (mat == null) return;
        _colorMarco = colorSelect;
        _colorMarcoSin = capaSin;
        foreach (Transform hijo in _root)
            if (EsNodoMarco(hijo.name)) PintarMetal(hijo.gameObject, mat);
    }

    private static bool EsNodoMarco(string nombre)
    {
        return nombre.StartsWith("viga_") || nombre.StartsWith("pergoframe_");
    }

    /// <summary>
    /// Applies the remembered frame colour to a single new piece. Nothing happens before a colour
    /// has been chosen.
    /// </summary>
    private void RepintarMarco(GameObject pieza)
    {
        if (_colorMarco == null || pieza == null) return;
        Material mat = Resources.Load<Material>(_colorMarcoSin == 1 ? _colorMarco + "_sin" : _colorMarco);
        if (mat != null) PintarMetal(pieza, mat);
    }

    /// <summary>
    /// Renderer-only paint, with no cache entry, since frame pieces never take part in the
    /// highlight.
    /// </summary>
    private static void PintarMetal(GameObject go, Material mat)
    {
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
        {
            if (!t.CompareTag("metal")) continue;
            Renderer r = t.GetComponent<Renderer>();
            if (r == null) continue;
            int n = Mathf.Max(r.sharedMaterials.Length, 1);
            Material[] mats = new Material[n];
            for (int i = 0; i < n; i++) mats[i] = mat;
            r.materials = mats;
        }
    }

    private void AplicarHighlight(GameObject poste)
    {
        AplicarHighlight(new GameObject[] { poste });
    }

    /// <summary>
    /// Restores the previous highlight first, records original materials as they are met, and fills
    /// every slot with the "3914" material. The slot count is taken from the cached originals.
    /// </summary>
    private void AplicarHighlight(IEnumerable<GameObject> postesSel)
    {
        RestaurarHighlight();
        Material mat = Resources.Load<Material>("3914");
        foreach (GameObject go in postesSel)
        {
            if (go == null) continue;
            _highlightedPosts.Add(go);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (!t.CompareTag("metal")) continue;
                Renderer r = t.GetComponent<Renderer>();
                if (r == null) continue;
                if (!_matCache.ContainsKey(r)) _matCache[r] = r.sharedMaterials;
                int n = Mathf.Max(_matCache[r].Length, 1);
                Material[] mats = new Material[n];
                for (int i = 0; i < n; i++) mats[i] = mat;
                r.materials = mats;
            }
        }
    }

    /// <summary>
    /// Puts the cached materials back on every metal renderer of the highlighted posts and empties
    /// the list.
    /// </summary>
    private void RestaurarHighlight()
    {
        foreach (GameObject go in _highlightedPosts)
        {
            if (go == null) continue;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (!t.CompareTag("metal")) continue;
                Renderer r = t.GetComponent<Renderer>();
                Material[] mats;
                if (r != null && _matCache.TryGetValue(r, out mats)) r.materials = mats;
            }
        }
        _highlightedPosts.Clear();
    }

    // Grupos seleccionables: postes con pórtico agrupados por arco y después los postes sueltos
    private List<List<Poste>> CalcularSeleccionables()
    {
        // Portal groups come first, in the order the dictionary yields them, followed by every
        // remaining visible post as a group of its own. Keys are prefixed with X or Z so that arcs
        // in different directions with the same rounded number stay apart.
        List<List<Poste>> grupos = new List<List<Poste>>();
        HashSet<Poste> agrupados = new HashSet<Poste>();
        Dictionary<string, List<Poste>> porLlave = new Dictionary<string, List<Poste>>();
        foreach (Poste p in postes)
        {
            if (p.objeto == null || !p.objeto.activeSelf || !p.porticoActivo || !EsElevado(p.posicion)) continue;
            Vector3 r = RefPoste(p);
            string llave = ArcoCruzaEnX(p) ? "Z" + Mathf.RoundToInt(r.z / 0.05f) : "X" + Mathf.RoundToInt(r.x / 0.05f);
            List<Poste> lista;
            if (!porLlave.TryGetValue(llave, out lista)) { lista = new List<Poste>(); porLlave[llave] = lista; }
            lista.Add(p);
        }
        foreach (List<Poste> lista in porLlave.Values)
        {
            grupos.Add(lista);
            foreach (Poste p in lista) agrupados.Add(p);
        }
        foreach (Poste p in postes)
        {
            if (p.objeto != null && p.objeto.activeSelf && !agrupados.Contains(p))
            {
                List<Poste> suelto = new List<Poste>();
                suelto.Add(p);
                grupos.Add(suelto);
            }
        }
        return grupos;
    }

    // Selecciona el siguiente poste o bloque del ciclo
    public void MoverPosteHibrida()
    {
        // Steps through the groups. After the last group it clears the selection, so repeated
        // calls cycle through every group and then no selection.
        RestaurarHighlight();
        _bloque = null;
        List<List<Poste>> ciclo = CalcularSeleccionables();
        if (ciclo.Count == 0 || contadorPostesHibrida >= ciclo.Count)
        {
            mainController.postePlus = null;
            mainController.controlRotacion = 99;
            contadorPostesHibrida = 0;
            Debug.Log("PergolaHibrida: ningún poste seleccionado");
        }
        else
        {
            List<Poste> sel = ciclo[contadorPostesHibrida];
            contadorPostesHibrida++;
            AplicarHighlight(sel.ConvertAll(p => p.objeto));
            Poste owner = DuenoVisible(sel);
            mainController.postePlus = owner.objeto;
            bool esBloque = sel.Exists(p => p.porticoActivo);
            _bloque = esBloque ? sel : null;
            InicializarTrack();
            mainController.controlRotacion = 48;
            Debug.Log("PergolaHibrida: seleccionado " + (esBloque ? "bloque x" + sel.Count : owner.nombre));
        }
    }

    // Destruye los postes extra seleccionados; las esquinas se dan de baja
    public void BorrarPosteHibrida()
    {
        // Acts on the whole block when one is selected. The selection is cleared before deleting,
        // so no highlight is left on destroyed objects.
        if (mainController.postePlus == null) return;
        List<Poste> sel;
        if (_bloque != null)
        {
            sel = new List<Poste>(_bloque);
        }
        else
        {
            sel = new List<Poste>();
            sel.Add(PosteSeleccionado());
        }
        RestaurarHighlight();
        mainController.postePlus = null;
        mainController.controlRotacion = 99;
        contadorPostesHibrida = 0;
        _bloque = null;
        foreach (Poste p in sel)
        {
            if (p?.objeto == null) continue;
            p.porticoActivo = false;
            // Copies and created partners are destroyed. The four corners are only hidden and
            // flagged, so a later AdoptarSocioPortico can bring them back.
            if (p.objeto.name.StartsWith("poste_extra")) { postes.Remove(p); Destroy(p.objeto); }
            else { p.dadoDeBaja = true; p.objeto.SetActive(false); }  // esquina: se puede regenerar
        }
        AplicarPorticos();
    }

    // Paso de copia de un bloque: hacia el centro del marco, perpendicular al arco
    private Vector3 PasoCopiaBloque(List<Poste> bloque)
    {
        // Copies step 0.2 m toward the frame centre, across the arc. An arc across X in the rear
        // half moves to z - 0.2, and an arc across Z on the right side moves to x - 0.2.
        Poste dueno = DuenoVisible(bloque);
        Vector3 r = RefPoste(dueno);
        if (ArcoCruzaEnX(dueno))
        {
            float mitad = -_proyeccion / 2f;
            return new Vector3(0f, 0f, r.z >= mitad ? -0.2f : 0.2f);
        }
        return new Vector3(r.x >= 0f ? -0.2f : 0.2f, 0f, 0f);
    }

    // Paso de copia de un poste suelto: el mismo que la copia anterior del poste original, o 0.2 hacia el centro
    private Vector3 CalcularStepExtra(GameObject source)
    {
        // Follows the sourcePost links back to the first original, then reuses the offset of that
        // original's first live copy, so repeated copies keep one spacing. With the original at x
        // 1.0 and its first copy at 0.5, copying either one steps (-0.5, 0, 0). Without a copy the
        // step is 0.2 toward the centre.
        float dir = RefPoste(source).x >= 0f ? -1f : 1f;
        Vector3 paso = new Vector3(dir * 0.2f, 0f, 0f);
        Poste node = postes.Find(p => p.objeto == source);
        while (node != null && node.sourcePost != null)
            node = postes.Find(p => p.objeto == node.sourcePost);
        if (node == null) return paso;
        Poste copia = postes.Find(p => p.sourcePost == node.objeto && p.objeto != null);
        if (copia == null) return paso;
        return RefPoste(copia) - RefPoste(node);
    }

    // Duplica el poste o bloque seleccionado
    public void CopiarPosteHibrida()
    {
        // Nothing happens without a selection or a built frame.
        if (mainController.postePlus == null) return;
        if (_root == null) return;
        RestaurarHighlight();
        List<Poste> origenes = null;
        if (_bloque != null)
        {
            origenes = new List<Poste>(_bloque);
        }
        else
        {
            origenes = new List<Poste>();
            origenes.Add(PosteSeleccionado());
        }
        origenes.RemoveAll(p => p?.objeto == null);
        if (origenes.Count == 0) return;
        Vector3 paso = _bloque != null ? PasoCopiaBloque(origenes) : CalcularStepExtra(DuenoVisible(origenes).objeto);
        List<Poste> copias = new List<Poste>();
        foreach (Poste origen in origenes)
        {
            // Instantiating under the root while keeping world placement copies the whole
            // transform and the children's pivot shift. That is why pivoteShift and seccionShift
            // are copied into the new record.
            GameObject go = Instantiate(origen.objeto, _root, true);   // hereda posición/rotación/escala del original
            go.name = "poste_extra_" + postes.Count;
            go.SetActive(true);
            go.transform.localPosition += paso;
            List<GameObject> hijos = new List<GameObject>();
            foreach (Transform t in go.transform)
                if (t.name.StartsWith("portico")) hijos.Add(t.gameObject);
            // Copied portal children are removed immediately. AplicarPorticos then builds portals
            // for the copies whose portal flag is on.
            foreach (GameObject h in hijos) DestroyImmediate(h);       // el pórtico se regenera
            Poste p = new Poste(go.name, go, false);
            p.sourcePost = origen.objeto;
            p.posicion = origen.posicion;
            p.alturaExtra = origen.alturaExtra;
            p.porticoActivo = origen.porticoActivo;
            p.enEsquina = false;
            p.seccionAtravez = origen.seccionAtravez;
            p.seccionShift = origen.seccionShift;
            p.pivoteShift = origen.pivoteShift;
            p.modeloId = origen.modeloId;
            postes.Add(p);
            copias.Add(p);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                if (t.CompareTag("metal"))
                {
                    Renderer rnd = t.GetComponent<Renderer>();
                    if (rnd != null && !_matCache.ContainsKey(rnd)) _matCache[rnd] = rnd.sharedMaterials;
                }
        }
        AplicarPorticos();
        _bloque = copias.Exists(p => p.porticoActivo) ? copias : null;
        AplicarHighlight(copias.ConvertAll(p => p.objeto));
        mainController.postePlus = DuenoVisible(copias).objeto;
        InicializarTrack();
        mainController.controlRotacion = 48;
        // Setting the counter to the group count makes the next MoverPosteHibrida clear the
        // selection.
        contadorPostesHibrida = CalcularSeleccionables().Count;
        Debug.Log("PergolaHibrida: copiado bloque x" + copias.Count);
    }

    // Crea un poste nuevo bajo viga junto al seleccionado, sin pórtico, y lo deja seleccionado
    public void CrearPosteHibrida()
    {
        // Creation runs as a coroutine because the post template may still have to be loaded.
        if (_root == null) { Debug.LogWarning("PergolaHibrida: no hay marco construido para crear un poste"); return; }
        StartCoroutine(CrearPosteCoroutine());
    }

    /// <summary>
    /// New posts are always BajoViga without a portal. Each is placed on the track one step from
    /// the selection toward the middle of its segment, turned for that segment and left selected.
    /// </summary>
    private IEnumerator CrearPosteCoroutine()
    {
        if (_postefab == null)
        {
            ModeloPoste modelo = null; yield return StartCoroutine(ObtenerModeloPoste(UrlPosteActual, ModeloPosteNombre, m => modelo = m));
            if (modelo == null) { Debug.LogError("PergolaHibrida: fallo la carga del poste"); yield break; }
            _postefab = modelo.fab;
        }
        if (_root == null) yield break;  // el modelo se descartó durante la carga
        float t = TrackTPosteNuevo();
        RestaurarHighlight();
        _bloque = null;
        GameObject go = Instantiate(_postefab);
        go.name = "poste_extra_" + postes.Count;
        go.SetActive(true);
        ProcesarParte(go, new Vector3(1f, AlturaPoste(_altura, PosicionPoste.BajoViga), 1f));
        go.transform.SetParent(_root, false);
        Poste extra = new Poste(go.name, go, false);
        extra.posicion = PosicionPoste.BajoViga;
        extra.modeloId = UrlPosteActual;
        extra.porticoActivo = false;          // nace sin pórtico
        extra.enEsquina = false;              // nace en track, no en esquina
        int seg;
        Vector3 pos = TrackTAPosicion(t, PosicionPoste.BajoViga, out seg);
        ColocarPoste(extra, pos, ROT_Y_SEGMENTO[seg]);
        AplicarOffsetAtravez(extra);
        postes.Add(extra);
        CachearMaterialesBase(go);
        AplicarHighlight(go);
        mainController.postePlus = go;
        InicializarTrack();
        mainController.controlRotacion = 48;
        contadorPostesHibrida = CalcularSeleccionables().Count;
        Debug.Log("PergolaHibrida: creado " + go.name + " en el segmento " + seg + " (t=" + t.ToString("0.00") + ")");
    }

    // Posición en el track del poste nuevo: un paso desde el seleccionado hacia el centro de su segmento
    private float TrackTPosteNuevo()
    {
        // With nothing selected, the default is largo + proyeccion + largo/2, the middle of the
        // front segment. Otherwise it moves PASO_CREAR toward the middle of the selected post's
        // segment, clamped to the segment. With largo 4, a post at t = 0.1 gives 0.3.
        Poste p = PosteSeleccionado();
        if (p == null || p.objeto == null) return _largo + _proyeccion + _largo / 2f;
        float t = PosicionATrackT(RefPoste(p), p.posicion);
        float lo, hi;
        LimitesSegmentoTrack(t, out lo, out hi);
        float dir = (t - lo <= hi - t) ? 1f : -1f;
        return Mathf.Clamp(t + dir * PASO_CREAR, lo, hi);
    }

    // Extremos del segmento del track que contiene t
    private void LimitesSegmentoTrack(float t, out float inicio, out float fin)
    {
        // Perimeter order is rear, right, front, left. t is first wrapped into one lap, and a
        // value exactly on a boundary belongs to the earlier segment.
        float perim = 2f * (_largo + _proyeccion);
        float m = ((t % perim) + perim) % perim;
        if (m <= _largo)                   { inicio = 0f;                       fin = _largo; }
        else if (m <= _largo + _proyeccion) { inicio = _largo;                   fin = _largo + _proyeccion; }
        else if (m <= 2f * _largo + _proyeccion) { inicio = _largo + _proyeccion; fin = 2f * _largo + _proyeccion; }
        else                                  { inicio = 2f * _largo + _proyeccion; fin = perim; }
    }

    // ─── Switch de vigas ─────────────────────────────────────────────────────
    private IEnumerable<Transform> CanalesDeRoot()
    {
        // Returns every node tagged canal under the root, inactive ones included. ProcesarParte
        // turns a "(switch)" tag into "canal". Requires _root to be set.
        foreach (Transform t in _root.GetComponentsInChildren<Transform>(true))
            if (t.CompareTag("canal")) yield return t;
    }

    // Activa el índice en cada canal; reescala los postes elevados y recoloca tensores
    private void AplicarVigaSwitch(int index)
    {
        // Variants are shown and hidden through scale, not SetActive: every node of the chosen
        // child gets scale one, and the nodes of the others get zero. This is why measurements
        // skip zero-scaled renderers and why SuperficieApoyoLocalDe looks for an X scale above
        // 0.5.
        _vigaSwitchIndex = index;
        foreach (Transform canal in CanalesDeRoot())
        {
            for (int i = 0; i < canal.childCount; i++)
            {
                Vector3 esc = (i == index) ? Vector3.one : Vector3.zero;
                foreach (Transform nodo in canal.GetChild(i).GetComponentsInChildren<Transform>(true))
                    nodo.localScale = esc;
            }
        }
        // Elevated post heights include the beam height, so they are rescaled, and portals are
        // rebuilt to match the new tops.
        if (postes.Count > 0)
        {
            bool mueve = false;
            for (int i = 0; i < postes.Count; i++)
            {
                if (postes[i].objeto == null) continue;
                if (postes[i].posicion == PosicionPoste.BajoViga) continue;
                ProcesarParte(postes[i].objeto, new Vector3(1f, AlturaPoste(postes[i]), 1f));
                mueve = true;
            }
            if (mueve && postes.Exists(p => p.porticoActivo)) AplicarPorticos();
        }
        if (_tensores.Count > 0) ReposicionarTensores();
    }

    // Dirección: 1 = siguiente, -1 = anterior
    public void SwitchViga() { SwitchViga(1); }
    public void SwitchViga(int dir)
    {
        if (_root == null) return;
        // With children "D+D", "S" and "D", the order is [1, 0... by rank: S (1), D (2), D+D (0).
        // From index 0 with dir 1 the next index is 1, "S".
        List<int> order = OrdenVigaIndices();
        if (order.Count == 0) return;
        int pos = order.IndexOf(_vigaSwitchIndex);
        if (pos < 0) pos = 0;
        AplicarVigaSwitch(order[((pos + dir) % order.Count + order.Count) % order.Count]);
    }

    // Orden según ORDEN_VIGA; los nombres que no figuran van al final en su orden
    private List<int> OrdenVigaIndices()
    {
        // The order is taken from the first canal's child names. Other canals are assumed to share
        // the same child layout.
        List<int> order = new List<int>();
        Transform canal = null;
        foreach (Transform c in CanalesDeRoot()) { canal = c; break; }
        if (canal == null) return order;
        for (int i = 0; i < canal.childCount; i++) order.Add(i);
        order.Sort((a, b) => RangoViga(canal, a).CompareTo(RangoViga(canal, b)));
        return order;
    }

    /// <summary>
    /// Names not found in ORDEN_VIGA rank after every listed name and keep their child order.
    /// </summary>
    private int RangoViga(Transform canal, int i)
    {
        int rango = System.Array.IndexOf(ORDEN_VIGA, NormalizarNombreViga(canal.GetChild(i).name));
        return rango >= 0 ? rango : ORDEN_VIGA.Length + i;
    }

    // Activa la viga cuyo nombre coincide; si no existe, no cambia nada
    public void SetVigaPorNombre(string nombre)
    {
        // Names are compared after removing spaces and upper-casing, so "d + d" matches "D+D".
        if (_root == null) return;
        string clave = NormalizarNombreViga(nombre);
        foreach (Transform canal in CanalesDeRoot())
            for (int i = 0; i < canal.childCount; i++)
                if (NormalizarNombreViga(canal.GetChild(i).name) == clave)
                { AplicarVigaSwitch(i); return; }
        Debug.LogWarning("PergolaHibrida: viga no encontrada: " + nombre);
    }

    // Quita los espacios y pasa a mayúsculas
    private static string NormalizarNombreViga(string s)
        => string.IsNullOrEmpty(s) ? string.Empty : s.Replace(" ", string.Empty).ToUpperInvariant();

    // ─── Track ────────────────────────────────────────────────────────────────
    private void InicializarTrack()
    {
        // Uses the reference point when the object has a Poste record, and the raw position
        // otherwise.
        if (mainController.postePlus == null) return;
        Poste p = PosteSeleccionado();
        Vector3 pos = p != null ? RefPoste(p) : mainController.postePlus.transform.localPosition;
        _trackT = PosicionATrackT(pos, p != null ? p.posicion : posicionPoste);
    }

    /// <summary>
    /// Projects onto the nearest of the four lines and returns the distance along the perimeter
    /// from the rear-left corner. With largo 4 and proyeccion 3: (1, 0, 0) gives 3, (2, 0, -1)
    /// gives 5, (0, 0, -3) gives 9 and (-2, 0, -1) gives 13.
    /// </summary>
    private float PosicionATrackT(Vector3 pos, PosicionPoste posicion)
    {
        float halfX = _largo / 2f;
        bool lat = EsLateral(posicion);
        float zT = lat ? LATERAL_OFFSET : 0f;
        float xR = lat ? halfX + LATERAL_OFFSET_X : halfX;
        float zD = lat ? -(_proyeccion + LATERAL_OFFSET) : -_proyeccion;
        float xL = lat ? -(halfX + LATERAL_OFFSET_X) : -halfX;
        float dT = Mathf.Abs(pos.z - zT);
        float dR = Mathf.Abs(pos.x - xR);
        float dD = Mathf.Abs(pos.z - zD);
        float dL = Mathf.Abs(pos.x - xL);
        float dMin = Mathf.Min(dT, dR, dD, dL);
        if (dMin == dT) return Mathf.Clamp(pos.x + halfX, 0f, _largo);
        if (dMin == dR) return _largo + Mathf.Clamp(-pos.z, 0f, _proyeccion);
        if (dMin == dD) return _largo + _proyeccion + Mathf.Clamp(halfX - pos.x, 0f, _largo);
        return 2f * _largo + _proyeccion + Mathf.Clamp(pos.z + _proyeccion, 0f, _proyeccion);
    }

    private Vector3 TrackTAPosicion(float t, PosicionPoste posicion)
    {
        int seg;
        return TrackTAPosicion(t, posicion, out seg);
    }

    /// <summary>
    /// Inverse of PosicionATrackT. t wraps over the perimeter, so moving past the end continues
    /// from the rear-left corner, and lateral positions add the offset outward from the segment.
    /// </summary>
    private Vector3 TrackTAPosicion(float t, PosicionPoste posicion, out int seg)
    {
        float halfX = _largo / 2f;
        float perim = 2f * (_largo + _proyeccion);
        Vector3 pos;
        float d = ((t % perim) + perim) % perim;
        if (d <= _largo)
        {
            pos = new Vector3(-halfX + d, 0f, 0f);
            seg = 0;
        }
        else
        {
            d -= _largo;
            if (d <= _proyeccion)
            {
                pos = new Vector3(halfX, 0f, -d);
                seg = 1;
            }
            else
            {
                d -= _proyeccion;
                if (d <= _largo)
                {
                    pos = new Vector3(halfX - d, 0f, -_proyeccion);
                    seg = 2;
                }
                else
                {
                    d -= _largo;
                    pos = new Vector3(-halfX, 0f, -_proyeccion + d);
                    seg = 3;
                }
            }
        }
        if (EsLateral(posicion)) pos += LateralSegOffset(seg);
        return pos;
    }

    /// <summary>
    /// Pushes a track position outward from its segment: behind the rear beam, right of the right
    /// beam, in front of the front beam, left of the left beam.
    /// </summary>
    private Vector3 LateralSegOffset(int seg)
    {
        switch (seg)
        {
            case 0: return new Vector3(0f, 0f, LATERAL_OFFSET);
            case 1: return new Vector3(LATERAL_OFFSET_X, 0f, 0f);
            case 2: return new Vector3(0f, 0f, -LATERAL_OFFSET);
            default: return new Vector3(-LATERAL_OFFSET_X, 0f, 0f);
        }
    }

    /// <summary>
    /// Blocks move along their arc axis instead of the track. A single post moves around the
    /// perimeter, takes its segment's rotation and stops counting as a corner.
    /// </summary>
    public void MoverEnTrack(float delta)
    {
        if (mainController.postePlus == null) return;
        if (_bloque != null) { MoverBloque(delta); return; }
        _trackT += delta;
        Poste p = PosteSeleccionado();
        Transform tr = mainController.postePlus.transform;
        int seg;
        Vector3 pos = TrackTAPosicion(_trackT, p != null ? p.posicion : posicionPoste, out seg);
        if (p != null)
        {
            ColocarPoste(p, pos, ROT_Y_SEGMENTO[seg]);
            p.enEsquina = false;
            return;
        }
        tr.localPosition = pos;
        tr.localRotation = Quaternion.Euler(0f, ROT_Y_SEGMENTO[seg], 0f);
    }

    // Desplaza el bloque a lo largo de su eje sin salir del marco
    private void MoverBloque(float delta)
    {
        // An empty block does not move.
        if (_bloque.Count == 0) return;
        bool cruzaX = ArcoCruzaEnX(_bloque[0]);
        float limMin = cruzaX ? -_proyeccion : -_largo / 2f;
        float limMax = cruzaX ? 0f : _largo / 2f;
        float min = float.MaxValue, max = float.MinValue;
        foreach (Poste p in _bloque)
        {
            if (p.objeto == null) continue;
            Vector3 r = RefPoste(p);
            float v = cruzaX ? r.z : r.x;
            min = Mathf.Min(min, v);
            max = Mathf.Max(max, v);
        }
        // Clamps the step so the whole block stays inside the frame on its axis. With largo 4,
        // posts at x 1.5 and 1.8 and delta 0.5, the step becomes 2 - 1.8 = 0.2.
        delta = Mathf.Clamp(delta, limMin - min, limMax - max);
        foreach (Poste p in _bloque)
        {
            if (p.objeto == null) continue;
            Vector3 lp = p.objeto.transform.localPosition;
            if (cruzaX) lp.z += delta; else lp.x += delta;
            p.objeto.transform.localPosition = lp;
            p.enEsquina = false;
        }
    }

    public void EscalarPosteY(float delta) { EscalarPosteEje("Y", new Vector3(0f, delta, 0f)); }
    public void EscalarPosteX(float delta) { EscalarPosteEje("X", new Vector3(delta, 0f, 0f)); }
    public void EscalarPosteZ(float delta) { EscalarPosteEje("Z", new Vector3(0f, 0f, delta)); }

    /// <summary>
    /// Adds the delta to every matching [scaleX/Y/Z] node outside the portal. A post without such
    /// nodes has its whole object scaled instead. Only Y growth through nodes is stored in
    /// alturaExtra, and the portal is lifted back onto the new top.
    /// </summary>
    private void EscalarPosteEje(string eje, Vector3 deltaScale)
    {
        if (mainController.postePlus == null) return;
        List<Poste> sel;
        if (_bloque == null)
        {
            sel = new List<Poste>();
            sel.Add(PosteSeleccionado());
        }
        else sel = _bloque;
        foreach (Poste p in sel)
        {
            if (p?.objeto == null) continue;
            Transform portico = p.portico != null ? p.portico.transform : null;
            bool escalado = false;
            foreach (Transform t in p.objeto.GetComponentsInChildren<Transform>(true))
            {
                if (portico != null && t.IsChildOf(portico)) continue;
                Match m = scaleRegex.Match(t.name);
                if (m.Success && m.Groups[1].Value == eje)
                {
                    t.localScale += deltaScale;
                    escalado = true;
                }
            }
            // Scaling the whole object is not stored anywhere, so rebuilds that reapply
            // AlturaPoste only touch the scale nodes.
            if (!escalado) p.objeto.transform.localScale += deltaScale;
            else
            {
                if (eje == "Y") p.alturaExtra += deltaScale.y;
                if (eje == "Y" && portico != null) ColocarPorticoSobrePoste(p.portico, p.objeto);
            }
        }
    }

    // ─── Modelos de poste del catálogo ───────────────────────────────────────
    public string ModeloPosteNombre
    {
        get
        {
            // "POSTE BASE" when no catalog default is set, and "CATÁLOGO" when the default has no
            // usable name.
            if (string.IsNullOrEmpty(_modeloPosteDefecto)) return "POSTE BASE";
            ModeloPoste m;
            if (!_modelosPoste.TryGetValue(_modeloPosteDefecto, out m) || string.IsNullOrEmpty(m.nombre)) return "CATÁLOGO";
            return m.nombre.ToUpper();
        }
    }

    /// <summary>
    /// An empty URL or an unbuilt frame is rejected before anything is downloaded.
    /// </summary>
    public void SetModeloPoste(string url, string nombre)
    {
        if (string.IsNullOrEmpty(url)) { Debug.LogWarning("PergolaHibrida: el ítem del catálogo no trae GLB"); return; }
        if (_root == null) { Debug.LogWarning("PergolaHibrida: no hay marco construido para cambiar el poste"); return; }
        StartCoroutine(SetModeloPosteCoroutine(url, nombre));
    }

    /// <summary>
    /// The scope is captured before loading, and posts removed in the meantime are dropped
    /// afterwards. Only a change made with nothing selected becomes the default and the template
    /// for new posts. Portals are rebuilt because replacing a post destroys its portal child.
    /// </summary>
    private IEnumerator SetModeloPosteCoroutine(string url, string nombre)
    {
        bool global = _bloque == null && PosteSeleccionado() == null;
        List<Poste> alcance = PostesEnAlcance();
        bool habiaSeleccion = !global;
        GameObject.Find("cargando_pnl").transform.localScale = Vector3.one;
        ModeloPoste modelo = null;
        yield return StartCoroutine(ObtenerModeloPoste(url, nombre, m => modelo = m));
        GameObject.Find("cargando_pnl").transform.localScale = Vector3.zero;
        if (modelo == null) yield break;
        if (_root == null) yield break;
        alcance.RemoveAll(p => p == null || p.objeto == null || !postes.Contains(p));
        if (alcance.Count == 0) { Debug.LogWarning("PergolaHibrida: no quedan postes a los que aplicar el modelo"); yield break; }
        foreach (Poste p in alcance) SustituirModeloPoste(p, modelo);
        if (global)
        {
            _modeloPosteDefecto = modelo.url;
            _postefab = modelo.fab;
        }
        AplicarPorticos();
        if (habiaSeleccion)
        {
            List<GameObject> sel;
            if (_bloque == null)
            {
                sel = new List<GameObject>();
                sel.Add(PosteSeleccionado()?.objeto);
            }
            else sel = _bloque.FindAll(q => q?.objeto != null).ConvertAll(q => q.objeto);
            sel.RemoveAll(g => g == null);
            if (sel.Count > 0)
            {
                AplicarHighlight(sel);
                InicializarTrack();
                mainController.controlRotacion = 48;
            }
        }
        Debug.Log(string.Format("PergolaHibrida: modelo de poste '{0}' aplicado a {1} poste(s)", modelo.nombre, alcance.Count) + (global ? " (y fijado como defecto)" : " (selección)"));
    }

    /// <summary>
    /// Models are cached by URL. An entry whose template object was destroyed is evicted and loaded
    /// again. On failure onListo receives null and nothing is cached.
    /// </summary>
    private IEnumerator ObtenerModeloPoste(string url, string nombre, System.Action<ModeloPoste> onListo)
    {
        string clave = url ?? "";
        ModeloPoste cacheado;
        if (_modelosPoste.TryGetValue(clave, out cacheado))
        {
            if (cacheado != null && cacheado.fab != null) { onListo(cacheado); yield break; }
            _modelosPoste.Remove(clave);
        }
        GameObject fab = null;
        // Only the base post honours devMode re-downloading. Catalog posts reuse their file on
        // disk.
        bool esBase = clave == urlPoste;
        yield return StartCoroutine(CargarGlb(url, esBase ? "hibrido_poste" : "hibrido_poste_cat", go => fab = go, esBase));
        if (fab == null)
        {
            Debug.LogError("PergolaHibrida: no se pudo descargar el poste del catálogo: " + url);
            onListo(null);
            yield break;
        }
        ModeloPoste modelo = ValidarYMedirModeloPoste(fab, url, nombre);
        if (modelo == null)
        {
            Destroy(fab);
            onListo(null);
            yield break;
        }
        fab.SetActive(false);
        DontDestroyOnLoad(fab);
        _modelosPoste[clave] = modelo;
        onListo(modelo);
    }

    /// <summary>
    /// Rejects a model without a [scaleY] node. It re-pivots the template when its lowest point is
    /// more than 5 cm off y = 0 and measures the first [scaleY] subtree. It warns about a shaft not
    /// about 1 m tall, no metal nodes or a footprint different from the base post. Warnings do not
    /// reject the model.
    /// </summary>
    private ModeloPoste ValidarYMedirModeloPoste(GameObject fab, string url, string nombre)
    {
        ModeloPoste m = new ModeloPoste { url = url ?? "", nombre = string.IsNullOrEmpty(nombre) ? "poste" : nombre, fab = fab };
        Transform shaft = null;
        foreach (Transform t in fab.GetComponentsInChildren<Transform>(true))
        {
            Match mt = scaleRegex.Match(t.name);
            if (mt.Success && mt.Groups[1].Value == "Y") { shaft = t; break; }
        }
        if (shaft == null)
        {
            Debug.LogError("PergolaHibrida: el poste '" + m.nombre + "' no tiene nodo [scaleY] — no se aplica (sin él la altura del marco no se puede escribir). " + url);
            return null;
        }
        Vector3 mn, mx;
        BoundsLocalesEn(fab, fab.transform, out mn, out mx);
        if (Mathf.Abs(mn.y) > 0.05f)
        {
            Debug.LogWarning("PergolaHibrida: el poste '" + m.nombre + "' no apoya en y=0 " + string.Format("(min.y={0:0.###}) — se re-pivota al suelo", mn.y));
            // The children are moved instead of the template root, so instances can still be
            // placed by setting their own position.
            foreach (Transform hijo in fab.transform) hijo.localPosition -= new Vector3(0f, mn.y, 0f);
        }
        Vector3 sMin, sMax;
        if (BoundsLocalesEn(shaft.gameObject, fab.transform, out sMin, out sMax))
        {
            m.shaftMin = sMin;
            m.shaftMax = sMax;
            m.shaftAltura = sMax.y - sMin.y;
            m.medido = true;
        }
        else
        {
            Debug.LogWarning("PergolaHibrida: el shaft del poste '" + m.nombre + "' no tiene renderers medibles — sin sección: el pivote se queda donde lo trae el GLB y el offset de 'a través' usa el del base");
        }
        // An unmeasured shaft leaves shaftAltura at 0, so this warning also fires in that case.
        if (Mathf.Abs(m.shaftAltura - 1f) > 0.02f)
            Debug.LogWarning("PergolaHibrida: el shaft del poste '" + m.nombre + "' mide " + string.Format("{0:0.###} m con escala 1 (se espera 1 m) — ", m.shaftAltura) + "la altura del poste saldrá proporcionalmente mal");
        bool tieneMetal = false;
        foreach (Transform t in fab.GetComponentsInChildren<Transform>(true))
        {
            Match mt = tagRegex.Match(t.name);
            if (mt.Success && mt.Groups[1].Value == "metal") { tieneMetal = true; break; }
        }
        if (!tieneMetal)
            Debug.LogWarning("PergolaHibrida: el poste '" + m.nombre + "' no tiene nodos (metal) — no se podrá resaltar ni pintar con el color de estructura");
        ModeloPoste baseM;
        // Compared only when the base post has already been loaded and measured.
        if (_modelosPoste.TryGetValue(urlPoste, out baseM) && baseM.medido)
        {
            if ((m.Seccion - baseM.Seccion).magnitude > 0.005f)
                Debug.LogWarning("PergolaHibrida: el poste '" + m.nombre + "' tiene una sección distinta " + string.Format("a la del poste base ({0:F4} vs {1:F4}) — ", m.Seccion, baseM.Seccion) + "revisar `posteResalteAtravez` en la posición A TRAVÉS");
        }
        Debug.Log(string.Format("PergolaHibrida: poste '{0}' validado — shaft {1:0.###} m, ", m.nombre, m.shaftAltura) + string.Format("sección {0:F4}, min {1:F4} max {2:F4}", m.Seccion, m.shaftMin, m.shaftMax));
        return m;
    }

    // Reemplaza el objeto del poste por una instancia del modelo, conservando posición, rotación y color
    private void SustituirModeloPoste(Poste p, ModeloPoste m)
    {
        // The reference point is read before the swap so ColocarPoste can put the new model's
        // reference corner at the same spot. pivoteShift and the A TRAVÉS state are reset because
        // the new children start unshifted, then reapplied.
        if (p?.objeto == null || m?.fab == null) return;
        GameObject viejo = p.objeto;
        bool eraSeleccionado = mainController.postePlus == viejo;
        Vector3 refPos = RefPoste(p);
        GameObject nuevo = Instantiate(m.fab);
        nuevo.name = viejo.name;
        nuevo.SetActive(viejo.activeSelf);
        nuevo.transform.SetParent(_root, false);
        nuevo.transform.localRotation = viejo.transform.localRotation;
        nuevo.transform.localScale = viejo.transform.localScale;
        ProcesarParte(nuevo, new Vector3(1f, AlturaPoste(p), 1f));
        CachearMaterialesBase(nuevo);
        // The colour is copied before the old renderers leave the cache, because a highlighted old
        // post's real material is found only there.
        HeredarColorPoste(nuevo, viejo);
        PurgarMatCachePoste(viejo);
        _highlightedPosts.Remove(viejo);
        foreach (Poste q in postes)
            if (q.sourcePost == viejo) q.sourcePost = nuevo;
        p.objeto = nuevo;
        p.modeloId = m.url;
        p.portico = null;
        p.pivoteShift = Vector3.zero;
        ColocarPoste(p, refPos);
        p.seccionAtravez = false;
        p.seccionShift = Vector3.zero;
        AplicarOffsetAtravez(p);
        // The old object is destroyed immediately, so the AplicarPorticos call that follows in the
        // caller does not find it.
        DestroyImmediate(viejo);
        if (eraSeleccionado) mainController.postePlus = nuevo;
    }

    /// <summary>
    /// Removes cache entries for every renderer of a post that is about to be destroyed.
    /// </summary>
    private void PurgarMatCachePoste(GameObject poste)
    {
        if (poste == null) return;
        foreach (Renderer r in poste.GetComponentsInChildren<Renderer>(true))
            if (r != null) _matCache.Remove(r);
    }

    // Aplica los nodos [scaleX/Y/Z] y los tags (nombre) del .glb
    internal void ProcesarParte(GameObject parte, Vector3 escalaTarget)
    {
        // Replaces only the named axis of each [scaleX], [scaleY] or [scaleZ] node's local scale
        // with the target's component. A "(tag)" becomes the node's tag, with "switch" mapped to
        // "canal". "tubo[scaleY](metal)" with target (1, 2.7, 1) gets Y scale 2.7 and tag metal.
        // Assigning an undefined tag throws, which is caught and logged.
        foreach (Transform t in parte.GetComponentsInChildren<Transform>(true))
        {
            string nombre = t.name;
            Match ms = scaleRegex.Match(nombre);
            if (ms.Success)
            {
                switch (ms.Groups[1].Value)
                {
                    case "X": t.localScale = new Vector3(escalaTarget.x, t.localScale.y, t.localScale.z); break;
                    case "Y": t.localScale = new Vector3(t.localScale.x, escalaTarget.y, t.localScale.z); break;
                    case "Z": t.localScale = new Vector3(t.localScale.x, t.localScale.y, escalaTarget.z); break;
                }
            }
            Match mt = tagRegex.Match(nombre);
            if (mt.Success)
            {
                string tag = mt.Groups[1].Value;
                if (tag == "switch") tag = "canal";
                try
                {
                    t.tag = tag;
                }
                catch
                {
                    Debug.LogWarning("PergolaHibrida: tag no definido: " + tag);
                }
            }
        }
    }

    // ─── Mascarable ──────────────────────────────────────────────────────────
    private void RegistrarMaterialesGlb(GameObject glb)
    {
        // Materials already at queue 2010 or above are left alone. The rest are registered and set
        // to the mask or immune queue, which changes them for every renderer that shares them.
        if (glb == null) return;
        foreach (Renderer r in glb.GetComponentsInChildren<Renderer>(true))
            foreach (Material mat in r.sharedMaterials)
            {
                if (mat == null || mat.renderQueue >= 2010) continue;
                _matsGlb.Add(mat);
                mat.renderQueue = _mascarable ? colaMascara : COLA_INMUNE;
            }
    }

    /// <summary>
    /// Collects GLTFUtility materials again from the live model and every cached template before
    /// applying the queue. RescatarMaterialesGlb adds them whatever their current queue is.
    /// </summary>
    public void SetMascarable(bool mascarable)
    {
        _mascarable = mascarable;
        int cola = mascarable ? colaMascara : COLA_INMUNE;
        _matsGlb.RemoveWhere(m => m == null);
        RescatarMaterialesGlb(_root);
        RescatarMaterialesGlb(_postefab != null ? _postefab.transform : null);
        foreach (KeyValuePair<string, ModeloPoste> kv in _modelosPoste)
            RescatarMaterialesGlb(kv.Value != null && kv.Value.fab != null ? kv.Value.fab.transform : null);
        RescatarMaterialesGlb(_porticofab != null ? _porticofab.transform : null);
        RescatarMaterialesGlb(_panelfab != null ? _panelfab.transform : null);
        RescatarMaterialesGlb(_vidriofab != null ? _vidriofab.transform : null);
        RescatarMaterialesGlb(_tensorfabDoble != null ? _tensorfabDoble.transform : null);
        RescatarMaterialesGlb(_tensorfabSencillo != null ? _tensorfabSencillo.transform : null);
        foreach (Material mat in _matsGlb) mat.renderQueue = cola;
        Debug.Log("PergolaHibrida: mascarable=" + mascarable + " (cola " + cola + ") en " + _matsGlb.Count + " materiales de GLB");
    }

    /// <summary>
    /// Adds every material whose shader name starts with "GLTFUtility/" under the given transform.
    /// A null transform is ignored.
    /// </summary>
    private void RescatarMaterialesGlb(Transform raiz)
    {
        if (raiz == null) return;
        foreach (Renderer r in raiz.GetComponentsInChildren<Renderer>(true))
            foreach (Material mat in r.sharedMaterials)
                if (mat != null && mat.shader != null && mat.shader.name.StartsWith("GLTFUtility/")) _matsGlb.Add(mat);
    }

    // ─── Carga de GLB ────────────────────────────────────────────────────────
    private string RutaCacheGlb(string url, string id)
    {
        // The cache file is persistentDataPath/id_name, where name is the URL's last segment,
        // unescaped, with characters illegal in file names replaced by '_'. A query string stays
        // part of the name.
        string[] partes = url.Split('/');
        string archivo = WWW.UnEscapeURL(partes[partes.Length - 1]);
        foreach (char c in Path.GetInvalidFileNameChars()) archivo = archivo.Replace(c, '_');
        return Application.persistentDataPath + "/" + id + "_" + archivo;
    }

    /// <summary>
    /// Downloads only when no cache file exists. When devMode is on and the caller allows it, the
    /// file is deleted first and the request URL gets a ticks parameter so it differs each time.
    /// Each call imports a new GameObject, which the caller keeps, hides or destroys.
    /// </summary>
    private IEnumerator CargarGlb(string url, string id, System.Action<GameObject> onCargado, bool usarDevMode = true)
    {
        bool recargar = devMode && usarDevMode;
        string filePath = RutaCacheGlb(url, id);
        if (recargar && File.Exists(filePath)) File.Delete(filePath);
        if (!File.Exists(filePath))
        {
            string descarga = recargar ? url + "?t=" + System.DateTime.Now.Ticks : url;
            using WWW www = new WWW(descarga);
            yield return www;
            // Success needs response bytes and a STATUS header containing 200. On any other result
            // nothing is written and onCargado receives null.
            if (www.bytes != null && www.responseHeaders.ContainsKey("STATUS") && www.responseHeaders["STATUS"].Contains("200"))
                File.WriteAllBytes(filePath, www.bytes);
            else
            {
                Debug.LogError("PergolaHibrida: error descargando " + url);
                onCargado(null);
                yield break;
            }
        }
        GameObject go = Importer.LoadFromFile(filePath, Format.AUTO);
        RegistrarMaterialesGlb(go);
        onCargado(go);
    }

    /// <summary>
    /// Same caching as CargarGlb, but it always honours devMode and imports legacy animation clips
    /// along with the object.
    /// </summary>
    private IEnumerator CargarGlbAnimado(string url, string id, System.Action<GameObject, AnimationClip[]> onCargado)
    {
        string filePath = RutaCacheGlb(url, id);
        if (devMode && File.Exists(filePath)) File.Delete(filePath);
        if (!File.Exists(filePath))
        {
            string descarga = devMode ? url + "?t=" + System.DateTime.Now.Ticks : url;
            using WWW www = new WWW(descarga);
            yield return www;
            if (www.bytes != null && www.responseHeaders.ContainsKey("STATUS") && www.responseHeaders["STATUS"].Contains("200"))
                File.WriteAllBytes(filePath, www.bytes);
            else
            {
                Debug.LogError("PergolaHibrida: error descargando " + url);
                onCargado(null, null);
                yield break;
            }
        }
        ImportSettings ajustes = new ImportSettings();
        ajustes.animationSettings.useLegacyClips = true;
        AnimationClip[] clips;
        GameObject go = Importer.LoadFromFile(filePath, ajustes, out clips, Format.AUTO);
        RegistrarMaterialesGlb(go);
        onCargado(go, clips);
    }

    // ─── Panel fijo ──────────────────────────────────────────────────────────
    public void ConstruirCubiertaPanelFijo()
    {
        // Building runs as a coroutine because the panel template may still have to be loaded.
        if (_root == null) { Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar el panel fijo"); return; }
        StartCoroutine(ConstruirPanelFijoCoroutine());
    }

    /// <summary>
    /// The type is clamped to the table: 5 becomes 2 and -1 becomes 0. An active panel grid is
    /// rebuilt with the new type.
    /// </summary>
    public void SetTipoPanelFijo(int tipo)
    {
        _panelTipoIndex = Mathf.Clamp(tipo, 0, PANEL_LARGO_MAX_TIPO.Length - 1);
        if (_panelFijoActivo) ConstruirCubiertaPanelFijo();
    }

    /// <summary>
    /// Clears the flag and the colour button state first, even when no frame exists.
    /// </summary>
    public void EliminarPanelFijo()
    {
        _panelFijoActivo = false;
        RefrescarBotonMarcoPanel();
        if (_root == null) return;
        Transform cubierta = _root.Find("cubierta_panel_fijo");
        if (cubierta != null) Destroy(cubierta.gameObject);
    }

    /// <summary>
    /// Removes the current grid, loads the panel template once and builds the grid on the rear
    /// beam's lower edge plus panelFijoMargenY. Type 1 gives a thickness factor of 4/3 and a 5.5 m
    /// maximum line.
    /// </summary>
    private IEnumerator ConstruirPanelFijoCoroutine()
    {
        EliminarPanelFijo();
        GameObject cargando = GameObject.Find("cargando_pnl");
        if (cargando != null) cargando.transform.localScale = Vector3.one;
        Bounds nb = default;
        if (_panelfab == null)
        {
            yield return StartCoroutine(CargarGlb(urlPanel, "hibrido_panel", go => _panelfab = go));
            if (_panelfab == null) { Debug.LogError("PergolaHibrida: fallo la carga del panel"); if (cargando != null) cargando.transform.localScale = Vector3.zero; yield break; }
            // Bounds are taken before ProcesarParte touches the scale nodes, so they describe the
            // GLB as loaded.
            nb = ObtenerBounds(_panelfab);
            ProcesarParte(_panelfab, Vector3.one);
            _panelfab.SetActive(false);
            DontDestroyOnLoad(_panelfab);
            _panelNativeBounds = nb;                 // bounds nativas para reconstruir
        }
        else nb = _panelNativeBounds;

        float grosor = PANEL_GROSOR_TIPO[_panelTipoIndex] / PANEL_GROSOR_NATIVO;  // grosor según tipo de panel
        float spanMax = PANEL_LARGO_MAX_TIPO[_panelTipoIndex];                    // span máx. (largo) según tipo
        float superficie = SuperficieApoyoLocal();
        _panelFijoActivo = ConstruirGridPaneles(_panelfab, nb, grosor, spanMax, panelFijoMargen, superficie,
                                         "cubierta_panel_fijo", "panel");
        RepintarMarcoPanel();
        RefrescarBotonMarcoPanel();
        if (cargando != null) cargando.transform.localScale = Vector3.zero;
    }

    // ─── Vidrio ──────────────────────────────────────────────────────────────
    public void ConstruirCubiertaVidrio()
    {
        if (_root == null) { Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar el vidrio"); return; }
        StartCoroutine(ConstruirVidrioCoroutine());
    }

    public void EliminarVidrio()
    {
        _vidrioActivo = false;
        RefrescarBotonMarcoPanel();
        if (_root == null) return;
        Transform cubierta = _root.Find("cubierta_vidrio");
        if (cubierta != null) Destroy(cubierta.gameObject);
    }

    /// <summary>
    /// Same flow as the fixed panel, but with thickness factor 1 and vidrioLargoMaxLinea as the
    /// maximum line.
    /// </summary>
    private IEnumerator ConstruirVidrioCoroutine()
    {
        EliminarVidrio();
        GameObject cargando = GameObject.Find("cargando_pnl");
        if (cargando != null) cargando.transform.localScale = Vector3.one;
        Bounds nb = default;
        if (_vidriofab == null)
        {
            yield return StartCoroutine(CargarGlb(urlPanelVidrio, "hibrido_vidrio", go => _vidriofab = go));
            if (_vidriofab == null) { Debug.LogError("PergolaHibrida: fallo la carga del vidrio"); if (cargando != null) cargando.transform.localScale = Vector3.zero; yield break; }
            // Leaf rotations are baked into the vertices before the template is measured.
            HornearRotacionesLeaf(_vidriofab);
            nb = ObtenerBounds(_vidriofab);
            ProcesarParte(_vidriofab, Vector3.one);
            _vidriofab.SetActive(false);
            DontDestroyOnLoad(_vidriofab);
            _vidrioNativeBounds = nb;
        }
        else nb = _vidrioNativeBounds;
        float superficie = SuperficieApoyoLocalDe("viga_trasera") + vidrioMargenY;
        _vidrioActivo = ConstruirGridPaneles(_vidriofab, nb, 1f, vidrioLargoMaxLinea, vidrioMargen, superficie, "cubierta_vidrio", "vidrio");
        RepintarMarcoPanel();
        RefrescarBotonMarcoPanel();
        if (cargando != null) cargando.transform.localScale = Vector3.zero;
    }

    // Reparte el span en módulos de PANEL_ANCHO_MAX; el sobrante se divide en dos extremos
    private List<float> RepartirModulos(float span)
    {
        // Whole 1.2 m modules with the remainder split into two equal end pieces. 4.0 m gives
        // [0.2, 1.2, 1.2, 1.2, 0.2], 3.6 m gives three 1.2 modules and 0.5 m gives [0.25, 0.25].
        // The 0.0001 nudge keeps 3.6 / 1.2 from flooring to 2 through rounding.
        List<float> modulos = new List<float>();
        int n = Mathf.FloorToInt(span / PANEL_ANCHO_MAX + 0.0001f);
        float resto = span - n * PANEL_ANCHO_MAX;
        if (resto <= 0.001f)
        {
            for (int i = 0; i < Mathf.Max(1, n); i++) modulos.Add(n == 0 ? span : PANEL_ANCHO_MAX);
            return modulos;
        }
        float extremo = resto * 0.5f;
        modulos.Add(extremo);
        for (int i = 0; i < n; i++) modulos.Add(PANEL_ANCHO_MAX);
        modulos.Add(extremo);
        return modulos;
    }

    // Rejilla de paneles sobre el marco: eje más largo de la plantilla → línea, eje más corto → grosor
    private bool ConstruirGridPaneles(GameObject fabTemplate, Bounds nb, float grosorFactor, float spanMax, float margen, float vigaTop,
                                      string gridName, string piecePrefix)
    {
        // Lowest corner of the template bounds after scaling and rotating. Subtracting it puts
        // each piece's minimum exactly on its target corner.
        Vector3 MappedMin(Vector3 escala, Quaternion rot)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            for (int ix = 0; ix < 2; ix++)
                for (int iy = 0; iy < 2; iy++)
                    for (int iz = 0; iz < 2; iz++)
                    {
                        Vector3 esquina = new Vector3(ix == 0 ? nb.min.x : nb.max.x, iy == 0 ? nb.min.y : nb.max.y, iz == 0 ? nb.min.z : nb.max.z);
                        min = Vector3.Min(min, rot * Vector3.Scale(escala, esquina));
                    }
            return min;
        }

        Vector3 size = nb.size;
        if (size.x <= 0f || size.y <= 0f || size.z <= 0f)
        { Debug.LogError("PergolaHibrida: bounds de '" + gridName + "' inválidos"); return false; }

        // Template bounds of (4.5, 0.03, 1.2) make X the line axis, Y the thickness axis and Z the
        // module width axis.
        float[] c = { size.x, size.y, size.z };
        int axX = 0; for (int i = 1; i < 3; i++) if (c[i] > c[axX]) axX = i;     // eje más largo → línea
        int axY = 0; for (int i = 1; i < 3; i++) if (c[i] < c[axY]) axY = i;     // eje más corto → grosor
        int axZ = 3 - axX - axY;                                                 // eje restante → ancho del módulo

        // The thickness scale is the average of the factors a full-size module would need along
        // its width and its line. A 1.2 × 4.5 template gives 1, so the type's thickness factor
        // alone decides.
        float escalaGrosor = 0.5f * (PANEL_ANCHO_MAX / c[axZ] + PANEL_LARGO_MAX / c[axX]);

        // Directa: línea en X, módulo en Z
        Matrix4x4 msA = Matrix4x4.identity;
        // The columns say where each template axis should point: line → X, thickness → Y, width →
        // Z. The rotation is built from the Z and Y columns.
        msA.SetColumn(axX, new Vector4(1, 0, 0, 0));
        msA.SetColumn(axZ, new Vector4(0, 0, 1, 0));
        msA.SetColumn(axY, new Vector4(0, 1, 0, 0));
        Quaternion rotA = Quaternion.LookRotation(msA.GetColumn(2), msA.GetColumn(1));

        // Girada: línea en Z, módulo en X
        Matrix4x4 msB = Matrix4x4.identity;
        // Same mapping with line and width swapped, for grids whose lines run along Z.
        msB.SetColumn(axX, new Vector4(0, 0, 1, 0));
        msB.SetColumn(axZ, new Vector4(1, 0, 0, 0));
        msB.SetColumn(axY, new Vector4(0, 1, 0, 0));
        Quaternion rotB = Quaternion.LookRotation(msB.GetColumn(2), msB.GetColumn(1));

        margen = Mathf.Max(0f, margen);
        float largoUtil = Mathf.Max(0.01f, _largo - 2f * margen);
        float proyUtil = Mathf.Max(0.01f, _proyeccion - 2f * margen);
        // A frame too long for one line, with a projection that fits, gets lines along Z. With
        // spanMax 4.5 and margen 0.03, largo 6 and proyeccion 3 give largoUtil 5.94 and proyUtil
        // 2.94, so the grid is turned. When neither fits, the mode is forced to Doble without
        // rebuilding the covers.
        bool girado = _pergoframeModo == PergoframeModo.Sencilla && largoUtil > spanMax && proyUtil <= spanMax;
        if (_pergoframeModo == PergoframeModo.Sencilla && largoUtil > spanMax && !girado)
            SetPergoframeModo(PergoframeModo.Doble, false);
        // Longitudinal modes split the length into 2 or 3 sections and transversal modes split the
        // projection.
        int nLargo = _pergoframeModo == PergoframeModo.Doble ? 2 : _pergoframeModo == PergoframeModo.Triple ? 3 : 1;
        int nProy = _pergoframeModo == PergoframeModo.DobleTransversal ? 2 : _pergoframeModo == PergoframeModo.TripleTransversal ? 3 : 1;
        bool lineasEnZ = nProy > 1 || girado || _pergoframeModo == PergoframeModo.SencillaInvertida;
        float seccionLargo = largoUtil / nLargo;
        float seccionProy = proyUtil / nProy;
        float linea = lineasEnZ ? seccionProy : seccionLargo;
        if (linea > spanMax)
            Debug.LogWarning(string.Format("PergolaHibrida: {0} — línea de {1:0.00} m excede el span máx ({2:0.00} m)", gridName, linea, spanMax));
        float halfX = _largo / 2f;
        GameObject grid = new GameObject(gridName);
        grid.transform.SetParent(_root, false);
        int nModulos;
        if (!lineasEnZ)
        {
            // Lines along X: each length section is one line, and the modules run across the
            // projection from the rear margin forward.
            List<float> modulos = RepartirModulos(seccionProy);
            nModulos = modulos.Count;
            for (int s = 0; s < nLargo; s++)
            {
                float x0 = -halfX + margen + s * seccionLargo;
                float z = margen;
                for (int k = 0; k < modulos.Count; k++)
                {
                    float ancho = modulos[k];
                    Vector3 esc = Vector3.one;
                    esc[axX] = seccionLargo / c[axX];
                    esc[axZ] = ancho / c[axZ];
                    esc[axY] = escalaGrosor * grosorFactor;
                    Vector3 mn = MappedMin(esc, rotA);
                    // Front edge of the module in Z, since the modules advance toward negative Z.
                    float z0 = -(z + ancho);
                    GameObject go = Instantiate(fabTemplate);
                    go.SetActive(true);
                    go.name = string.Format("{0}_{1}_{2}", piecePrefix, s, k);
                    go.transform.SetParent(grid.transform, false);
                    go.transform.localRotation = rotA;
                    go.transform.localScale = esc;
                    go.transform.localPosition = new Vector3(x0 - mn.x, vigaTop - mn.y, z0 - mn.z);
                    z += ancho;
                }
            }
        }
        else
        {
            // Lines along Z: each projection section is one line, and the modules run along the
            // length from the left margin.
            List<float> modulos = RepartirModulos(largoUtil);
            nModulos = modulos.Count;
            for (int s = 0; s < nProy; s++)
            {
                // Front edge of section s. With margen 0.03 and seccionProy 1.47, section 0 starts
                // at z = -1.5.
                float z0 = -(margen + (s + 1) * seccionProy);
                float x = margen;
                for (int k = 0; k < modulos.Count; k++)
                {
                    float ancho = modulos[k];
                    Vector3 esc = Vector3.one;
                    esc[axX] = seccionProy / c[axX];
                    esc[axZ] = ancho / c[axZ];
                    esc[axY] = escalaGrosor * grosorFactor;
                    Vector3 mn = MappedMin(esc, rotB);
                    float x0 = -halfX + x;
                    GameObject go = Instantiate(fabTemplate);
                    go.SetActive(true);
                    go.name = string.Format("{0}_{1}_{2}", piecePrefix, s, k);
                    go.transform.SetParent(grid.transform, false);
                    go.transform.localRotation = rotB;
                    go.transform.localScale = esc;
                    go.transform.localPosition = new Vector3(x0 - mn.x, vigaTop - mn.y, z0 - mn.z);
                    x += ancho;
                }
            }
        }
        Debug.Log(string.Format("PergolaHibrida: {0} — {1}×{2} sección(es) ({3})", gridName, nLargo, nProy, PergoframeModoNombre)
                  + (girado ? " girado 90° (largo > span, proyección cabe)" : "")
                  + string.Format(", span {0:0.00} m × {1} panel(es) (intermedios {2:0.00}, extremos = gap/2)", linea, nModulos, PANEL_ANCHO_MAX));
        return true;
    }

    private float SuperficieApoyoLocal()
    {
        return SuperficieApoyoLocalDe("viga_trasera") + panelFijoMargenY;
    }

    // Canto inferior de la variante activa de la viga; si no se puede medir, la altura total del marco
    private float SuperficieApoyoLocalDe(string vigaNombre)
    {
        Transform viga = _root != null ? _root.Find(vigaNombre) : null;
        if (viga == null) return AlturaTotalMarco;
        Transform activa = null;
        foreach (Transform t in viga.GetComponentsInChildren<Transform>(true))
        {
            if (!t.CompareTag("canal")) continue;
            foreach (Transform hijo in t)
                if (hijo.localScale.x > 0.5f) { activa = hijo; break; }
            if (activa != null) break;
        }
        if (activa == null) return AlturaTotalMarco;
        if (!BoundsLocalDeRoot(activa.gameObject, out Vector3 mn, out _, true)) return AlturaTotalMarco;
        return mn.y;
    }

    // ─── Rejilla ─────────────────────────────────────────────────────────────
    public bool RejillaActiva { get { return _rejillaActiva; } }
    public int RejillaNLargo { get { return _rejillaNLargo; } }
    public int RejillaNAncho { get { return _rejillaNAncho; } }

    /// <summary>
    /// Tells the controller component to refresh its grille colour button after the change.
    /// </summary>
    public void SetRejillaActiva(bool activa)
    {
        _rejillaActiva = activa;
        if (activa) ConstruirRejilla(); else EliminarRejilla();
        PergolaHibridaController ctl = GetComponent<PergolaHibridaController>();
        if (ctl != null) ctl.RefrescarBotonColorRejilla();
    }

    /// <summary>
    /// Counts are clamped to 0..max(1, rejillaMaxPorEje), so 250 becomes 200 with the default cap.
    /// </summary>
    public void SetRejillaConteo(int nLargo, int nAncho)
    {
        _rejillaNLargo = Mathf.Clamp(nLargo, 0, Mathf.Max(1, rejillaMaxPorEje));
        _rejillaNAncho = Mathf.Clamp(nAncho, 0, Mathf.Max(1, rejillaMaxPorEje));
        if (_rejillaActiva) ConstruirRejilla();
    }

    /// <summary>
    /// The node is renamed and deactivated because Destroy takes effect only at the end of the
    /// frame. A rebuild in the same frame then neither finds it through _root.Find nor shows it.
    /// </summary>
    public void EliminarRejilla()
    {
        if (_root == null) return;
        Transform rejilla = _root.Find(NODO_REJILLA);
        if (rejilla == null) return;
        rejilla.name = "rejilla_perfiles_muerta";
        rejilla.gameObject.SetActive(false);
        Destroy(rejilla.gameObject);
    }

    /// <summary>
    /// Places nLargo profiles along X, spread evenly through each section's depth, and nAncho
    /// profiles along Z, spread evenly through its width. Each profile is extended by the overlap
    /// at both ends, and sections no wider than a profile are skipped. A section 3 m deep with
    /// nLargo 4 gets profiles 0.6, 1.2, 1.8 and 2.4 m from its front.
    /// </summary>
    public void ConstruirRejilla()
    {
        if (_root == null) { Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar la rejilla"); return; }
        EliminarRejilla();
        if (!_rejillaActiva) return;
        int nLargo = Mathf.Max(0, _rejillaNLargo);
        int nAncho = Mathf.Max(0, _rejillaNAncho);
        if (nLargo == 0 && nAncho == 0) { Debug.Log("PergolaHibrida: rejilla 0 × 0 — no hay perfiles que colocar"); return; }
        bool medido;
        List<SeccionHueco> secciones = ObtenerSecciones(out medido);
        if (secciones.Count == 0) { Debug.LogWarning("PergolaHibrida: rejilla sin secciones medibles (marco incompleto)"); return; }
        // Profiles hang from the lowest perimeter beam edge plus the margin, centred half their
        // height above it.
        float suelo = SueloMarcoLocal() + rejillaMargenY;
        float y = suelo + rejillaAlto * 0.5f;
        Material mat = MaterialRejilla();
        Mesh cubo = CuboRejilla();
        GameObject nodo = new GameObject(NODO_REJILLA);
        nodo.transform.SetParent(_root, false);
        nodo.transform.localPosition = Vector3.zero;
        nodo.transform.localRotation = Quaternion.identity;
        nodo.transform.localScale = Vector3.one;
        int perfiles = 0;
        for (int k = 0; k < secciones.Count; k++)
        {
            SeccionHueco s = secciones[k];
            // A section must be wider and deeper than one profile.
            if (s.Ancho <= rejillaAncho || s.Prof <= rejillaAncho) continue;
            for (int i = 0; i < nLargo; i++)
            {
                float z = s.zMin + s.Prof * (i + 1f) / (nLargo + 1f);
                CrearPerfilRejilla(nodo.transform, cubo, mat, "rejilla_L" + k + "_" + i, new Vector3(s.CX, y, z), new Vector3(s.Ancho + 2f * rejillaSolape, rejillaAlto, rejillaAncho));
                perfiles++;
            }
            for (int i = 0; i < nAncho; i++)
            {
                float x = s.xMin + s.Ancho * (i + 1f) / (nAncho + 1f);
                CrearPerfilRejilla(nodo.transform, cubo, mat, "rejilla_T" + k + "_" + i, new Vector3(x, y, s.CZ), new Vector3(rejillaAncho, rejillaAlto, s.Prof + 2f * rejillaSolape));
                perfiles++;
            }
        }
        Debug.Log(string.Format("PergolaHibrida: rejilla {0} × {1} por sección × {2} sección(es) ", nLargo, nAncho, secciones.Count)
                  + string.Format("({0}) = {1} perfil(es) de ", PergoframeModoNombre, perfiles)
                  + string.Format("{0:0.0} × {1:0.0} cm, ", rejillaAncho * 100f, rejillaAlto * 100f)
                  + string.Format("desde el inicio de la viga en Y={0:0.000}", suelo)
                  + (medido ? "" : " (secciones NOMINALES: divisor aún sin medir)"));
    }

    /// <summary>
    /// Each profile is a unit cube scaled to its size. It is tagged metal so the metal-based colour
    /// code treats it like the rest of the structure.
    /// </summary>
    private void CrearPerfilRejilla(Transform padre, Mesh cubo, Material mat, string nombre, Vector3 centro, Vector3 tam)
    {
        GameObject go = new GameObject(nombre) { tag = "metal" };
        go.transform.SetParent(padre, false);
        go.transform.localPosition = centro;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = tam;
        go.AddComponent<MeshFilter>().sharedMesh = cubo;
        go.AddComponent<MeshRenderer>().sharedMaterial = mat;
    }

    // Canto inferior más bajo de las vigas perimetrales
    private float SueloMarcoLocal()
    {
        // Lowest visible edge of the four perimeter beams. Falls back to the frame height when
        // none can be measured.
        float suelo = float.MaxValue;
        if (_root != null)
            foreach (string nombre in VIGAS_PERIMETRALES)
            {
                Transform viga = _root.Find(nombre);
                if (viga != null && BoundsLocalDeRoot(viga.gameObject, out Vector3 mn, out _, true))
                    suelo = Mathf.Min(suelo, mn.y);
            }
        return suelo != float.MaxValue ? suelo : _altura;
    }

    /// <summary>
    /// Uses the chosen grille colour first, then the first metal material of the perimeter beams,
    /// then a new grey material on the mask queue.
    /// </summary>
    private Material MaterialRejilla()
    {
        if (_colorRejilla != null)
        {
            Material elegido = Resources.Load<Material>(_colorRejillaSin == 1 ? _colorRejilla + "_sin" : _colorRejilla);
            if (elegido != null) return elegido;
        }
        Material marco = MaterialMetalDelMarco();
        if (marco != null) return marco;
        Debug.LogWarning("PergolaHibrida: rejilla sin material de marco del que tirar — gris por defecto");
        Shader sh = Shader.Find("Standard");
        return new Material(sh != null ? sh : Shader.Find("Unlit/Color")) { color = new Color(0.72f, 0.72f, 0.72f), renderQueue = colaMascara };
    }

    private Material MaterialMetalDelMarco()
    {
        if (_root == null) return null;
        foreach (string nombre in VIGAS_PERIMETRALES)
        {
            Transform viga = _root.Find(nombre);
            if (viga == null) continue;
            foreach (Transform t in viga.GetComponentsInChildren<Transform>(true))
            {
                if (!t.CompareTag("metal")) continue;
                Renderer r = t.GetComponent<Renderer>();
                if (r != null && r.sharedMaterial != null) return r.sharedMaterial;
            }
        }
        return null;
    }

    /// <summary>
    /// The mesh is taken from a temporary primitive that is then destroyed. The static field keeps
    /// it for every later call.
    /// </summary>
    private static Mesh CuboRejilla()
    {
        if (_cuboRejilla != null) return _cuboRejilla;
        GameObject cubo = GameObject.CreatePrimitive(PrimitiveType.Cube);
        _cuboRejilla = cubo.GetComponent<MeshFilter>().sharedMesh;
        cubo.SetActive(false);
        Destroy(cubo);
        return _cuboRejilla;
    }

    /// <summary>
    /// The choice is stored even when no grille exists, so the next ConstruirRejilla uses it.
    /// </summary>
    public void AplicarColorRejilla(string colorSelect, int capaSin)
    {
        _colorRejilla = colorSelect;
        _colorRejillaSin = capaSin;
        if (_root == null) return;
        Transform rejilla = _root.Find(NODO_REJILLA);
        if (rejilla == null) return;
        Material mat = Resources.Load<Material>(capaSin == 1 ? colorSelect + "_sin" : colorSelect);
        if (mat == null) return;
        foreach (Renderer r in rejilla.GetComponentsInChildren<Renderer>(true)) r.sharedMaterial = mat;
    }

    // ─── Color del marco de los paneles ─────────────────────────────────────
    private static bool EsPiezaMarcoPanel(string nombre)
    {
        // Compared in upper case, so "marco_lateral" matches the "MARCO" prefix.
        string mayus = nombre.ToUpperInvariant();
        foreach (string pieza in MARCO_PANEL_PIEZAS)
            if (mayus.StartsWith(pieza)) return true;
        return false;
    }

    /// <summary>
    /// True when any of the three cover kinds is active.
    /// </summary>
    public bool PanelConMarco { get { return _panelFijoActivo || _vidrioActivo || _cubiertaAnimadaActiva; } }

    public void AplicarColorMarcoPanel(string colorSelect, int capaSin)
    {
        _colorMarcoPanel = colorSelect;
        _colorMarcoPanelSin = capaSin;
        RepintarMarcoPanel();
    }

    /// <summary>
    /// Paints only renderers named with a frame-piece prefix, under the three cover nodes that are
    /// direct root children.
    /// </summary>
    public void RepintarMarcoPanel()
    {
        if (_colorMarcoPanel == null || _root == null) return;
        Material mat = Resources.Load<Material>(_colorMarcoPanelSin == 1 ? _colorMarcoPanel + "_sin" : _colorMarcoPanel);
        if (mat == null) return;
        foreach (Transform hijo in _root)
        {
            if (System.Array.IndexOf(NODOS_CUBIERTA_PANEL, hijo.name) < 0) continue;
            foreach (Renderer r in hijo.GetComponentsInChildren<Renderer>(true))
            {
                if (!EsPiezaMarcoPanel(r.name)) continue;
                int n = Mathf.Max(r.sharedMaterials.Length, 1);
                Material[] mats = new Material[n];
                for (int i = 0; i < n; i++) mats[i] = mat;
                r.materials = mats;
            }
        }
    }

    private void RefrescarBotonMarcoPanel()
    {
        PergolaHibridaController ctl = GetComponent<PergolaHibridaController>();
        if (ctl != null) ctl.RefrescarBotonColorMarcoPanel();
    }

    // ─── Cubierta animada ────────────────────────────────────────────────────
    public void SetTipoCubiertaAnimada(int tipo)
    {
        _cubAnimTipoIndex = Mathf.Clamp(tipo, 0, urlsCubiertaAnimada.Length - 1);
        if (_cubiertaAnimadaActiva) ConstruirCubiertaAnimada();
    }

    public void ConstruirCubiertaAnimada()
    {
        if (_root == null) { Debug.LogWarning("PergolaHibrida: no hay marco construido para colocar la cubierta animada"); return; }
        StartCoroutine(ConstruirCubiertaAnimadaCoroutine());
    }

    /// <summary>
    /// Destroys every root child named cubierta_animada, iterating backwards. The roof buttons are
    /// hidden only when the cover was active.
    /// </summary>
    public void EliminarCubiertaAnimada()
    {
        bool estabaActiva = _cubiertaAnimadaActiva;
        _cubiertaAnimadaActiva = false;
        if (_cubiertaAnimadaGo != null) Destroy(_cubiertaAnimadaGo);
        _cubiertaAnimadaGo = null;
        if (_root != null)
            for (int i = _root.childCount - 1; i >= 0; i--)
            {
                Transform hijo = _root.GetChild(i);
                if (hijo.name == "cubierta_animada") Destroy(hijo.gameObject);
            }
        RefrescarBotonMarcoPanel();
        if (estabaActiva) MostrarBotonesTecho(false);
    }

    /// <summary>
    /// The open and close buttons are shown and hidden through their scale.
    /// </summary>
    private void MostrarBotonesTecho(bool mostrar)
    {
        GameObject abre = GameObject.Find("btnAbre");
        GameObject cierra = GameObject.Find("btnCierra");
        Vector3 escala = mostrar ? Vector3.one : Vector3.zero;
        if (abre != null) abre.transform.localScale = escala;
        if (cierra != null) cierra.transform.localScale = escala;
    }

    /// <summary>
    /// Any pergoframe mode other than Sencilla, including SencillaInvertida, builds one cover per
    /// section. Otherwise one cover spans the frame inside the margins. The container is discarded
    /// when any piece fails.
    /// </summary>
    private IEnumerator ConstruirCubiertaAnimadaCoroutine()
    {
        EliminarCubiertaAnimada();
        GameObject cargando = GameObject.Find("cargando_pnl");
        if (cargando != null) cargando.transform.localScale = Vector3.one;
        GameObject contenedor = new GameObject("cubierta_animada");
        contenedor.transform.SetParent(_root, false);
        float margenLat = Mathf.Max(0f, cubiertaAnimadaMargen);
        float margenProy = Mathf.Max(0f, cubiertaAnimadaMargenProy);
        float profUtil = Mathf.Max(0.01f, _proyeccion - 2f * margenProy);
        float centroZ = -_proyeccion / 2f;
        bool ok = false;
        int nTelas = 1;
        if (PergoframeActivo)
        {
            bool rot90 = _pergoframeModo == PergoframeModo.Doble || _pergoframeModo == PergoframeModo.Triple || _pergoframeModo == PergoframeModo.SencillaInvertida;
            bool medido;
            List<SeccionHueco> secciones = ObtenerSecciones(out medido);
            // Waits up to 15 s of real time for the sections to become measured, because the
            // divider coroutine may still be loading.
            float esperaMax = Time.realtimeSinceStartup + 15f;
            while (!medido && Time.realtimeSinceStartup < esperaMax)
            {
                yield return null;
                secciones = ObtenerSecciones(out medido);
            }
            nTelas = secciones.Count;
            ok = secciones.Count > 0;
            for (int i = 0; i < secciones.Count; i++)
            {
                SeccionHueco s = secciones[i];
                // Measured sections already stop at the inner faces, so only nominal ones are
                // shrunk by the margins.
                float ancho = Mathf.Max(0.01f, s.Ancho - (medido ? 0f : 2f * margenLat));
                float prof = Mathf.Max(0.01f, s.Prof - (medido ? 0f : 2f * margenProy));
                bool r = false;
                yield return StartCoroutine(ConstruirUnaCubiertaAnimada(contenedor.transform, s.CX, s.CZ, ancho, prof, rot90, i, res => r = res, true));
                ok &= r;
            }
        }
        else
        {
            float largoUtil = Mathf.Max(0.01f, _largo - 2f * margenLat);
            yield return StartCoroutine(ConstruirUnaCubiertaAnimada(contenedor.transform, 0f, centroZ, largoUtil, profUtil, false, 0, r => ok = r, false));
        }
        if (!ok)
        {
            Destroy(contenedor);
            if (cargando != null) cargando.transform.localScale = Vector3.zero;
            yield break;
        }
        _cubiertaAnimadaGo = contenedor;
        _cubiertaAnimadaActiva = true;
        RepintarMarcoPanel();
        RefrescarBotonMarcoPanel();
        MostrarBotonesTecho(true);
        if (cargando != null) cargando.transform.localScale = Vector3.zero;
        Debug.Log(string.Format("PergolaHibrida: cubierta animada tipo {0} — {1:0.00}×{2:0.00} m", _cubAnimTipoIndex, _largo, _proyeccion)
                  + (PergoframeActivo ? string.Format(" ({0} cubiertas, pergoframe {1})", nTelas, PergoframeModoNombre) : ""));
    }

    /// <summary>
    /// Each call imports its own GLB instance. A pivot carries the rotation and scale, mapping the
    /// template's Z (length) to root X and its X (projection) to root Z. The scale is target size
    /// over native size: 5.94 m over a 10 m native length gives 0.594. The pivot is then moved so
    /// the bounds centre is at (cx, cz) and the bottom at the support height.
    /// </summary>
    private IEnumerator ConstruirUnaCubiertaAnimada(Transform parent, float cx, float cz, float anchoX, float profZ, bool rot90, int idx, System.Action<bool> onDone, bool fitTelaSeccion = false)
    {
        GameObject glb = null;
        AnimationClip[] clips = null;
        string url = urlsCubiertaAnimada[_cubAnimTipoIndex];
        yield return StartCoroutine(CargarGlbAnimado(url, "hibrido_cub_anim_" + _cubAnimTipoIndex, (go, cl) => { glb = go; clips = cl; }));
        if (glb == null)
        {
            Debug.LogError("PergolaHibrida: fallo la carga de la cubierta animada");
            onDone(false);
            yield break;
        }
        GameObject pivote = new GameObject("cubierta_animada_" + idx);
        pivote.transform.SetParent(parent, false);
        glb.transform.SetParent(pivote.transform, false);
        ProcesarParte(glb, Vector3.one);
        Vector3 size = Vector3.zero;
        if (BoundsLocalDeRoot(glb, out Vector3 mn0, out Vector3 mx0)) size = mx0 - mn0;
        if (size.x <= 0f || size.y <= 0f || size.z <= 0f)
        {
            Debug.LogError("PergolaHibrida: bounds de la cubierta animada inválidos");
            Destroy(pivote);
            onDone(false);
            yield break;
        }
        float[] c = { size.x, size.y, size.z };
        // Fixed axis roles: Y is height, Z is length and X is projection.
        const int axY = 1, axL = 2, axP = 0;
        float largoNat, proyNat;
        // An index beyond any table falls back to auto-fit off, a 10 m length, PANEL_LARGO_MAX
        // projection, Y scale 1 and no anchoring.
        bool autoFit = cubAnimAutoFit != null && _cubAnimTipoIndex < cubAnimAutoFit.Length && cubAnimAutoFit[_cubAnimTipoIndex];
        if (autoFit)
        {
            largoNat = c[axL];
            proyNat = c[axP];
        }
        else
        {
            largoNat = cubAnimLargoNativo != null && _cubAnimTipoIndex < cubAnimLargoNativo.Length ? cubAnimLargoNativo[_cubAnimTipoIndex] : 10f;
            proyNat = cubAnimProyNativo != null && _cubAnimTipoIndex < cubAnimProyNativo.Length ? cubAnimProyNativo[_cubAnimTipoIndex] : PANEL_LARGO_MAX;
        }
        Matrix4x4 ms = Matrix4x4.identity;
        ms.SetColumn(axL, new Vector4(1, 0, 0, 0));
        ms.SetColumn(axP, new Vector4(0, 0, 1, 0));
        ms.SetColumn(axY, new Vector4(0, 1, 0, 0));
        Quaternion rot = Quaternion.LookRotation(ms.GetColumn(2), ms.GetColumn(1));
        Vector3 esc = Vector3.one;
        esc[axY] = cubAnimEscalaY != null && _cubAnimTipoIndex < cubAnimEscalaY.Length ? cubAnimEscalaY[_cubAnimTipoIndex] : 1f;
        if (!rot90)
        {
            // Not turned: the width fills the length axis and the depth fills the projection axis.
            esc[axL] = anchoX / largoNat;
            esc[axP] = profZ / proyNat;
        }
        else
        {
            // Turned: the roles swap and the pivot gets a further 90° about Y.
            esc[axL] = profZ / largoNat;
            esc[axP] = anchoX / proyNat;
            rot = Quaternion.Euler(0f, 90f, 0f) * rot;
        }
        pivote.transform.localRotation = rot;
        pivote.transform.localScale = esc;
        // Adds back the panel margin that SuperficieApoyoLocal includes, leaving the rear beam's
        // lower edge plus cubiertaAnimadaMargenY.
        float apoyoY = SuperficieApoyoLocal() - panelFijoMargenY + cubiertaAnimadaMargenY;
        BoundsLocalDeRoot(glb, out Vector3 mn, out Vector3 mx);
        Vector3 centro = (mn + mx) * 0.5f;
        bool anclarIzquierda = cubAnimAnclarIzquierda != null && _cubAnimTipoIndex < cubAnimAnclarIzquierda.Length && cubAnimAnclarIzquierda[_cubAnimTipoIndex];
        // Uses the bounds measured after rotating and scaling, so the centre and bottom match the
        // final size.
        pivote.transform.localPosition += new Vector3(cx - centro.x, apoyoY - mn.y, cz - centro.z);

        // The first clip becomes the legacy clip "Principal", set to play once and not on start.
        // The object is tagged "modelo" when that tag exists.
        if (clips != null && clips.Length != 0)
        {
            Animation anim = glb.GetComponent<Animation>();
            if (anim == null) anim = glb.AddComponent<Animation>();
            foreach (AnimationClip clip in clips)
            {
                if (clip == null) continue;
                clip.legacy = true;
                clip.wrapMode = WrapMode.Once;
            }
            anim.AddClip(clips[0], "Principal");
            anim.clip = anim.GetClip("Principal");
            anim["Principal"].wrapMode = WrapMode.Once;
            anim.playAutomatically = false;
            try
            {
                glb.tag = "modelo";
            }
            catch
            {
                Debug.LogWarning("PergolaHibrida: tag 'modelo' no definido en el proyecto");
            }
        }
        else
        {
            Debug.LogWarning("PergolaHibrida: el GLB de la cubierta animada no trae clips de animación");
        }

        // Samples the last frame, measures renderers with "INSULADO" in their name (or the whole
        // visible GLB), scales so the opened cover fills the section, recentres it and restores
        // the animation time. An opened width of 4.8 for anchoX 2.4 gives fX 0.5.
        if (fitTelaSeccion && clips != null && clips.Length != 0)
        {
            // Ajusta la tela abierta (último frame) al hueco de la sección
            Animation anim = glb.GetComponent<Animation>();
            AnimationState estado = anim != null ? anim["Principal"] : null;
            if (estado != null)
            {
                bool habilitado = estado.enabled;
                float tiempo = estado.normalizedTime;
                estado.enabled = true;
                estado.weight = 1f;
                estado.normalizedTime = 1f;
                anim.Sample();
                Vector3 amn, amx;
                bool medida = BoundsLocalDeRoot(glb, out amn, out amx, true, null, "INSULADO");
                if (!medida) medida = BoundsLocalDeRoot(glb, out amn, out amx, true);
                if (medida)
                {
                    // The 0.01 floor keeps a collapsed measurement from dividing by zero.
                    float fX = anchoX / Mathf.Max(0.01f, amx.x - amn.x);
                    float fZ = profZ / Mathf.Max(0.01f, amx.z - amn.z);
                    Vector3 escala = pivote.transform.localScale;
                    if (rot90)
                    {
                        escala[axL] *= fZ;
                        escala[axP] *= fX;
                    }
                    else
                    {
                        escala[axL] *= fX;
                        escala[axP] *= fZ;
                    }
                    pivote.transform.localScale = escala;
                    if (BoundsLocalDeRoot(glb, out amn, out amx, true, null, "INSULADO") || BoundsLocalDeRoot(glb, out amn, out amx, true))
                    {
                        Vector3 ca = (amn + amx) * 0.5f;
                        pivote.transform.localPosition += new Vector3(cx - ca.x, 0f, cz - ca.z);
                    }
                }
                // The original time, weight state and enabled flag are restored so the cover keeps
                // its closed or open look.
                estado.normalizedTime = tiempo;
                anim.Sample();
                estado.enabled = habilitado;
            }
        }
        else if (anclarIzquierda && clips != null && clips.Length != 0)
        {
            // Centra la tela abierta (último frame) en el hueco
            Animation anim = glb.GetComponent<Animation>();
            // Only recentres the opened last frame on (cx, cz). The scale is left as it is.
            AnimationState estado = anim != null ? anim["Principal"] : null;
            if (estado != null)
            {
                bool habilitado = estado.enabled;
                float tiempo = estado.normalizedTime;
                estado.enabled = true;
                estado.weight = 1f;
                estado.normalizedTime = 1f;
                anim.Sample();
                if (BoundsLocalDeRoot(glb, out Vector3 amn, out Vector3 amx, true))
                {
                    Vector3 ca = (amn + amx) * 0.5f;
                    pivote.transform.localPosition += new Vector3(cx - ca.x, 0f, cz - ca.z);
                }
                estado.normalizedTime = tiempo;
                anim.Sample();
                estado.enabled = habilitado;
            }
        }
        onDone(true);
    }

    // ─── Bounds ──────────────────────────────────────────────────────────────
    private Bounds ObtenerBounds(GameObject obj)
    {
        // World-space bounds of the active renderers. With none, it returns a 1 m box at the
        // object's position, so callers get size 1 instead of zero.
        Renderer[] rs = obj.GetComponentsInChildren<Renderer>();
        if (rs.Length == 0) return new Bounds(obj.transform.position, Vector3.one);
        Bounds b = rs[0].bounds;
        for (int i = 1; i < rs.Length; i++) b.Encapsulate(rs[i].bounds);
        return b;
    }

    // Pasa la rotación local de cada malla a sus vértices (solo con escala uniforme)
    private void HornearRotacionesLeaf(GameObject raiz)
    {
        // Each mesh is copied before its vertices and normals are rotated, so the shared asset
        // stays untouched. Rotations under half a degree are skipped. Non-uniform scales are
        // skipped because the rotation then cannot move into the vertices without changing the
        // shape.
        foreach (MeshFilter mf in raiz.GetComponentsInChildren<MeshFilter>(true))
        {
            Transform t = mf.transform;
            if (mf.sharedMesh == null || Quaternion.Angle(t.localRotation, Quaternion.identity) < 0.5f) continue;
            Vector3 s = t.localScale;
            if (Mathf.Abs(s.x - s.y) > 0.001f || Mathf.Abs(s.x - s.z) > 0.001f)
            {
                Debug.LogWarning(string.Format("PergolaHibrida: no se hornea la rotación de '{0}' (escala local no uniforme {1})", t.name, s));
                continue;
            }
            Quaternion q = t.localRotation;
            Mesh mesh = Instantiate(mf.sharedMesh);
            Vector3[] verts = mesh.vertices;
            for (int i = 0; i < verts.Length; i++) verts[i] = q * verts[i];
            mesh.vertices = verts;
            Vector3[] normals = mesh.normals;
            if (normals != null && normals.Length == verts.Length)
            {
                for (int i = 0; i < normals.Length; i++) normals[i] = q * normals[i];
                mesh.normals = normals;
            }
            mesh.RecalculateBounds();
            mf.sharedMesh = mesh;
            t.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Transforms the 8 corners of each mesh's own bounds into root space and keeps the extremes.
    /// Renderers on inactive objects are not visited. soloVisibles skips zero-scaled ones, excluir
    /// drops a subtree and nombreContiene filters by renderer name. Returns false with min/max left
    /// at ±1e9 when nothing matched.
    /// </summary>
    public bool BoundsLocalDeRoot(GameObject objeto, out Vector3 min, out Vector3 max, bool soloVisibles = false, Transform excluir = null, string nombreContiene = null)
    {
        min = Vector3.one * 1e9f;
        max = -min;
        bool alguno = false;
        Matrix4x4 aRoot = _root.worldToLocalMatrix;
        foreach (Renderer r in objeto.GetComponentsInChildren<Renderer>())
        {
            if (excluir != null && r.transform.IsChildOf(excluir)) continue;
            if (nombreContiene != null && r.name.IndexOf(nombreContiene, System.StringComparison.OrdinalIgnoreCase) < 0) continue;
            if (soloVisibles)
            {
                Vector3 ls = r.transform.lossyScale;
                if (Mathf.Abs(ls.x) < 0.0001f || Mathf.Abs(ls.y) < 0.0001f || Mathf.Abs(ls.z) < 0.0001f) continue;
            }
            Mesh mesh = null;
            MeshFilter mf = r.GetComponent<MeshFilter>();
            if (mf != null) mesh = mf.sharedMesh;
            if (mesh == null)
            {
                SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
                if (smr != null) mesh = smr.sharedMesh;
            }
            if (mesh == null) continue;
            Bounds b = mesh.bounds;
            Matrix4x4 m = aRoot * r.localToWorldMatrix;
            for (int i = 0; i < 8; i++)
            {
                Vector3 esquina = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = m.MultiplyPoint3x4(esquina);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
                alguno = true;
            }
        }
        return alguno;
    }

    /// <summary>
    /// Same corner method in any transform's space, with inactive renderers included and no
    /// filters, which suits the hidden templates.
    /// </summary>
    internal static bool BoundsLocalesEn(GameObject objeto, Transform espacio, out Vector3 min, out Vector3 max)
    {
        min = Vector3.one * 1e9f;
        max = -min;
        bool alguno = false;
        Matrix4x4 aEspacio = espacio.worldToLocalMatrix;
        foreach (Renderer r in objeto.GetComponentsInChildren<Renderer>(true))
        {
            Mesh mesh = null;
            MeshFilter mf = r.GetComponent<MeshFilter>();
            if (mf != null) mesh = mf.sharedMesh;
            if (mesh == null)
            {
                SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
                if (smr != null) mesh = smr.sharedMesh;
            }
            if (mesh == null) continue;
            Bounds b = mesh.bounds;
            Matrix4x4 m = aEspacio * r.localToWorldMatrix;
            for (int i = 0; i < 8; i++)
            {
                Vector3 esquina = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = m.MultiplyPoint3x4(esquina);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
                alguno = true;
            }
        }
        return alguno;
    }

    // Secciones del hueco interior del marco separadas por los divisores (medidas o nominales)
    public List<SeccionHueco> ObtenerSecciones(out bool medido)
    {
        // Starts from the nominal frame and uses the measured inner gap when all four beams
        // measure. Divider pieces are measured only when their count matches the mode. Sections
        // thinner than 1 cm are dropped. DobleTransversal with proyeccion 3, when nominal, cuts Z
        // at -1.5 into [-3, -1.5] and [-1.5, 0].
        float hxMin = -_largo / 2f;
        float hxMax = _largo / 2f;
        float hzMin = -_proyeccion;
        float hzMax = 0f;
        medido = MedirHuecoMarco(ref hxMin, ref hxMax, ref hzMin, ref hzMax);
        DivisoresDeModo(_pergoframeModo, _largo, _proyeccion, out EjePergoframe eje, out float[] pos);
        bool longitudinal = eje == EjePergoframe.Longitudinal;
        List<Vector2> cortes = new List<Vector2>();
        // A single divider without visible bounds turns the whole result nominal, and the cuts
        // fall back to zero-width lines at the nominal positions.
        if (medido && _divisores.Count == pos.Length && pos.Length != 0)
        {
            foreach (DivisorPergoframe d in _divisores)
            {
                float lo = float.MaxValue, hi = float.MinValue;
                foreach (GameObject pieza in d.piezas)
                {
                    if (pieza != null && BoundsLocalDeRoot(pieza, out Vector3 mn, out Vector3 mx, true))
                    {
                        lo = Mathf.Min(lo, longitudinal ? mn.x : mn.z);
                        hi = Mathf.Max(hi, longitudinal ? mx.x : mx.z);
                    }
                }
                // No piece of this divider could be measured.
                if (lo > hi) { medido = false; break; }
                cortes.Add(new Vector2(lo, hi));
            }
        }
        else if (pos.Length != 0) medido = false;
        if (!medido)
        {
            cortes.Clear();
            foreach (float p in pos) cortes.Add(new Vector2(p, p));
        }
        cortes.Sort((a, b) => a.x.CompareTo(b.x));
        List<SeccionHueco> secciones = new List<SeccionHueco>();
        float desde = longitudinal ? hxMin : hzMin;
        float fin = longitudinal ? hxMax : hzMax;
        for (int i = 0; i <= cortes.Count; i++)
        {
            float hasta = i < cortes.Count ? cortes[i].x : fin;
            if (hasta - desde >= 0.01f)
                secciones.Add(longitudinal
                    ? new SeccionHueco { xMin = desde, xMax = hasta, zMin = hzMin, zMax = hzMax }
                    : new SeccionHueco { xMin = hxMin, xMax = hxMax, zMin = desde, zMax = hasta });
            if (i < cortes.Count) desde = cortes[i].y;
        }
        return secciones;
    }

    // Hueco interior entre las caras internas de las cuatro vigas perimetrales
    private bool MedirHuecoMarco(ref float xMin, ref float xMax, ref float zMin, ref float zMax)
    {
        // Inner faces are the left beam's max X, the right beam's min X, the rear beam's min Z and
        // the front beam's max Z. Beam variants scaled to zero are included in these measurements.
        if (_root == null) return false;
        Transform izq = _root.Find("viga_izquierda");
        Transform der = _root.Find("viga_derecha");
        Transform tras = _root.Find("viga_trasera");
        Transform del = _root.Find("viga_delantera");
        if (izq == null || der == null || tras == null || del == null) return false;
        Vector3 mn, mx;
        if (!BoundsLocalDeRoot(izq.gameObject, out mn, out mx)) return false;
        xMin = mx.x;
        if (!BoundsLocalDeRoot(der.gameObject, out mn, out mx)) return false;
        xMax = mn.x;
        if (!BoundsLocalDeRoot(tras.gameObject, out mn, out mx)) return false;
        zMax = mn.z;
        if (!BoundsLocalDeRoot(del.gameObject, out mn, out mx)) return false;
        zMin = mx.z;
        return true;
    }
}
