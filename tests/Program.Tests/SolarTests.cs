/*
 * Tests the solar structure built from the solar panel's fields and buttons, and tap selection of
 * measurement markers. Crear types the height and projection, picks the type and section, and
 * presses CREAR. It then takes capa1's first child as the front post, from which the beam, rear
 * post, tensor and nodes are reached. The projection is read in thousandths, so 2500 puts the rear
 * post 2.5 units behind the front one.
 */
using System;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// La estructura solar y los toques en las medidas, con las órdenes de la puesta en marcha.
public class SolarTests : Prueba
{
    static UserRotateTouch Urt { get { return Obj("Accionador").GetComponent<UserRotateTouch>(); } }

    // Escribe las medidas, elige tipo y grosor y pulsa CREAR; devuelve el poste delantero.
    static Structure Crear(string alto, string proyeccion, string tipo = "completo", string grosor = "127x127")
    {
        // Consola runs each line at once, and one frame passes after CREAR before capa1's first
        // child is read.
        Consola.Ejecutar("type solar_alto " + alto);
        Consola.Ejecutar("type solar_proyeccion " + proyeccion);
        Consola.Ejecutar("click btn_solar_tipo_" + tipo);
        Consola.Ejecutar("click btn_solar_" + grosor);
        Consola.Ejecutar("click btn_solar_crear");
        Frames(1);
        return Obj("capa1").transform.GetChild(0).GetComponent<Structure>();
    }

    [Fact]
    public void CrearLevantaPostesVigaYTensorALaMedida()
    {
        Structure p1 = Crear("3000", "2500"), p2 = p1.poste2;
        Transform capa = p1.transform.parent;
        Cerca(Obj("punto_partida").transform.position, capa.position);
        Assert.Same(capa.gameObject, Urt.modeloObjeto);
        Assert.Equal("capa1", PlayerPrefs.GetString("capa"));
        // A height of 3000 gives the post a y scale of 1.5, and the beam's z scale is its inverse,
        // 1/1.5. The beam's y of 2.5 matches the 2500 projection.
        Cerca(new Vector3(1, 1.5f, 1), p1.transform.localScale);
        Cerca(new Vector3(1, 2.5f, 1 / 1.5f), p1.beam.transform.localScale);
        Cerca(p1.transform.position + new Vector3(0, 0, -2.5f), p2.transform.position);
        // At this projection the single tensor is used; it is built but hidden for the completo
        // type.
        Assert.Equal("tensorsencillo(Clone)", p1.tensor.name);
        Cerca(new Vector3(1, 0.5f, 1 / 1.5f), p1.tensor.transform.localScale);
        Assert.False(p1.tensor.activeSelf);
        Assert.True(p1.x127.activeSelf && p2.isShowingEstructura());
        Assert.True(Obj("panel_estructura").transform.localScale == Vector3.zero);
        // With the rear post present, only its delete button shows.
        Assert.True(Obj("btn_solar_borrar_poste").activeSelf);
        Assert.False(Obj("btn_solar_crear_poste").activeSelf);
    }

    [Fact]
    public void ElGrosorElegidoSeMuestraEnTodasLasPiezas()
    {
        Structure p1 = Crear("2000", "3000", "completo", "150x150");
        foreach (Structure s in new[] { p1, p1.beam, p1.poste2 })
            Assert.True(s.x150.activeSelf && !s.x127.activeSelf && !s.x100.activeSelf, s.name);
    }

