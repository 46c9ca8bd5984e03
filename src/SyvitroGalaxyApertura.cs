using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mueve de forma procedural las lamas de una Syvitro Galaxy entre desplegadas y apiladas,
/// siguiendo el clip de repliegue del FBX ("Principal 2" / "Principal 3") o un progreso
/// fijado a mano.
/// </summary>
public class SyvitroGalaxyApertura : MonoBehaviour
{
    public enum ModoApertura
    {
        Lateral,
        Central
    }

    [Tooltip("Lateral = manda el clip del FBX (comportamiento de siempre). " +
             "Central = las lamas se apilan en los dos extremos.")]
    public ModoApertura modo;

    [Tooltip("Toma el progreso del clip de repliegue que esté sonando " +
             "(Principal 2 / Principal 3). Desactívalo para conducir 'progreso' a mano desde el Inspector.")]
    public bool seguirAnimacion = true;

    [Tooltip("0 = cubierta cerrada (lamas desplegadas), 1 = abierta (lamas apiladas). " +
             "Con seguirAnimacion activo lo escribe el propio componente cada frame.")]
    [Range(0f, 1f)]
    public float progreso;

    [Tooltip("Remapea el progreso del clip. Los clips del FBX no avanzan del todo lineales " +
             "(a mitad de tiempo van ~2.6% por detrás); esto permite igualar ese tacto sin código.")]
    public AnimationCurve easing = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    [Header("Geometría (medida en los 10 modelos del catálogo)")]
    public float pasoDesplegado = 0.2464f;
    public float pasoApilado = 0.0464f;
    [Tooltip("Lo que la pila remata más allá de la posición desplegada de lama_0.")]
    public float sobrePila = 0.1376f;

    /// <summary>
    /// Each entry is one bank's slats ordered by index, so array position i equals the N in
    /// "lama_N".
    /// </summary>
    private readonly List<Transform[]> _bancos = new List<Transform[]>();
    private Animation _anim;
    private bool _sonabaRepliegue;
    private float _ultimaVelocidad = 1f;

    // Frame del último intento de Descubrir mientras no hay bancos.
    private int _frameIntento = -1000;
    private const int FRAMES_REINTENTO = 120;

    private static readonly string[] CLIPS_REPLIEGUE = new string[] { "Principal 2", "Principal 3" };

    /// <summary>Modo que recibe una syvitro recién instalada. Lo actualiza FijarModo.</summary>
    public static ModoApertura modoPorDefecto = ModoApertura.Lateral;

    /// <summary>Delta de apilado: paso desplegado menos paso apilado.</summary>
    public float Delta
    {
        get { return pasoDesplegado - pasoApilado; }
    }

    /// <summary>Cuántos bancos de lamas se han encontrado bajo este GameObject.</summary>
    public int NumBancos
    {
        get { return _bancos.Count; }
    }

    void Awake()
    {
        Descubrir();
    }

