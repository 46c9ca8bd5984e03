/*
 * Exercises loader3DLive against a local server that serves files the constructor writes into a
 * web folder under datos: a catalog JSON, a hand-built GLB box and 2×2 PNG images. Each test
 * drives the loader through testLoad, accionMenuDinamico or button presses, then checks the
 * objects it creates, the files it saves in datos, the PlayerPrefs cache and the log lines in
 * registro. CargarModelo builds on AbrirCategoria by pressing item 71. Many tests then delete a
 * served file or close the server, so that a second result can only come from what the first run
 * saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// El catálogo 3D en línea (loader3DLive) contra el sustituto del servidor, con un catálogo y un modelo de la prueba.
public class CatalogoTests : Prueba
{
    /// <summary>
    /// Single quotes are turned into double ones before writing, so no value may contain an
    /// apostrophe. Entry 2 is the category whose ref2 7 the tests open. Entry 3 is a menu_sub that
    /// must not be drawn. Item 71 has three materials, tagged madera, madera_clara and metal.
    /// </summary>
    const string CATALOGO = @"{'navegacion': [
        {'id': 1, 'id_padre': 0, 'accion': 'menu_texto', 'nombre': 'Muebles', 'ref1': '1'},
        {'id': 2, 'id_padre': 1, 'accion': 'menu_confoto', 'nombre': 'Cajas', 'ref2': '7'},
        {'id': 3, 'id_padre': 0, 'accion': 'menu_sub', 'nombre': 'Oculto', 'ref1': '1'}],
      'items': [
        {'id': '71', 'categoria': '7', 'nombre': 'Caja', 'link_assets': 'https://assets.example/m/caja.glb', 'link_imagen': 'https://assets.example/m/caja.png',
         'materiales': [
           {'id': 'roble', 'tag': 'madera', 'nombre': 'Roble', 'image_url': 'https://assets.example/m/roble.png', 'miniatura_url': 'https://assets.example/m/mini.png'},
           {'id': 'pino', 'tag': 'madera_clara', 'nombre': 'Pino', 'image_url': 'https://assets.example/m/pino.png', 'miniatura_url': 'https://assets.example/m/mini.png'},
           {'id': 'lacado', 'tag': 'metal', 'nombre': 'Lacado', 'image_url': 'https://assets.example/m/lacado.png', 'miniatura_url': 'https://assets.example/m/mini.png'}]},
        {'id': '', 'categoria': '7', 'nombre': 'Sin id', 'link_assets': 'https://assets.example/m/caja.glb', 'link_imagen': 'https://assets.example/m/falta.png'},
        {'id': '73', 'categoria': '7', 'nombre': 'Plano', 'link_assets': 'https://assets.example/m/plano.obj', 'link_imagen': 'https://assets.example/m/caja.png'}]}";

    readonly string web;

    public CatalogoTests()
    {
        web = Path.Combine(datos, "web");
        // Only the catalog, caja.glb and five PNGs are written. falta.png and plano.obj are never
        // created, so requests for them fail. Each PNG encodes a 2×2 texture, which is why the
        // tests check for width 2.
        Directory.CreateDirectory(Path.Combine(web, "m"));
        File.WriteAllText(Path.Combine(web, "catalogo.json"), CATALOGO.Replace('\'', '"'));
        File.WriteAllBytes(Path.Combine(web, "m", "caja.glb"), Glb());
        foreach (string png in new[] { "caja", "mini", "roble", "pino", "lacado" })
            File.WriteAllBytes(Path.Combine(web, "m", png + ".png"), new Texture2D(2, 2).EncodeToPNG());
        IniciarServidor(web);
    }

    // Una caja mínima: la raíz "caja" con dos partes, "tapa (madera)" y "aluminio", que comparten un triángulo.
    static byte[] Glb()
    {
        MemoryStream bin = new MemoryStream();
        BinaryWriter w = new BinaryWriter(bin);
        // The binary chunk holds nine POSITION floats (3 vertices, 36 bytes) and six TEXCOORD_0
        // floats (24 bytes). Then come the indices 0, 1, 2 as ushorts (6 bytes) plus a 0 pad,
        // giving 68 bytes, a multiple of 4. These sizes match the buffer and bufferViews below.
        foreach (float f in new float[] { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 1 }) w.Write(f);
        foreach (ushort i in new ushort[] { 0, 1, 2, 0 }) w.Write(i);
        string json = (@"{'asset': {'version': '2.0'}, 'scene': 0, 'scenes': [{'nodes': [0]}],
            'nodes': [{'name': 'caja', 'children': [1, 2]}, {'name': 'tapa (madera)', 'mesh': 0}, {'name': 'aluminio', 'mesh': 0, 'translation': [1, 0, 0]}],
            'meshes': [{'primitives': [{'attributes': {'POSITION': 0, 'TEXCOORD_0': 1}, 'indices': 2, 'material': 0}]}],
            'materials': [{'name': 'pintura'}], 'buffers': [{'byteLength': 68}],
            'bufferViews': [{'buffer': 0, 'byteLength': 36}, {'buffer': 0, 'byteOffset': 36, 'byteLength': 24}, {'buffer': 0, 'byteOffset': 60, 'byteLength': 6}],
            'accessors': [{'bufferView': 0, 'componentType': 5126, 'count': 3, 'type': 'VEC3', 'min': [0, 0, 0], 'max': [1, 1, 0]},
                          {'bufferView': 1, 'componentType': 5126, 'count': 3, 'type': 'VEC2'}, {'bufferView': 2, 'componentType': 5123, 'count': 3, 'type': 'SCALAR'}]}").Replace('\'', '"');
        // GLB chunks must be 4-byte aligned, so the JSON is right-padded with spaces. For example,
        // a length of 1001 becomes (1004 / 4) * 4 = 1004. The JSON is all ASCII, so characters and
        // bytes count the same.
        byte[] j = Encoding.UTF8.GetBytes(json.PadRight((json.Length + 3) / 4 * 4));
        MemoryStream glb = new MemoryStream();
        BinaryWriter g = new BinaryWriter(glb);
        // The total length is the 12-byte header plus two 8-byte chunk headers (28 bytes), plus
        // the padded JSON and the 68-byte binary chunk.
        g.Write(0x46546C67u); g.Write(2u); g.Write((uint)(28 + j.Length + bin.Length));
        g.Write((uint)j.Length); g.Write(0x4E4F534Au); g.Write(j);
        g.Write((uint)bin.Length); g.Write(0x004E4942u); g.Write(bin.ToArray());
        return glb.ToArray();
    }

    static loader3DLive Loader { get { return Obj("Accionador").GetComponent<loader3DLive>(); } }
    /// <summary>
    /// The thumbnail Image is the second child of the item button's first child; every thumbnail
    /// check depends on that layout.
    /// </summary>
    static Image Miniatura(string item) { return Obj(item).transform.GetChild(0).GetChild(1).GetComponent<Image>(); }

    void AbrirCategoria()
    {
        // Category 7 is the ref2 of entry 2 in CATALOGO. The wait ends only once item 71 exists
        // and its thumbnail sprite is no longer named plantilla.
        Loader.accionMenuDinamico("menu_confoto", "", "7", "");
        Esperar(() => Hay("71") && Miniatura("71").sprite.name != "plantilla");
    }

    Model3DLiveController CargarModelo()
    {
        AbrirCategoria();
        Pulsar("71");
        Esperar(() => Hay("capa1") && Obj("capa1").GetComponent<Model3DLiveController>() != null);
        return Obj("capa1").GetComponent<Model3DLiveController>();
    }

    /// <summary>
    /// Names are shown upper-cased, so Muebles becomes MUEBLES. Pressing btn_1 clears the root
    /// buttons one frame later, and btn_2 then opens category 7.
    /// </summary>
    [Fact]
    public void ElMenuRaizSaleDeLaNavegacionYSusEntradasAbrenSubmenuYCategoria()
    {
        Loader.testLoad();
        Esperar(() => Hay("btn_1"));
        Assert.Equal("MUEBLES", Obj("btn_1").GetComponentInChildren<Text>().text);
        Assert.False(Hay("btn_3")); // menu_sub no se dibuja
        Cerca(Vector3.one, Obj("menu_cat_online").transform.localScale);
        Pulsar("btn_1");
        Frames(1);
        Assert.False(Hay("btn_1"));
        Pulsar("btn_2");
        Esperar(() => Hay("71"));
        Assert.Equal("CAJA", Obj("71").GetComponentInChildren<Text>().text);
    }

    /// <summary>
    /// The first open saves the thumbnail as producto71_caja.png: producto, the item id, an
    /// underscore and the file name. After caja.png leaves the server, the second open can only get
    /// its 2-wide sprite from that copy.
    /// </summary>
    [Fact]
    public void LaMiniaturaSeDescargaUnaVezYLuegoSaleDeLaCache()
    {
        AbrirCategoria();
        Assert.False(Hay("73")); // sin ".glb" no hay botón
        Assert.Equal(2, Miniatura("71").sprite.texture.width);
        Assert.True(File.Exists(Path.Combine(datos, "producto71_caja.png")));
        File.Delete(Path.Combine(web, "m", "caja.png"));
        AbrirCategoria();
        Assert.Equal(2, Miniatura("71").sprite.texture.width);
    }

    [Fact]
    public void UnItemSinIdSeNombraPorSuEnlaceYSinMiniaturaGuardaLaPlantilla()
    {
        AbrirCategoria();
        // An item with an empty id is named item_ plus the absolute hash of its link.
        // string.GetHashCode varies between .NET processes, so the expected name must be computed
        // in the same run, as here.
        string nombre = "item_" + Mathf.Abs("https://assets.example/m/caja.glb".GetHashCode());
        // falta.png is missing on the server, so the thumbnail keeps the white plantilla sprite
        // and nothing is saved for it.
        Esperar(() => Hay(nombre) && Miniatura(nombre).color == Color.white);
        Assert.Equal("plantilla", Miniatura(nombre).sprite.name);
        Assert.False(File.Exists(Path.Combine(datos, "producto" + nombre + "_falta.png")));
    }

    /// <summary>
    /// With escenario at half scale, the loaded layer must also come out at half scale. It must sit
    /// at punto_partida, be tagged Player and be handed to UserRotateTouch. tapa (madera) gets
    /// _Metallic 0, while aluminio has no _Metallic entry.
    /// </summary>
    [Fact]
    public void PulsarUnItemColocaSuModeloEnElPuntoDePartidaYLuegoSaleDeLaCache()
    {
        Obj("escenario").transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Model3DLiveController c = CargarModelo();
        GameObject capa = c.gameObject;
        Assert.Equal("Player", capa.tag);
        Cerca(Obj("punto_partida").transform.position, capa.transform.position);
        Cerca(new Vector3(0.5f, 0.5f, 0.5f), capa.transform.localScale);
        Assert.Same(capa, Obj("Accionador").GetComponent<UserRotateTouch>().modeloObjeto);
        Assert.Equal(3, c.modelo.materiales.Count);
        Renderer tapa = Obj("tapa (madera)").GetComponent<Renderer>();
        Assert.StartsWith("GLTFUtility/", tapa.material.shader.name);
        Assert.Equal(0f, tapa.material.flotantes["_Metallic"]);
        Assert.False(Obj("aluminio").GetComponent<Renderer>().material.flotantes.ContainsKey("_Metallic"));
        Assert.Equal(3, Obj("tapa (madera)").GetComponent<MeshFilter>().sharedMesh.vertices.Length);

        // With caja.glb deleted, the second press can only build from the saved copy. capa == null
        // uses Unity's object equality, in which a destroyed object compares equal to null.
        File.Delete(Path.Combine(web, "m", "caja.glb"));
        Pulsar("71");
        Frames(1);
        Assert.True(capa == null);
        Assert.NotNull(Obj("capa1").transform.Find("caja/tapa (madera)"));
    }

    [Fact]
    public void UnModeloQueNoSeDescargaAvisaYQuitaElPanelDeCarga()
    {
        AbrirCategoria();
        File.Delete(Path.Combine(web, "m", "caja.glb"));
        Pulsar("71");
        Esperar(() => Avisa("loader3DLive: no se pudo descargar https://assets.example/m/caja.glb"));
        Cerca(Vector3.zero, Escala("cargando_pnl"));
        Assert.False(Hay("capa1"));
    }

    /// <summary>
    /// Before a model is loaded, btn_materiales only warns. With item 71 loaded, it lists the
    /// item's three materials. Pressing roble, tagged madera, textures tapa (madera) but not
    /// aluminio, and saves roble_roble.png: the material id and the file name.
    /// </summary>
    [Fact]
    public void PulsarUnMaterialPoneSuTexturaEnLasPartesDeSuEtiqueta()
    {
        Pulsar("btn_materiales"); // sin modelo del catálogo en la capa activa: solo avisa
        Assert.True(Avisa("la capa activa no tiene un modelo del catálogo"));
        Cerca(Vector3.zero, Escala("menu_online_materials"));
        CargarModelo();
        Pulsar("btn_materiales"); // todos los materiales del modelo, con sus miniaturas
        Cerca(Vector3.one, Escala("menu_online_materials"));
        Assert.True(Hay("roble") && Hay("pino") && Hay("lacado"));
        Esperar(() => Obj("pino").transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite.texture.width == 2);
        Pulsar("roble");
        Esperar(() => Obj("tapa (madera)").GetComponent<Renderer>().material.mainTexture != null);
        Assert.Equal(2, Obj("tapa (madera)").GetComponent<Renderer>().material.mainTexture.width);
        Assert.Null(Obj("aluminio").GetComponent<Renderer>().material.mainTexture);
        Assert.True(File.Exists(Path.Combine(datos, "roble_roble.png")));
    }

    [Fact]
    public void UnaTexturaQueNoLlegaNoSeGuardaYSePideOtraVez()
    {
        CargarModelo();
        Pulsar("btn_materiales");
        string roble = Path.Combine(web, "m", "roble.png");
        byte[] png = File.ReadAllBytes(roble);
        File.Delete(roble);
        // The 30 frames let the failed request finish before the file is restored; the texture
        // arriving on the second press shows the 404 was not kept.
        Pulsar("roble"); // 404
        Frames(30);
        File.WriteAllBytes(roble, png);
        Pulsar("roble");
        Esperar(() => Obj("tapa (madera)").GetComponent<Renderer>().material.mainTexture != null);
        Assert.Equal(2, Obj("tapa (madera)").GetComponent<Renderer>().material.mainTexture.width);
    }

    /// <summary>
    /// One online run fills the cache. Then the server closes and the scene is rebuilt, and both
    /// navigation and category 7 must come back from it. The "3 items" count includes the empty-id
    /// item and the .obj item 73.
    /// </summary>
    [Fact]
    public void SinServidorLaNavegacionYLaCategoriaSalenDeLoGuardado()
    {
        Loader.testLoad();
        Esperar(() => Hay("btn_1"));
        AbrirCategoria();
        servidor.Close();
        Host.Escena.Construir();
        Loader.testLoad();
        Esperar(() => Hay("btn_1"));
        Assert.Contains(registro, l => l.Contains("navegacion servida desde cache local"));
        Pulsar("btn_1");
        Pulsar("btn_2");
        Esperar(() => Hay("71"));
        Assert.Contains(registro, l => l.Contains("catalogo 7 servido desde cache local (3 items)"));
    }

    [Fact]
    public void SinServidorNiCacheSaleElAvisoDeCatalogoNoDisponible()
    {
        servidor.Close();
        Loader.testLoad();
        Loader.accionMenuDinamico("menu_confoto", "", "7", "");
        Esperar(() => Hay("catalogo_error"));
        Assert.False(Hay("btn_1"));
        Assert.Equal("CATALOGO NO DISPONIBLE", Obj("catalogo_error").GetComponentInChildren<Text>().text);
        Cerca(Vector3.zero, Obj("cargando_pnl").transform.localScale);
    }

    [Fact]
    public void UnaCacheInvalidaNoSeUsa()
    {
        servidor.Close();
        // Both cache keys hold broken JSON, so each must be rejected with its own warning rather
        // than drawn.
        PlayerPrefs.SetString("navegacion", "{no es json");
        PlayerPrefs.SetString("menu_cat_7", "[roto");
        Loader.testLoad();
        Loader.accionMenuDinamico("menu_confoto", "", "7", "");
        // Las dos peticiones fallan en el orden que quiera la red: se espera a ambas.
        Esperar(() => Hay("catalogo_error") && Avisa("loader3DLive: navegacion cacheada invalida"));
        Assert.Contains(registro, l => l.StartsWith("Warning: loader3DLive: navegacion cacheada invalida"));
        Assert.Contains(registro, l => l.StartsWith("Warning: loader3DLive: cache invalida"));
        Assert.False(Hay("btn_1"));
    }
}