    [Fact]
    public void SinCampoNoHayEstructura()
    {
        Consola.Ejecutar("type solar_proyeccion 2500");
        // Without a height the parse fails inside the click handler. The FormatException surfaces
        // wrapped in a TargetInvocationException, and capa1 keeps its single child at unit scale.
        TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => Consola.Ejecutar("click btn_solar_crear"));
        Assert.IsType<FormatException>(e.InnerException);
        Frames(1);
        Transform capa = Obj("capa1").transform;
        Assert.Equal(1, capa.childCount);
        Cerca(Vector3.one, capa.GetChild(0).localScale);
    }

    [Fact]
    public void OtroTipoQuitaElPosteDelanteroYArriostraSoloDetras()
    {
        Structure p1 = Crear("2000", "3000", "k");
        Assert.True(p1.x100 == null && p1.x127 == null && p1.x150 == null);
        Assert.True(p1.poste2.isShowingEstructura());
        Assert.False(p1.tensor.activeSelf);
        // Type k drops the section parts. Bracing then adds the copy and one brace, giving three
        // children, against four for completo (post, copy and two braces).
        Consola.Ejecutar("click btn_solar_arriostrar");
        Assert.Equal(3, p1.transform.parent.childCount);
    }

    [Fact]
    public void ConTensorNoHayPosteTrasero()
    {
        // The tensor type hides the rear post and swaps the buttons, so the rear post can be
        // created again.
        Structure p1 = Crear("2000", "3000", "tensor");
        Assert.True(p1.tensor.activeSelf);
        Assert.False(p1.poste2.isShowingEstructura());
        Assert.False(Obj("btn_solar_borrar_poste").activeSelf);
        Assert.True(Obj("btn_solar_crear_poste").activeSelf);
    }

    [Fact]
    public void PasadosCuatroMetrosElTensorEsDobleYDesdeCincoNoSeAcorta()
    {
        Structure p1 = Crear("2000", "4500");
        Assert.Equal("tensordoble(Clone)", p1.tensor.name);
        Assert.Equal(0.9f, p1.tensor.transform.localScale.y, 4);
        // The second Crear runs in the same scene, and capa1's first child must then carry the
        // 6000 tensor at full length.
        p1 = Crear("2000", "6000");
        Assert.Equal(1f, p1.tensor.transform.localScale.y, 4);
    }

    [Fact]
    public void ElArriostramientoSigueASusNudosHastaDejarMover2D()
    {
        Structure p1 = Crear("3000", "2500");
        Consola.Ejecutar("click btn_solar_arriostrar");
        Transform capa = p1.transform.parent, copia = capa.GetChild(1);
        // Bracing makes a copy one unit to the left and selects it for 2D moving. barraA then runs
        // from p1's rear post n2 to the copy's rear post n4.
        Cerca(p1.transform.position + Vector3.left, copia.position);
        Assert.Same(copia.gameObject, Urt.modeloObjeto);
        Assert.Equal(CONTROLS.MOVER_2D, Urt.controlRotacion);
        Structure barraA = capa.GetChild(2).GetComponent<Structure>(), barraB = capa.GetChild(3).GetComponent<Structure>();
        Assert.Same(p1.poste2.n2, barraA.start);
        Assert.Same(copia.GetComponent<Structure>().poste2.n4, barraA.end);
        Assert.Same(p1.n2, barraB.start);
        Frames(1);
        Cerca(p1.poste2.n2.transform.position, barraA.transform.position);
        // At a 1-unit gap barraA's y scale is 0.9. After the drag widens the gap to 2 it is 1.9,
        // so in these readings it tracks the gap less 0.1.
        Assert.Equal(0.9f, barraA.transform.localScale.y, 4);
        Arrastrar(-200, 0, 10); // la copia se coloca con el puntero: 10 frames de 200 px × 0,0005
        Cerca(p1.transform.position + 2 * Vector3.left, copia.position);
        Assert.Equal(1.9f, barraA.transform.localScale.y, 4);
        // Changing the state to 0 detaches the braces from their nodes and selects the layer
        // again. Moving the copy afterwards therefore no longer stretches barraA.
        Consola.Ejecutar("call Accionador UserRotateTouch.cambiarEstado 0");
        Frames(1);
        Assert.Null(barraA.start);
        Assert.Same(capa.gameObject, Urt.modeloObjeto);
        copia.Translate(Vector3.left);
        Frames(1);
        Assert.Equal(1.9f, barraA.transform.localScale.y, 4);
        Consola.Ejecutar("click btn_solar_borrar_poste");
        Assert.True(copia.GetComponent<Structure>().poste2.isShowingEstructura());
    }

    [Fact]
    public void LaReferenciaVaEntreLosPostesYPasaALaCapaLibre()
    {
        Structure p1 = Crear("2500", "3000");
        Consola.Ejecutar("click btn_solar_duplicar");
        Consola.Ejecutar("call Accionador UserRotateTouch.cambiarEstado 0");
        Frames(1);
        Consola.Ejecutar("click btn_solar_referencia");
        Transform marca = Obj("sistema_referencia").transform;
        // The marker sits 1.5 behind the layer origin, halfway along the 3-unit projection, and is
        // turned 90° about y.
        Cerca(p1.transform.parent.position + new Vector3(0, 0, -1.5f), marca.position);
        Assert.Equal(90f, marca.eulerAngles.y, 3);
        Cerca(new Vector3(100, 100, 100), marca.GetChild(0).localScale);
        Cerca(Vector3.one, marca.GetChild(1).localScale);
        Assert.Equal(2.3f, Urt.overrideHeight, 4);
        // Placing the reference moves the active layer to the free capa2. This is saved in
        // PlayerPrefs, and capa2's button turns red.
        Assert.Equal("capa2", Urt.capaActiva);
        Assert.Equal("capa2", PlayerPrefs.GetString("capa"));
        Assert.Equal(Color.red, Obj("btn_capa2").GetComponent<UnityEngine.UI.Image>().color);
    }

    [Fact]
    public void BorrarYMostrarElPosteTraseroYAlternarElTensor()
    {
        Structure p1 = Crear("2000", "3000");
        Consola.Ejecutar("click btn_solar_borrar_poste");
        Assert.False(p1.poste2.isShowingEstructura());
        Assert.False(Obj("btn_solar_borrar_poste").activeSelf);
        Consola.Ejecutar("click btn_solar_crear_poste");
        Assert.True(p1.poste2.isShowingEstructura());
        Assert.True(Obj("btn_solar_borrar_poste").activeSelf);
        Consola.Ejecutar("click btn_solar_tensor");
        Assert.True(p1.tensor.activeSelf);
        // Sin arriostrar, la copia pasa a ser la seleccionada.
        Consola.Ejecutar("click btn_solar_duplicar");
        Assert.Equal(2, p1.transform.parent.childCount);
        // Delete now acts on the selected copy's rear post and leaves the original's rear post in
        // place.
        Consola.Ejecutar("click btn_solar_borrar_poste");
        Assert.False(p1.transform.parent.GetChild(1).GetComponent<Structure>().poste2.isShowingEstructura());
        Assert.True(p1.poste2.isShowingEstructura());
    }

    [Fact]
    public void TocarUnaMedidaLaSeleccionaYSuEtiquetaYElTextoLlegan()
    {
        Frames(1);
        // Tapping a measurement's touch area selects it, and tapping another one grays the first
        // circle. The label selects its measurement for 2D moving, and a text's tap area selects
        // that text.
        Consola.Ejecutar("tap toque_medida1");
        Assert.Equal(new Color(255, 255, 255), Obj("medida1/circulo").GetComponent<SpriteRenderer>().color);
        Assert.Same(Obj("medida1"), Urt.modeloObjeto);
        Consola.Ejecutar("tap toque_medida2");
        Assert.Equal(Color.gray, Obj("medida1/circulo").GetComponent<SpriteRenderer>().color);
        Consola.Ejecutar("tap etiqueta_medida1");
        Assert.Same(Obj("medida1"), Urt.modeloObjeto);
        Assert.Equal(CONTROLS.MOVER_2D, Urt.controlRotacion);
        Consola.Ejecutar("tap toque_texto1");
        Assert.Same(Obj("texto1"), Urt.modeloObjeto);
    }
}