    /// <summary>
    /// Añade el componente (con modoPorDefecto) a cada Animation bajo raiz que tenga el clip
    /// de repliegue y un banco de lamas, y vuelve a descubrir sus bancos. Devuelve cuántos
    /// se han cubierto.
    /// </summary>
    public static int Instalar(GameObject raiz)
    {
        if (null == raiz) return 0;

        int n = 0;
        Animation[] anims = raiz.GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < anims.Length; i++)
        {
            Animation a = anims[i];
            // Only "Principal 2" is checked when installing; "Principal 3" is looked for only at
            // playback.
            if (null == a.GetClip(CLIPS_REPLIEGUE[0])) continue;
            if (!TieneBancoDeLamas(a.transform)) continue;

            SyvitroGalaxyApertura ap = a.GetComponent<SyvitroGalaxyApertura>();
            if (null == ap)
            {
                ap = a.gameObject.AddComponent<SyvitroGalaxyApertura>();
                ap.modo = modoPorDefecto;
            }
            ap.Descubrir();
            n++;
        }
        return n;
    }

    /// <summary>
    /// Fija el modo por defecto y lo aplica a todos los componentes bajo raiz.
    /// Devuelve cuántos se han cambiado.
    /// </summary>
    public static int FijarModo(GameObject raiz, ModoApertura m)
    {
        modoPorDefecto = m;
        if (null == raiz) return 0;
        int n = 0;
        SyvitroGalaxyApertura[] aps = raiz.GetComponentsInChildren<SyvitroGalaxyApertura>(true);
        for (int i = 0; i < aps.Length; i++)
        {
            aps[i].modo = m;
            n++;
        }
        return n;
    }

    static bool TieneBancoDeLamas(Transform raiz)
    {
        Transform[] ts = raiz.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ts.Length; i++)
        {
            if (!ts[i].name.StartsWith("lamas_")) continue;
            foreach (Transform h in ts[i])
            {
                if (IndiceLama(h.name) >= 0) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Vuelve a buscar los bancos y el Animation. Se llama en Awake y, mientras no haya
    /// bancos, desde LateUpdate.
    /// </summary>
    public void Descubrir()
    {
        _bancos.Clear();

        _anim = GetComponent<Animation>();
        if (null == _anim) _anim = GetComponentInChildren<Animation>();

        Transform[] todos = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < todos.Length; i++)
        {
            Transform banco = todos[i];
            if (!banco.name.StartsWith("lamas_")) continue;

            SortedDictionary<int, Transform> porIndice = new SortedDictionary<int, Transform>();
            foreach (Transform h in banco)
            {
                int idx = IndiceLama(h.name);
                // A repeated index keeps the last child found with it, so the bank is not rejected
                // as non-contiguous.
                if (idx >= 0) porIndice[idx] = h;
            }
            if (0 == porIndice.Count) continue;

            // Los índices tienen que ser contiguos desde 0; si falta alguno el banco se ignora.
            Transform[] lamas = new Transform[porIndice.Count];
            int k = 0;
            foreach (KeyValuePair<int, Transform> par in porIndice) lamas[k++] = par.Value;

            int esperado = 0;
            bool contiguo = true;
            foreach (KeyValuePair<int, Transform> par in porIndice)
            {
                // SortedDictionary yields keys in ascending order; for example 0,1,3 fails at 3
                // and the whole bank is skipped.
                if (par.Key != esperado++) { contiguo = false; break; }
            }
            if (!contiguo)
            {
                Debug.LogWarning("[GalaxyApertura] " + banco.name +
                                 ": índices de lama no contiguos, banco ignorado.");
                continue;
            }

            _bancos.Add(lamas);
        }

        if (0 == _bancos.Count)
            Debug.LogWarning("[GalaxyApertura] no se encontró ningún banco 'lamas_*' bajo " + name);
    }

    /// <summary>"lama_0" → 0; "lama_7" → 7; otra cosa → -1.</summary>
    static int IndiceLama(string nombre)
    {
        if (!nombre.StartsWith("lama_")) return -1;
        int i = 5, v = 0, n = 0;
        // Only leading digits count, so "lama_12b" gives 12 while "lama_" and "lama_x" give -1.
        while (i < nombre.Length && nombre[i] >= '0' && nombre[i] <= '9')
        {
            v = v * 10 + (nombre[i] - '0');
            i++; n++;
        }
        return n > 0 ? v : -1;
    }

    void LateUpdate()
    {
        if (0 == _bancos.Count)
        {
            // Sin bancos todavía: se reintenta Descubrir cada FRAMES_REINTENTO frames.
            int pasados = Time.frameCount - _frameIntento;
            // Retries once every 120 frames. The pasados >= 0 test also lets a retry through if
            // frameCount is ever below the stored frame.
            if (pasados >= 0 && pasados < FRAMES_REINTENTO) return;
            _frameIntento = Time.frameCount;

            Descubrir();
            if (0 == _bancos.Count) return;
        }

        if (seguirAnimacion)
            progreso = LeerProgresoDelClip(progreso);

        float p = ProgresoEfectivo(progreso);

        // Central se aplica siempre; Lateral solo mientras no suena el clip de repliegue.
        if (modo == ModoApertura.Central)
        {
            Aplicar(p, ModoApertura.Central);
            return;
        }

        // In Lateral the clip itself moves the slats while it plays; writing positions here would
        // fight it. Central overrides the clip every frame.
        if (RepliegueSonando()) return;

        Aplicar(p, ModoApertura.Lateral);
    }

    /// <summary>Progreso tras aplicar el easing.</summary>
    public float ProgresoEfectivo(float p)
    {
        // An empty curve would evaluate to 0, so without keys the progress is only clamped.
        if (null == easing || 0 == easing.length)
            return Mathf.Clamp01(p);
        return Mathf.Clamp01(easing.Evaluate(Mathf.Clamp01(p)));
    }

    /// <summary>
    /// ¿Está reproduciéndose algún clip de repliegue?
    /// </summary>
    public bool RepliegueSonando()
    {
        if (null == _anim) return false;
        for (int c = 0; c < CLIPS_REPLIEGUE.Length; c++)
        {
            string nombre = CLIPS_REPLIEGUE[c];
            if (null != _anim.GetClip(nombre) && _anim.IsPlaying(nombre))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Lee el progreso del clip de repliegue que suena. Al terminar devuelve 1 o 0 según el
    /// sentido de la última velocidad; si no sonaba ninguno, conserva el actual.
    /// </summary>
    float LeerProgresoDelClip(float actual)
    {
        if (null == _anim) return actual;
        for (int i = 0; i < CLIPS_REPLIEGUE.Length; i++)
        {
            string nombre = CLIPS_REPLIEGUE[i];
            if (null == _anim.GetClip(nombre) || !_anim.IsPlaying(nombre)) continue;
            AnimationState st = _anim[nombre];
            if (null == st) continue;
            _sonabaRepliegue = true;
            // A zero speed is ignored, so a paused clip still remembers which way it was going
            // when it ends.
            if (st.speed != 0f) _ultimaVelocidad = st.speed;
            return Mathf.Clamp01(st.normalizedTime);
        }
        if (_sonabaRepliegue)
        {
            _sonabaRepliegue = false;
            // When the clip stops, the progress snaps to the end it was heading for: 1 if the last
            // speed was forward, 0 if reversed.
            return _ultimaVelocidad >= 0f ? 1f : 0f;
        }
        return actual;
    }

    public void Aplicar(float p)
    {
        Aplicar(p, modo);
    }

    public void Aplicar(float p, ModoApertura m)
    {
        for (int b = 0; b < _bancos.Count; b++)
        {
            Transform[] lamas = _bancos[b];
            for (int i = 0; i < lamas.Length; i++)
            {
                Vector3 lp = lamas[i].localPosition;
                lp.x = PosicionX(i, lamas.Length, p, m);
                lamas[i].localPosition = lp;
            }
        }
    }

    /// <summary>
    /// Lamas que se apilan hacia lama_0: todas en Lateral; en Central, la primera mitad
    /// (redondeando hacia arriba).
    /// </summary>
    public static int LamasCerca(int n, ModoApertura m)
    {
        if (m != ModoApertura.Central) return n;
        // With 7 slats in Central, 4 stack toward lama_0 and 3 toward the far end.
        return (n + 1) / 2;
    }

    /// <summary>
    /// X local de la lama i de n con progreso p: las cercanas se desplazan hacia lama_0 y
    /// el resto hacia el extremo opuesto.
    /// </summary>
    public float PosicionX(int i, int n, float p, ModoApertura m)
    {
        float delta = Delta;
        // Deployed slats sit at -i*pasoDesplegado; with the defaults lama_3 sits at -0.7392.
        float desplegada = -i * pasoDesplegado;

        int cerca = LamasCerca(n, m);
        if (i < cerca)
        {
            int j = (cerca - 1) - i;
            // The slat nearest the stack travels furthest. With 4 near slats and delta 0.2 the
            // maximum is 3*0.2+0.1376=0.7376.
            float dMax = (cerca - 1) * delta + sobrePila;
            return desplegada + Recorrido(p, dMax, j, delta);
        }
        else
        {
            int j = i - cerca;
            float dMax = (n - 1 - cerca) * delta + sobrePila;
            return desplegada - Recorrido(p, dMax, j, delta);
        }
    }

    /// <summary>
    /// Recorrido de una lama en la pila. j = cuántas quedan delante, cada una a `delta`;
    /// el resultado queda entre 0 y lo que le queda libre.
    /// </summary>
    static float Recorrido(float p, float dMax, int j, float delta)
    {
        // The slat closest to its stack moves first. Each one further back starts moving later and
        // stops delta short of the one ahead, so the slats never overlap when they reach the
        // stack.
        if (dMax <= 0f) return 0f;
        float libre = dMax - j * delta;
        if (libre <= 0f) return 0f;
        return Mathf.Clamp(p * dMax - j * delta, 0f, libre);
    }
}
