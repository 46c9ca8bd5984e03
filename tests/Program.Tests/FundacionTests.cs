/*
 * Drives the scene's start-up behaviour through the shared test base. Each test presses buttons or
 * calls components, lets frames pass with Frames, and then reads label texts, Image and sprite
 * colours, the device camera state and the background transform. The language tests also call
 * LanguageDictionary.SetLanguage directly and read stringList, so those checks depend only on the
 * dictionary and not on the labels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Idioma, colores de botones, cámara del dispositivo y plano de fondo, como los arranca la escena.
public class IdiomaTests : Prueba
{
    /// <summary>
    /// The action handed to the base constructor stores "English" under "lang", and the first test
    /// checks the labels only after one frame has passed.
    /// </summary>
    public IdiomaTests() : base(() => PlayerPrefs.SetString("lang", "English")) { }

    [Fact]
    public void ElIdiomaGuardadoTraduceLasEtiquetas()
    {
        Frames(1);
        Assert.Equal("SAVE", Obj("lbl_guardar").GetComponent<Text>().text);
        Assert.Equal("LOADING...", Obj("lbl_cargando").GetComponent<Text>().text);
    }

    [Fact]
    public void PortuguesLeeSuTablaYFrancesLaDelCodigo()
    {
        // Each SetLanguage call changes what stringList returns for the same key. The French value
        // keeps its leading space, and the assertion pins that space exactly.
        LanguageDictionary.SetLanguage(SystemLanguage.Portuguese);
        Assert.Equal("SALVAR", LanguageDictionary.stringList["GUARDAR"]);
        LanguageDictionary.SetLanguage(SystemLanguage.French);
        Assert.Equal(" SAUVER", LanguageDictionary.stringList["GUARDAR"]);
    }

    [Fact]
    public void FrancesYChinoDanACadaClaveSuPropiaTraduccion()
    {
        // Keys with several words or accents, such as "MUEBLE AMAZONAS BAR" and "BALCÓN", must
        // match exactly, and each expected translation starts with a space.
        LanguageDictionary.SetLanguage(SystemLanguage.French);
        Assert.Equal(" GRAND", LanguageDictionary.stringList["LARGO"]);
        Assert.Equal(" MEUBLES AMAZONAS BAR", LanguageDictionary.stringList["MUEBLE AMAZONAS BAR"]);
        LanguageDictionary.SetLanguage(SystemLanguage.Chinese);
        Assert.Equal(" 亚克力", LanguageDictionary.stringList["ACRILIC"]);
        Assert.Equal(" 阳台", LanguageDictionary.stringList["BALCÓN"]);
        Assert.Equal(" 亚马逊家具吧台", LanguageDictionary.stringList["MUEBLE AMAZONAS BAR"]);
        Assert.Equal(" 罗马方形伞", LanguageDictionary.stringList["SOMBRILLA ROMA CUADRADA"]);
    }
}

public class IdiomaEspanolTests : Prueba
{
    /// <summary>
    /// The Spanish table has no entry for the label's key.
    /// </summary>
    public IdiomaEspanolTests() : base(() => PlayerPrefs.SetString("lang", "Español")) { }

    [Fact]
    public void EnEspanolLaClaveFaltaYLaEtiquetaQuedaComoEstaba()
    {
        Frames(1);
        Assert.Equal("Guardar", Obj("lbl_guardar").GetComponent<Text>().text);
        // The lookup failure does not stop the scene: the label keeps its scene text, and the
        // failure shows up as a KeyNotFoundException line in the captured log.
        Assert.Contains(registro, l => l.StartsWith("Exception: KeyNotFoundException"));
    }
}

public class BotonesTests : Prueba
{
    [Fact]
    public void PulsarUnControlLoPintaDeRojoYLosDemasDeBlanco()
    {
        // Pressing a control turns its Image red and its child sprite white, while another control
        // in the group gets a white Image and a gray sprite.
        Pulsar("btn_rotar");
        Assert.Equal(Color.red, Obj("btn_rotar").GetComponent<Image>().color);
        Assert.Equal(Color.white, Obj("btn_rotar").GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(Color.white, Obj("btn_mover_3d").GetComponent<Image>().color);
        Assert.Equal(Color.gray, Obj("btn_mover_3d").GetComponentInChildren<SpriteRenderer>().color);
        // El primer grupo no distingue mayúsculas; "Controles2" sí.
        Obj("Accionador").GetComponent<ButonColor>().CambiarColor("mover 3d");
        Assert.Equal(Color.red, Obj("btn_mover_3d").GetComponent<Image>().color);
        // Here the lookup misses, so btn_medir keeps a white Image.
        Obj("Accionador").GetComponent<ButonColor>().CambiarColor("medir");
        Assert.Equal(Color.white, Obj("btn_medir").GetComponent<Image>().color);
    }

    [Fact]
    public void ElSubgrupoSaleDelNombreDelBotonPulsado()
    {
        // The subgroup comes from the button name's suffix. Pressing bt_Blanco_G1 clears the other
        // buttons, but pressing bt_Rojo_G2 afterwards leaves the G1 mark red because G2 is a
        // different subgroup.
        Pulsar("bt_Blanco_G1");
        Assert.Equal(Color.red, Obj("bt_Blanco_G1").GetComponent<Image>().color);
        Assert.Equal(Color.white, Obj("bt_Rojo_G1").GetComponent<Image>().color);
        Assert.Equal(Color.white, Obj("bt_Rojo_G2").GetComponent<Image>().color);
        Pulsar("bt_Rojo_G2");
        Assert.Equal(Color.red, Obj("bt_Blanco_G1").GetComponent<Image>().color);
    }

    [Fact]
    public void LaCapaElegidaSeMarcaYLaGrillaQuedaGris()
    {
        // The chosen layer is marked red, and both the other layer's text and the grid text turn
        // gray.
        Pulsar("btn_capa2");
        Assert.Equal(Color.red, Obj("btn_capa2").GetComponent<Image>().color);
        Assert.Equal(Color.gray, Obj("btn_capa1").GetComponentInChildren<Text>().color);
        Assert.Equal(Color.gray, Obj("capaGrilla").GetComponentInChildren<Text>().color);
    }

    [Fact]
    public void RojoYBlancoPorNombreYSeleccion()
    {
        ButonColor bc = Obj("Accionador").GetComponent<ButonColor>();
        bc.ColorBotonROJO("btn_seleccion");
        Assert.Equal(Color.red, Obj("btn_seleccion").GetComponent<Image>().color);
        // ColorBotonBLANCO sets the button text to gray 66/255 per channel, not white.
        // butonselected(true) later makes that text white.
        bc.ColorBotonBLANCO("btn_seleccion");
        Assert.Equal(new Color(66 / 255f, 66 / 255f, 66 / 255f), Obj("btn_seleccion").GetComponentInChildren<Text>().color);
        // An unknown name throws NullReferenceException rather than being ignored.
        Assert.Throws<System.NullReferenceException>(() => bc.ColorBotonROJO("no_existe"));
        Obj("btn_seleccion").GetComponent<ButonSelectionController>().butonselected(true);
        Assert.Equal(Color.white, Obj("btn_seleccion").GetComponentInChildren<Text>().color);
    }
}

public class CamaraYFondoTests : Prueba
{
    [Fact]
    public void LaCamaraSeAlternaSobreElFondo()
    {
        Frames(1);
        CameraController cc = Obj("CamaraDispositivo").GetComponent<CameraController>();
        // The same button starts and stops the camera. While it plays, the background material's
        // main texture is the camera texture object itself, as Assert.Same checks.
        Obj("btn_camara").GetComponent<Button>().onClick.Invoke();
        Assert.True(cc.mCamera.isPlaying);
        Assert.Same(cc.mCamera, Obj("Fondo").GetComponent<Renderer>().material.mainTexture);
        Obj("btn_camara").GetComponent<Button>().onClick.Invoke();
        Assert.False(cc.mCamera.isPlaying);
    }

    [Fact]
    public void ElFondoLlenaLaCamaraEnPerspectivaYOrtografica()
    {
        Frames(1);
        Transform fondo = Obj("Fondo").transform;
        Camera cam = Camera.main;
        // The background sits on the camera's forward axis, 75.01 beyond the near clip plane. Its
        // up axis is parallel to that axis, so the plane faces the camera.
        Cerca(cam.transform.position + cam.transform.forward * (cam.nearClipPlane + 75.01f), fondo.position);
        Assert.Equal(1f, Mathf.Abs(Vector3.Dot(fondo.up, cam.transform.forward)), 3);
        // The expected height is 2·tan(30°)·75.31/10, about 8.696, which uses 75.31 rather than
        // the position's 75.01. Width is that height times the aspect ratio times 0.8.
        float alto = Mathf.Tan(30f * Mathf.Deg2Rad) * 75.31f * 2f / 10f;
        Assert.Equal(alto * cam.aspect * 0.8f, fondo.localScale.x, 3);
        // After switching to orthographic and one frame, the scale becomes (10·aspect/10, 1, 1);
        // for example, an aspect of 1.5 gives an x scale of 1.5.
        cam.orthographic = true;
        Frames(1);
        Cerca(new Vector3(10f * cam.aspect / 10f, 1f, 1f), fondo.localScale);
    }
}
