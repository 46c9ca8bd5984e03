/*
 * Checks roof choices on the hybrid pergola from startup. Buttons and controller calls pick a
 * roof, then the tests inspect the root's children named cubierta_escena_, the placement of each
 * scene's band against the frame, which panels are shown by scale, and the log. Cargar is the
 * shared step: it runs a choice, requires the model list to close and reopen, and returns the
 * scenes found two frames later. Banda, BajoViga and Huella turn a scene into root-space numbers
 * for the footprint and height checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Las cubiertas de la pérgola híbrida desde la puesta en marcha, contra el sustituto del servidor y sus escenas de relleno.
public class CubiertasTests : PruebaHibrida
{
    public override void Dispose()
    {
        // modoPorDefecto is static, so it outlives each test instance. It is put back to Lateral
        // so one test's setting cannot reach the next.
        SyvitroGalaxyApertura.modoPorDefecto = SyvitroGalaxyApertura.ModoApertura.Lateral;
        base.Dispose();
    }

    /// <summary>
    /// Only direct children of B.Root are iterated, so scenes nested deeper are not counted.
    /// </summary>
    static List<Transform> Cubiertas() { return B.Root.Cast<Transform>().Where(t => t.name.StartsWith("cubierta_escena_")).ToList(); }

    // Una escena de cubierta cierra la lista al empezar y la vuelve a abrir cuando la última sección queda anidada.
    static List<Transform> Cargar(Action eleccion, int escenas = 1)
    {
        eleccion();
        // The list must already be closed right after the choice. Once it reopens and two frames
        // pass, exactly escenas scenes must hang from the root, and the active layer must still be
        // capa1.
        Assert.Equal(Vector3.zero, Escala("pnl_cubierta_modelos"));
        Esperar(() => Escala("pnl_cubierta_modelos") == Vector3.one);
        Frames(2);
        Assert.Equal(escenas, Cubiertas().Count);
        Assert.Equal("capa1", Urt.capaActiva);
        return Cubiertas();
    }

    // La banda de aluminio de la escena en el espacio del marco.
    static Bounds Banda(Transform cubierta)
    {
        // Takes the first descendant named fijo and builds a Bounds from its root-space min and
        // max. For example, x from −1.955 to 1.955 gives center 0 and size 3.91.
        Transform fijo = cubierta.GetComponentsInChildren<Transform>().First(t => t.name == "fijo");
        Assert.True(B.BoundsLocalDeRoot(fijo.gameObject, out Vector3 min, out Vector3 max, true));
        return new Bounds((min + max) / 2f, max - min);
    }

    static float BajoViga()
    {
        Assert.True(B.BoundsLocalDeRoot(B.Root.Find("viga_trasera").gameObject, out Vector3 min, out _, true));
        return min.y;
    }

    static void Huella(Bounds banda, float xMin, float xMax, float zMin, float zMax)
    {
        // Only the x and z extents are compared, each rounded to 3 decimals; height is checked
        // separately against BajoViga.
        Assert.Equal(new[] { xMin, xMax, zMin, zMax }, new[] { banda.min.x, banda.max.x, banda.min.z, banda.max.z }.Select(v => (float)Math.Round(v, 3)));
    }

    /// <summary>
    /// btn_cubierta swaps the list with hibrida_multiopcion and sets hibridaPanelAbierto to 0.
    /// Closing sets it back to 1. Two presses in a row leave the list closed.
    /// </summary>
    [Fact]
    public void LaListaDeCubiertasSeAbreYCierraYSinMarcoElegirSoloAvisa()
    {
        Assert.DoesNotContain(registro, l => l.Contains("botón no encontrado") || l.Contains("sin modelo"));
        Assert.Equal("btn_cubierta_sin", Obj("pnl_cubierta_modelos").transform.GetChild(0).name);
        Assert.Equal("SIN CUBIERTA", Texto("btn_cubierta_sin"));
        Pulsar("btn_cubierta_galaxy");
        Assert.True(Avisa("no hay marco construido para colocar la cubierta"));
        Assert.Equal("capa1", Urt.capaActiva);

        Pulsar("btn_cubierta");
        Assert.Equal(new[] { Vector3.one, Vector3.zero }, new[] { Escala("pnl_cubierta_modelos"), Escala("hibrida_multiopcion") });
        Assert.Equal(0, Urt.hibridaPanelAbierto);
        Pulsar("btn_cubierta_cerrar");
        Assert.Equal(new[] { Vector3.zero, Vector3.one }, new[] { Escala("pnl_cubierta_modelos"), Escala("hibrida_multiopcion") });
        Assert.Equal(1, Urt.hibridaPanelAbierto);
        Pulsar("btn_cubierta");
        Pulsar("btn_cubierta");
        Assert.Equal(Vector3.zero, Escala("pnl_cubierta_modelos"));
    }

    [Fact]
    public void CadaCubiertaSeAnidaEnElMarcoAjustadaYQuitaLaAnterior()
    {
        Construir();
        // Each Cargar requires exactly one scene, so pergostar replacing syvitro is checked there.
        // The flat design's band sits 0.013 above the underside of viga_trasera.
        Assert.Equal("syvitroIASO", Cargar(() => Pulsar("btn_cubierta_syvitro"))[0].GetChild(0).name);
        Transform design = Cargar(() => Pulsar("btn_cubierta_pergostar"))[0];
        Assert.Equal("pergostar design", design.GetChild(0).name);
        Assert.Equal(BajoViga() + 0.013f, Banda(design).min.y, 3); // la banda apoya en la viga con su margen
        Assert.Equal(Vector3.one, Escala("1aguas_btn_hib"));
        Pulsar("2aguas_btn_hib"); // se ve el paño de esa variante y no los demás
        Transform[] panos = design.GetComponentsInChildren<Transform>(true).Where(t => t.name.StartsWith("lona_")).ToArray();
        Assert.Equal(new[] { "lona_2aguas (lona_agua_2)" }, panos.Where(t => t.localScale == Vector3.one).Select(t => t.name));
        Assert.Equal(Vector3.zero, Escala("btnAbre")); // abrir y cerrar solo con Galaxy o panel animado

        Pulsar("btn_cubierta_vidrio");
        Esperar(() => B.VidrioActivo);
        Assert.Same(design, Cubiertas().Single()); // el vidrio convive con el design
        // The arched design rests on the beam with no margin and the glass survives the switch;
        // switching back returns the flat design.
        Transform arco = Cargar(() => Ctrl.CambiarArqueadoCubierta(true))[0];
        Assert.Equal("pergostar design arqueado", arco.GetChild(0).name);
        Assert.Equal(BajoViga(), Banda(arco).min.y, 3);
        Assert.True(B.VidrioActivo);
        Assert.Equal(Vector3.zero, Escala("modo_cubierta_hib"));
        Assert.Equal("pergostar design", Cargar(() => Ctrl.CambiarArqueadoCubierta(false))[0].GetChild(0).name);

        Pulsar("btn_cubierta_panel_4");
        Esperar(() => B.PanelFijoActivo);
        Frames(1);
        Assert.Empty(Cubiertas());
        Assert.False(B.VidrioActivo);
        Assert.NotNull(B.Root.Find("cubierta_panel_fijo"));

        // With beam S set, choosing the animated lateral roof turns the beam button to D+D, shows
        // btnAbre and lets it play Principal. SIN CUBIERTA removes the roof and hides btnAbre
        // again.
        B.SetVigaPorNombre("S");
        Pulsar("btn_cubierta_animada_lateral");
        Assert.Equal("D+D", Texto("btn_switch_viga"));
        Esperar(() => B.CubiertaAnimadaActiva);
        Assert.False(B.PanelFijoActivo);
        Animation panel = B.Root.Find("cubierta_animada").GetComponentInChildren<Animation>();
        Assert.Equal(Vector3.one, Escala("btnAbre"));
        Pulsar("btnAbre");
        Assert.True(panel.IsPlaying("Principal"));

        Pulsar("btn_cubierta_sin");
        Frames(2);
        Assert.Null(B.Root.Find("cubierta_animada"));
        Assert.Equal(Vector3.zero, Escala("btnAbre"));
    }

    /// <summary>
    /// A roof replaced before its scene arrives must not have that scene nested or get a new layer
    /// such as capa2 or capa3. A design still lands when glass is added during its download.
    /// </summary>
    [Fact]
    public void UnaEscenaQueLlegaTrasCambiarLaCubiertaNoSeAnidaSalvoUnDesignConElVidrio()
    {
        Construir();
        Pulsar("btn_cubierta_syvitro");
        Pulsar("btn_cubierta_galaxy"); // antes de que llegue la escena de la primera
        Esperar(() => Escala("pnl_cubierta_modelos") == Vector3.one);
        Frames(3);
        Assert.Equal("syvitrogalaxy", Cubiertas()[0].GetChild(0).name);
        Assert.Equal("capa1", Urt.capaActiva);
        Assert.False(Hay("capa2") || Hay("capa3"));
        Pulsar("btn_cubierta_syvitro");
        Pulsar("btn_cubierta_sin");
        Esperar(() => Escala("cargando_pnl") == Vector3.zero);
        Frames(3);
        Assert.Empty(Cubiertas());
        Assert.False(Hay("capa2"));
        Assert.Equal("capa1", Urt.capaActiva);
        Pulsar("btn_cubierta_pergostar");
        Pulsar("btn_cubierta_vidrio"); // el vidrio convive con el design aunque aún se descargue
        Esperar(() => Cubiertas().Count == 1 && B.VidrioActivo);
    }

    /// <summary>
    /// SENCILLA INV gives one scene turned 90° covering x −1.955..1.955. DOBLE gives two unturned
    /// scenes split at x = 0, each stopping 0.03 short of it. DOBLE TRANSV falls back to one whole
    /// scene, because each section would be 0.76 m, under the 1.00 m minimum.
    /// </summary>
    [Fact]
    public void ConElPergoframeDivididoVaUnaEscenaPorSeccionGiradaSiEsTransversalYEnteraSiUnaEsEstrecha()
    {
        Construir("gazebo", "4", "2");
        Cargar(() => Pulsar("btn_cubierta_syvitro"));
        Transform girada = Cargar(() => Pulsar("btn_pergoframe_sig"))[0]; // SENCILLA INV: siempre por secciones, transversal
        Assert.Equal(90f, girada.localEulerAngles.y, 3);
        Huella(Banda(girada), -1.955f, 1.955f, -1.955f, -0.045f);

        List<Transform> dos = Cargar(() => Pulsar("btn_pergoframe_sig"), 2); // DOBLE
        Assert.Equal(0f, dos[0].localEulerAngles.y, 3);
        Huella(Banda(dos[0]), -1.955f, -0.03f, -1.955f, -0.045f);
        Huella(Banda(dos[1]), 0.03f, 1.955f, -1.955f, -0.045f);

        Assert.Equal(0f, Cargar(() => Pulsar("btn_pergoframe_sig"))[0].localEulerAngles.y, 3); // DOBLE TRANSV de 2 m: secciones < 1 m
        Assert.Contains(registro, l => l.Contains("MONOLÍTICA (sección de 0.76 m en el eje dividido < mínimo 1.00"));
    }

    /// <summary>
    /// A length of 9.76 m is outside the catalog, so the 9.00 m scene is requested. Its band then
    /// spans z −9.955..−0.045, which is 9.91 m.
    /// </summary>
    [Fact]
    public void LaEscenaGalaxySePideComoMuchoDe9MYSeEstiraALaSeccion()
    {
        Construir("gazebo", "4", "10");
        B.SetPergoframeModo(PergolaHibridaBuilder.PergoframeModo.SencillaInvertida);
        Transform galaxy = Cargar(Ctrl.SeleccionarCubiertaGalaxy)[0];
        Assert.Contains(registro, l => l.Contains("largo 9.76 m fuera del catálogo") && l.Contains("se pide la escena a 9.00 m"));
        Huella(Banda(galaxy), -1.955f, 1.955f, -9.955f, -0.045f);
    }

    /// <summary>
    /// Closures are refused until a compatible roof exists. With 2 VIGAS, the bars must sit at the
    /// band center ± size/6; a 3 m band puts them at ±0.5. Two more presses return the label to 1
    /// VIGA with a single bar.
    /// </summary>
    [Fact]
    public void LasVigasIntermediasDelDesignYLosCerramientosDeLaCubierta()
    {
        Construir();
        Ctrl.AbrirCerramientosCubierta();
        Assert.True(Avisa("no hay cubierta compatible con cerramientos"));
        Assert.Equal(Vector3.zero, Escala("cerramiento_dynamic"));

        Transform fijo = Cargar(() => Pulsar("btn_cubierta_pergostar"))[0].GetComponentsInChildren<Transform>().First(t => t.name == "fijo");
        Assert.Equal("1 VIGA", Texto("btn_vigas_cubierta"));
        Pulsar("btn_vigas_cubierta");
        Assert.Equal("2 VIGAS", Texto("btn_vigas_cubierta"));
        Bounds banda = Banda(fijo.parent.parent);
        float[] xs = fijo.Cast<Transform>().Where(t => t.name.StartsWith("Aluminio_")).Select(t => B.Root.InverseTransformPoint(t.position).x).OrderBy(x => x).ToArray();
        Assert.Equal(new[] { -1f, 1f }, xs.Select(x => (float)Math.Round((x - banda.center.x) / (banda.size.x / 6f), 3))); // en tercios de la banda
        Pulsar("btn_vigas_cubierta");
        Pulsar("btn_vigas_cubierta");
        Frames(1);
        Assert.Equal("1 VIGA", Texto("btn_vigas_cubierta"));
        Assert.Single(fijo.Cast<Transform>(), t => t.name.StartsWith("Aluminio_"));

        Assert.Equal(Vector3.one, Escala("btn_cerramientos"));
        Pulsar("btn_cerramientos");
        Assert.Equal("pergostar design", Urt.productoCerramiento);
        Transform opciones = Obj("cerramiento_dynamic").transform;
        Assert.Equal(Vector3.one, opciones.localScale);
        Assert.Equal(new[] { "design" }, opciones.Cast<Transform>().Where(t => t.localScale == Vector3.one).Select(t => t.name));
        Assert.Equal(Vector3.zero, Escala("hibrida_multiopcion"));
    }

    /// <summary>
    /// Posiciones compares each of the seven lamas of lamas_1 with PosicionX at the current
    /// progress, so the clip and the component must agree. Thirty frames of opening leave progreso
    /// equal to the clip's normalizedTime, between 0.2 and 0.3. btnCierra runs the clip backwards,
    /// so progress drops from near 1 down to 0.
    /// </summary>
    [Fact]
    public void LaAperturaGalaxySigueAlClipYSuDesplegableCambiaEntreLateralYCentral()
    {
        Construir();
        Transform escena = Cargar(() => Pulsar("btn_cubierta_galaxy"))[0].GetChild(0);
        SyvitroGalaxyApertura ap = escena.GetComponent<SyvitroGalaxyApertura>();
        Assert.Equal(2, ap.NumBancos);
        Assert.Contains("capa1", Urt.capasGalaxy);
        Assert.Equal(Vector3.one, Escala("apertura_multiopcion_hib"));
        Assert.Equal("APERTURA", Obj("apertura_txt_hib").GetComponent<Text>().text);
        Dropdown dd = Obj("tipo_apertura_hib").GetComponent<Dropdown>();
        Assert.Equal(new[] { "LATERAL", "CENTRAL" }, dd.options.Select(o => o.text));

        Animation anim = escena.GetComponent<Animation>();
        Transform[] lamas = escena.Find("lamas_1").Cast<Transform>().ToArray();
        void Posiciones(SyvitroGalaxyApertura.ModoApertura m)
        {
            for (int i = 0; i < 7; i++) Assert.Equal(ap.PosicionX(i, 7, ap.progreso, m), lamas[i].localPosition.x, 4);
        }
        Pulsar("btnAbre");
        Frames(30);
        Assert.Equal(anim["Principal 2"].normalizedTime, ap.progreso, 4);
        Assert.InRange(ap.progreso, 0.2f, 0.3f);
        Posiciones(SyvitroGalaxyApertura.ModoApertura.Lateral); // el clip las mueve como lo calcula el componente

        dd.value = 1;
        Assert.Equal(SyvitroGalaxyApertura.ModoApertura.Central, ap.modo);
        Frames(1);
        Posiciones(SyvitroGalaxyApertura.ModoApertura.Central);
        Esperar(() => !anim.isPlaying);
        Frames(1);
        Assert.Equal(1f, ap.progreso);
        Posiciones(SyvitroGalaxyApertura.ModoApertura.Central);
        Assert.Equal(1, SyvitroGalaxyApertura.FijarModo(Obj("capa1"), SyvitroGalaxyApertura.ModoApertura.Lateral));
        Frames(1);
        Posiciones(SyvitroGalaxyApertura.ModoApertura.Lateral);
        Pulsar("btnCierra"); // el clip hacia atrás vuelve a desplegarlas
        Frames(2);
        Assert.InRange(ap.progreso, 0.9f, 0.99f);
        Esperar(() => !anim.isPlaying);
        Frames(1);
        Assert.Equal(0f, ap.progreso);
        Posiciones(SyvitroGalaxyApertura.ModoApertura.Lateral);

        // SIN CUBIERTA empties capasGalaxy and hides the opening panel; after that, btnAbre only
        // warns.
        Pulsar("btn_cubierta_sin");
        Frames(2);
        Assert.Empty(Urt.capasGalaxy);
        Assert.Equal(Vector3.zero, Escala("apertura_multiopcion_hib"));
        Pulsar("btnAbre");
        Assert.True(Avisa("no tiene techo que abrir o cerrar"));
    }

    [Fact]
    public void LasLamasSeApilanHaciaLama0OHaciaLosDosExtremosYUnBancoConHuecosSeIgnora()
    {
        // lamas_1 lacks lama_2, so its indices are not contiguous. Adding the component already
        // logs the warning and keeps only lamas_2.
        GameObject g = new GameObject("galaxy");
        foreach (var (banco, indices) in new[] { ("lamas_1", new[] { 0, 1, 3 }), ("lamas_2", new[] { 0, 1, 2, 3, 4, 5, 6 }) })
        {
            Transform b = new GameObject(banco).transform;
            b.SetParent(g.transform, false);
            foreach (int i in indices) new GameObject("lama_" + i).transform.SetParent(b, false);
        }
        SyvitroGalaxyApertura ap = g.AddComponent<SyvitroGalaxyApertura>();
        Assert.True(Avisa("lamas_1: índices de lama no contiguos, banco ignorado."));
        Assert.Equal(1, ap.NumBancos);

        // Desplegadas cada 0.2464; apiladas cada 0.0464 rematando 0.1376 más allá de su extremo.
        float[] X(float p, SyvitroGalaxyApertura.ModoApertura m) { return Enumerable.Range(0, 7).Select(i => (float)Math.Round(ap.PosicionX(i, 7, p, m), 4)).ToArray(); }
        // At p = 0, lama i sits at −0.2464·i. At p = 1, Lateral stacks all seven from 0.1376 in
        // steps of −0.0464, so lama 6 sits at 0.1376 − 6·0.0464 = −0.1408. Central stacks lamas
        // 0–3 the same way and lamas 4–6 toward the far end, ending at −1.4784 − 0.1376 = −1.616.
        Assert.Equal(new[] { 0f, -0.2464f, -0.4928f, -0.7392f, -0.9856f, -1.232f, -1.4784f }, X(0f, SyvitroGalaxyApertura.ModoApertura.Central));
        Assert.Equal(new[] { 0.1376f, 0.0912f, 0.0448f, -0.0016f, -0.048f, -0.0944f, -0.1408f }, X(1f, SyvitroGalaxyApertura.ModoApertura.Lateral));
        Assert.Equal(new[] { 0.1376f, 0.0912f, 0.0448f, -0.0016f, -1.5232f, -1.5696f, -1.616f }, X(1f, SyvitroGalaxyApertura.ModoApertura.Central));
        // A mitad: cada lama sale cuando la que tiene delante le deja su paso apilado.
        Assert.Equal(new[] { 0f, -0.2464f, -0.324f, -0.3704f, -1.2544f, -1.3008f, -1.4784f }, X(0.5f, SyvitroGalaxyApertura.ModoApertura.Central));
        // Aplicar moves only the kept bank: lamas_2/lama_6 reaches −1.616, while the ignored
        // lamas_1/lama_3 stays at 0.
        ap.Aplicar(1f, SyvitroGalaxyApertura.ModoApertura.Central);
        Assert.Equal(-1.616f, g.transform.Find("lamas_2/lama_6").localPosition.x, 4);
        Assert.Equal(0f, g.transform.Find("lamas_1/lama_3").localPosition.x);
    }
}
