/*
 * Exercises the hybrid pergola frame through the scene's buttons, input fields and sliders.
 * Results are read back from the builder B, its root hierarchy B.Root, the controller Ctrl and the
 * shared state in Urt. Most tests first build a frame of a given type, length and projection with
 * Construir; later presses edit or rebuild it. Esperar and Frames let loaded models appear and
 * destroyed objects disappear before the checks run. Positions are local to the root: x runs
 * across the length centred on zero, and the projection runs towards negative z.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// El marco de la pérgola híbrida desde la puesta en marcha, contra el sustituto del servidor y sus modelos de relleno.
public class HibridaTests : PruebaHibrida
{
    /// <summary>
    /// Escribir types into the named InputField, and P looks up a root child by name or by path.
    /// </summary>
    static void Escribir(string campo, string texto) { Obj(campo).GetComponent<InputField>().Escribir(texto); }
    static Transform P(string n) { return B.Root.Find(n); }
    /// <summary>
    /// Returns the first direct child of a post whose name contains "[scaleY]", the part whose y
    /// scale carries the post's height.
    /// </summary>
    static Transform Fuste(string poste) { return P(poste).Cast<Transform>().First(t => t.name.Contains("[scaleY]")); }

    [Fact]
    public void AlArrancarLosSlidersTomanSusRangosSeVenLosTiposYElPanelEstaCableado()
    {
        // The length slider runs from 2 to 9, projection from 2 to 12, and height from 2 to 4,
        // with height starting at 3.
        Assert.Equal(new[] { 2f, 9f, 2f, 12f, 2f, 4f, 3f }, new[] { Sld("largo_sld").minValue, Sld("largo_sld").maxValue, Sld("proyec_sld").minValue,
            Sld("proyec_sld").maxValue, Sld("altura_sld").minValue, Sld("altura_sld").maxValue, Sld("altura_sld").value });
        // A zero scale is how panels and buttons are hidden here. The single sub-button starts
        // hidden and the single-tensor type button starts shown.
        Cerca(Vector3.zero, Obj("btn_sub_sencilla").transform.localScale);
        Cerca(Vector3.one, Obj("bt_tensor sencillo").transform.localScale);
        Assert.Equal("LATERAL INV", Texto("btn_pos_lateral_inv"));
        Assert.Equal("REJILLA", Texto("btn_rejilla"));
        Transform icono = Obj("btn_catalogo_poste").transform.Find("icon_btn");
        Assert.Equal("51", icono.GetComponent<SpriteRenderer>().sprite.name);
        Cerca(Vector3.one * 0.5f, icono.localScale); // la altura del icono de seleccionar poste (32 px frente a 64)
    }

    [Fact]
    public void ElMarcoSeConstruyeConLasMedidasTecleadasEnSuCapa()
    {
        // "4500" comes back as 4.5, read as millimetres, and "3,5" as 3.5 with a comma decimal.
        // Both values appear in the root's name.
        Construir("gazebo", "4500", "3,5");
        Assert.Equal("pergola hibrida_gazebo_4.5_3.5", B.Root.name);
        Assert.Same(Obj("capa1"), Urt.modeloObjeto);
        Cerca(Obj("punto_partida").transform.position, Obj("capa1").transform.position);
        Assert.Equal(PergolaHibridaController.PRODUCT_ID, Urt.ProductoActivo);
        // poste3 is the front-right corner: x = 4.5/2 = 2.25, z = -3.5, turned 180 degrees. Its
        // shaft takes the default height of 3.
        Cerca(new Vector3(2.25f, 0f, -3.5f), P("poste3").localPosition);
        Assert.Equal(180f, P("poste3").localEulerAngles.y, 3);
        Assert.Equal(3f, Fuste("poste3").localScale.y);
        Cerca(new Vector3(0f, 3f, -3.5f), P("viga_delantera").localPosition);
        Assert.True(B.BoundsLocalDeRoot(P("viga_izquierda").gameObject, out Vector3 mn, out Vector3 mx, true));
        // La viga, de 0.12 x 0.16, va de la cara exterior hacia dentro.
        Assert.Equal(new[] { -2.25f, 3f, -2.13f, 3.16f }, new[] { mn.x, mn.y, mx.x, mx.y }.Select(v => (float)Math.Round(v, 3)));
    }

    [Theory]
    [InlineData("", 5f, null)]
    [InlineData("abc", 5f, "no es un número")]
    [InlineData("12000", 9f, null)]
    [InlineData("1", 2f, null)]
    [InlineData("7,25", 7.25f, null)]
    public void LaMedidaTecleadaSeLeeEnMilimetrosOMetrosDentroDelRangoYSiNoSeUsaElSlider(string texto, float largo, string aviso)
    {
        // Presetting the slider to 5 makes the fallbacks visible. Empty text keeps 5 silently,
        // "abc" keeps 5 with a warning, "12000" ends at the maximum 9, "1" at the minimum 2, and
        // "7,25" gives 7.25.
        Sld("largo_sld").value = 5f;
        Escribir("largo", texto);
        Ctrl.CargarPergolaHibrida();
        Assert.Equal(largo, B.Largo);
        if (aviso != null) Assert.True(Avisa(aviso));
    }

    [Fact]
    public void CadaTipoMuestraSusPostesYElTensorCuelgaDeLasVigas()
    {
        Construir("tensor sencillo", "4", "6,2");
        // The tensors appear later, so the test waits for them.
        Esperar(() => Hay("tensor_derecho"));
        Assert.Equal(3, P("tensor_izquierdo").childCount); // proyección > 5 m: el tensor doble
        Assert.False(P("poste3").gameObject.activeSelf);
        // The left tensor starts at x = -2 (half of the length 4) and at the beam height of 3, and
        // reaches z = 0.046. The right one ends at x = 2.
        B.BoundsLocalDeRoot(P("tensor_izquierdo").gameObject, out Vector3 mn, out Vector3 mx);
        Assert.Equal(-2f, mn.x, 3);
        Assert.Equal(3f, mn.y, 3);
        Assert.Equal(0.046f, mx.z, 3);
        B.BoundsLocalDeRoot(P("tensor_derecho").gameObject, out mn, out mx);
        Assert.Equal(2f, mx.x, 3);

        // With the posts type, the tensors are gone after a frame and only the front corners
        // poste3 and poste4 stay active, with the wall shade shown. Between-walls hides every
        // post, and gazebo brings them all back without the shade.
        Pulsar("btn_tipo_postes");
        Frames(1);
        Assert.False(Hay("tensor_izquierdo"));
        Assert.Equal(new[] { false, false, true, true }, new[] { "poste1", "poste2", "poste3", "poste4" }.Select(n => P(n).gameObject.activeSelf));
        Assert.True(P("sombra_pared").gameObject.activeSelf);
        Pulsar("btn_tipo_entremuros");
        Assert.DoesNotContain(B.postes, p => p.objeto.activeSelf);
        Pulsar("btn_tipo_gazebo");
        Assert.All(B.postes, p => Assert.True(p.objeto.activeSelf));
        Assert.False(P("sombra_pared").gameObject.activeSelf);
    }

    [Fact]
    public void LaPosicionDeLosPostesYElPorticoDeLosElevados()
    {
        // The default build gives corners at x = ±2 and a front beam at z = -3.
        Construir();
        Pulsar("btn_pos_lateral");
        // Lateral: la esquina desplazada 0.2 hacia fuera; el pivote cambia de esquina de la sección en los cuadrantes impares.
        Cerca(new Vector3(-1.8f, 0f, 0.08f), P("poste1").localPosition);
        Cerca(new Vector3(1.8f, 0f, 0.08f), P("poste2").localPosition);
        // The lateral positions raise the shaft.
        Assert.Equal(3.282f, Fuste("poste1").localScale.y, 4); // altura + viga (0.16) + 0.122
        Pulsar("btn_pos_lateral_inv");
        // Inverse lateral moves the post 0.08 outward in x and 0.2 back in z.
        Cerca(new Vector3(-2.08f, 0f, -0.2f), P("poste1").localPosition);
        Cerca(new Vector3(2.08f, 0f, -0.2f), P("poste2").localPosition);
        Pulsar("btn_pos_atravez");
        Cerca(new Vector3(-2f, 0f, 0f), P("poste1").localPosition);
        // Across puts the post back on the corner and nudges only the shaft by 0.0114 in x and z.
        Cerca(new Vector3(-0.0114f, 0f, 0.0114f), Fuste("poste1").localPosition);

        // With a portico, poste1 and poste2 each get a portico child. Its bar (child 0) has a y
        // scale of 3, the projection, and sits on top of the raised shaft at 3.282. The front
        // poste4 gets none.
        Pulsar("btn_portico_si");
        Transform portico = P("poste1").Find("portico_poste1");
        Assert.Equal(3f, portico.GetChild(0).localScale.y); // abarca la proyección
        Cerca(new Vector3(0f, 3.282f, 0f), portico.localPosition);
        Assert.NotNull(P("poste2").Find("portico_poste2"));
        Assert.Null(P("poste4").Find("portico_poste4"));
        // Turning the portico off and choosing the low position removes the portico and resets the
        // shaft to zero offset and height 3.
        Pulsar("btn_portico_no");
        Pulsar("btn_pos_bajo");
        Assert.Null(P("poste1").Find("portico_poste1"));
        Cerca(Vector3.zero, Fuste("poste1").localPosition);
        Assert.Equal(3f, Fuste("poste1").localScale.y);
    }

    [Fact]
    public void ElPorticoDeUnPosteNuevoCreaSuSocioYGiraCadaUnoASuCuadrante()
    {
        Construir();
        Pulsar("btn_crear_poste"); // sin selección: en medio de la viga delantera
        // The new post sits at mid-length of the front beam and is turned 180 degrees like the
        // front corners.
        Cerca(new Vector3(0f, 0f, -3f), P("poste_extra_4").localPosition);
        Assert.Equal(180f, P("poste_extra_4").localEulerAngles.y, 3);
        Pulsar("btn_pos_atravez");
        // A portico on the new post creates its partner on the rear beam at the same x. The
        // rotation of both posts is then recomputed from their quadrants.
        Pulsar("btn_portico_si");
        Cerca(new Vector3(0f, 0f, 0f), P("poste_extra_5").localPosition);
        Assert.Equal(0f, P("poste_extra_5").localEulerAngles.y, 3);   // detrás a la izquierda (x = 0 no es derecha)
        Assert.Equal(270f, P("poste_extra_4").localEulerAngles.y, 3); // delante a la izquierda
        Assert.Equal(3f, P("poste_extra_4").Find("portico_poste_extra_4").GetChild(0).localScale.y);
        Assert.True(Fuste("poste_extra_5").localScale.y > 3.2f); // elevado como su socio
    }

    [Fact]
    public void ElMarcoSeArrastraYLosPostesSeSeleccionanCopianArrastranEstiranBorranYCrean()
    {
        Construir();
        Vector3 capa = Obj("capa1").transform.position;
        // Each frame moves the layer by pixels × 0.0005, so 10 × 200 × 0.0005 = 1 in x and 10 ×
        // 100 × 0.0005 = 0.5 in z.
        Arrastrar(200, 100, 10); // MOVER 3D: en el suelo, 10 frames de (200, 100) px × 0,0005
        Cerca(capa + new Vector3(1f, 0f, 0.5f), Obj("capa1").transform.position);
        Pulsar("btn_sel_poste");
        // Selecting poste1 sets postePlus and controlRotacion 48, and swaps its shaft material to
        // one named "3914".
        Assert.Same(P("poste1").gameObject, Urt.postePlus);
        Assert.Equal(48, Urt.controlRotacion);
        Assert.Equal("3914", Fuste("poste1").GetComponent<Renderer>().sharedMaterial.name);
        // Copying places poste_extra_4 0.2 inward from poste1 at x = -1.8. The selection moves to
        // the copy, and poste1 gets its own material back.
        Pulsar("btn_copiar_poste");
        Assert.Same(P("poste_extra_4").gameObject, Urt.postePlus);
        Cerca(new Vector3(-1.8f, 0f, 0f), P("poste_extra_4").localPosition);
        Assert.NotEqual("3914", Fuste("poste1").GetComponent<Renderer>().sharedMaterial.name);
        Arrastrar(100, 0, 10); // en horizontal, por su recorrido
        // 10 × 100 × 0.0005 = 0.5 along the rear beam, from -1.8 to -1.3.
        Cerca(new Vector3(-1.3f, 0f, 0f), P("poste_extra_4").localPosition);
        Arrastrar(800, 0, 10); // pasa la esquina y sigue por la viga derecha
        // 800 px gives 4 m. The first 3.3 m reach the corner at x = 2, and the remaining 0.7 m run
        // down the right beam to z = -0.7, with the post turned 90 degrees.
        Cerca(new Vector3(2f, 0f, -0.7f), P("poste_extra_4").localPosition);
        Assert.Equal(90f, P("poste_extra_4").localEulerAngles.y, 3);
        // A vertical drag of 10 × 100 × 0.0005 = 0.5 stretches the shaft from 3 to 3.5.
        Arrastrar(0, 100, 10); // en vertical se estira
        B.EscalarPosteX(0.2f); // sin nodo [scaleX]: todo el poste
        Assert.Equal(3.5f, Fuste("poste_extra_4").localScale.y, 4);
        Assert.Equal(1.2f, P("poste_extra_4").localScale.x, 4);

        // The deleted post disappears after a frame, the selection is cleared and controlRotacion
        // becomes 99.
        Pulsar("btn_borrar_poste");
        Frames(1);
        Assert.Null(P("poste_extra_4"));
        Assert.Null(Urt.postePlus);
        Assert.Equal(99, Urt.controlRotacion);
        Arrastrar(200, 100, 10); // sin poste seleccionado el arrastre no mueve nada
        Cerca(capa + new Vector3(1f, 0f, 0.5f), Obj("capa1").transform.position);
        Cerca(new Vector3(-2f, 0f, 0f), P("poste1").localPosition);
        Pulsar("btn_sel_poste");
        // After the corner is taken out, rebuilding as gazebo keeps poste1 inactive, and the next
        // selection lands on poste2.
        Pulsar("btn_borrar_poste"); // una esquina solo se da de baja
        Pulsar("btn_tipo_gazebo");
        Assert.False(P("poste1").gameObject.activeSelf);
        Pulsar("btn_sel_poste");
        Assert.Same(P("poste2").gameObject, Urt.postePlus);
        Pulsar("btn_crear_poste");
        // poste2 is at x = 2, so the new post goes 0.2 towards the centre, to x = 1.8, and is not
        // rotated.
        Cerca(new Vector3(1.8f, 0f, 0f), P("poste_extra_4").localPosition); // junto al seleccionado, hacia el centro de su viga
        Assert.Equal(0f, P("poste_extra_4").localEulerAngles.y, 3);
    }

    [Fact]
    public void ElSwitchDeVigaYElCicloDelPergoframeConSusDivisores()
    {
        Construir();
        Pulsar("btn_pos_lateral");
        Pulsar("btn_switch_viga");
        // Only the second variant under the gutter has an x scale of 1; the other four are at 0.
        Assert.Equal("D", Texto("btn_switch_viga"));
        Transform canal = P("viga_trasera").GetComponentsInChildren<Transform>().First(t => t.CompareTag("canal"));
        Assert.Equal(new[] { 0f, 1f, 0f, 0f, 0f }, canal.Cast<Transform>().Select(v => v.localScale.x));
        Pulsar("btn_viga_ant");
        Pulsar("btn_viga_ant");
        Assert.Equal("D+D+S", Texto("btn_switch_viga"));
        // The name matches ignoring case and spaces, so "d + d" selects "D+D".
        B.SetVigaPorNombre("d + d");
        Assert.Equal("D+D", B.VigaSwitchNombre);
        // The frame height is 3 + 0.28 = 3.28.
        Assert.Equal(3.402f, Fuste("poste1").localScale.y, 4); // los postes elevados siguen a la viga (0.28)
        Assert.Equal(3.28f, B.AlturaTotalMarco, 4);
        B.SetVigaPorNombre("X");
        Assert.True(Avisa("viga no encontrada: X"));

        // The divider mode cycles SENCILLA INV, DOBLE, DOBLE TRANSV and back to SENCILLA, and the
        // label follows each step.
        Pulsar("btn_pergoframe_sig");
        Assert.Equal("SENCILLA INV", Texto("btn_pergoframe_doble"));
        Pulsar("btn_pergoframe_sig");
        Esperar(() => Hay("pergoframe_L0_izq"));
        Assert.Equal("DOBLE", Texto("btn_pergoframe_doble"));
        List<PergolaHibridaBuilder.SeccionHueco> s = B.ObtenerSecciones(out bool medido);
        Assert.True(medido);
        // Once measured, the double mode splits the inner span of ±1.88 around a 0.24-wide divider
        // centred at x = 0.
        Assert.Equal(new[] { -1.88f, -0.12f, 0.12f, 1.88f }, new[] { s[0].xMin, s[0].xMax, s[1].xMin, s[1].xMax }.Select(v => (float)Math.Round(v, 3)));
        Pulsar("btn_pergoframe_sig");
        Esperar(() => Hay("pergoframe_T0_del"));
        Assert.Equal("DOBLE TRANSV", Texto("btn_pergoframe_doble"));
        // The transverse divider sits at half the projection, z = -1.5, at beam height, and the
        // longitudinal ones are removed.
        Cerca(new Vector3(0f, 3f, -1.5f), P("pergoframe_T0_del").localPosition);
        Assert.False(Hay("pergoframe_L0_izq"));
        Pulsar("btn_pergoframe_sig");
        Frames(1);
        Assert.Equal("SENCILLA", Texto("btn_pergoframe_doble"));
        // Returning to single removes every pergoframe_ child.
        Assert.DoesNotContain(B.Root.Cast<Transform>(), t => t.name.StartsWith("pergoframe_"));
    }

    [Fact]
    public void LosDivisoresTriplesCortanEnTerciosNominalesHastaQueSeMiden()
    {
        Construir("gazebo", "6", "3");
        B.SetPergoframeModo(PergolaHibridaBuilder.PergoframeModo.Triple);
        List<PergolaHibridaBuilder.SeccionHueco> s = B.ObtenerSecciones(out bool medido);
        Assert.False(medido);
        // Before any divider exists, the inner span of ±2.88 is cut at the nominal thirds of 6, x
        // = ±1, with no divider width.
        Assert.Equal(new[] { -2.88f, -1f, -1f, 1f, 1f, 2.88f }, s.SelectMany(x => new[] { x.xMin, x.xMax }).Select(v => (float)Math.Round(v, 3)));
        Esperar(() => Hay("pergoframe_L1_izq"));
        s = B.ObtenerSecciones(out medido);
        Assert.True(medido);
        // After measuring, the divider at x = -1 occupies -1.12 to -0.88.
        Assert.Equal(new[] { -1.12f, -0.88f }, new[] { s[0].xMax, s[1].xMin }.Select(v => (float)Math.Round(v, 3)));
        B.SetPergoframeModo(PergolaHibridaBuilder.PergoframeModo.TripleTransversal);
        s = B.ObtenerSecciones(out medido);
        // The transverse triple cuts the inner z span from -2.88 to -0.12 at the thirds of 3, z =
        // -1 and z = -2.
        Assert.Equal(new[] { -2.88f, -2f, -2f, -1f, -1f, -0.12f }, s.SelectMany(x => new[] { x.zMin, x.zMax }).Select(v => (float)Math.Round(v, 3)));
    }

    [Fact]
    public void ElPanelDeRejillaActivaCuentaYCorrigeLoTecleado()
    {
        Construir();
        Pulsar("btn_rejilla");
        Cerca(Vector3.one, Obj("pnl_rejilla_hib").transform.localScale);
        Pulsar("btn_rejilla_toggle");
        Assert.Equal("QUITAR", Texto("btn_rejilla_toggle"));
        Assert.Equal("REJILLA 4x0", Texto("btn_rejilla"));
        // With 4 profiles, the inner span of 2.76 is split into fifths of 0.552, so the first
        // profile sits at -0.12 - 0.552 = -0.672 and each next one 0.552 further.
        Assert.Equal(new[] { -2.328f, -1.776f, -1.224f, -0.672f }, P("rejilla_perfiles").Cast<Transform>().Select(t => (float)Math.Round(t.localPosition.z, 3)));
        // The length count drops from 4 to 3 (L profiles) and the width count rises from 0 to 1,
        // adding one T profile.
        Pulsar("btn_rejilla_ancho_mas");
        Pulsar("btn_rejilla_largo_menos");
        Assert.Equal(new[] { "rejilla_L0_0", "rejilla_L0_1", "rejilla_L0_2", "rejilla_T0_0" }, P(PergolaHibridaBuilder.NODO_REJILLA).Cast<Transform>().Select(t => t.name));
        Cerca(new Vector3(0.0381f, 0.0762f, 2.82f), P("rejilla_perfiles/rejilla_T0_0").localScale);

        Escribir("rejilla_val_ancho", "");
        // An emptied field shows a warning and is reset to 1.
        Assert.StartsWith("El valor no puede quedar vacío", Obj("rejilla_aviso").GetComponent<Text>().text);
        Assert.Equal("1", Obj("rejilla_val_ancho").GetComponent<InputField>().text);
        Escribir("rejilla_val_largo", "9999"); // tres cifras como mucho, y el máximo es 200
        Assert.Equal("Máximo 200 perfiles por eje — se ajustó a 200", Obj("rejilla_aviso").GetComponent<Text>().text);
        Assert.Equal("200", Obj("rejilla_val_largo").GetComponent<InputField>().text);
        // The non-digit is dropped, so the length count becomes 2 and the label reads 2x1.
        Escribir("rejilla_val_largo", "2x");
        Assert.Equal("REJILLA 2x1", Texto("btn_rejilla"));
        // Turning the grid off removes its node after a frame, and closing hides the panel again.
        Pulsar("btn_rejilla_toggle");
        Frames(1);
        Assert.Null(P(PergolaHibridaBuilder.NODO_REJILLA));
        Pulsar("btn_rejilla_cerrar");
        Cerca(Vector3.zero, Obj("pnl_rejilla_hib").transform.localScale);
    }

    [Fact]
    public void LosConteosDeLaRejillaNoBajanDeCeroSeActivanAlSubirYSeRepartenPorSeccion()
    {
        Construir();
        // The second argument acts on the length count. Lowering it by 10 stops at 0 and leaves
        // the grid inactive, and the next adjustment that raises it activates the grid.
        Ctrl.AjustarRejilla(1, -10);
        Assert.Equal(0, B.RejillaNLargo);
        Assert.False(B.RejillaActiva);
        Ctrl.AjustarRejilla(-1, 1);
        Assert.True(B.RejillaActiva);
        Ctrl.AjustarRejilla(-1, -1);
        Assert.True(B.RejillaActiva); // bajar a cero la deja activa
        // With rejillaMaxPorEje at 0, a request for 7 still yields a length count of 1.
        B.rejillaMaxPorEje = 0;
        Ctrl.FijarRejilla(1, 7);
        Assert.Equal(1, B.RejillaNLargo);
        B.SetPergoframeModo(PergolaHibridaBuilder.PergoframeModo.Doble);
        Esperar(() => Hay("rejilla_L1_0"));
        // In double mode each section gets its own profiles. L0_0 is centred in the left section:
        // -0.12 - 1.76/2 = -1.0.
        Assert.Equal(-0.12f - 1.76f / 2f, P("rejilla_perfiles/rejilla_L0_0").localPosition.x, 3);
    }

    [Fact]
    public void LosColoresPintanLoQueDiceElModoDelMarcoPostesYRejillaYSusBotones()
    {
        Pulsar("btn_clr_negro"); // sin marco no hay nada que pintar
        Construir();
        Renderer viga = P("viga_trasera").GetComponentsInChildren<Renderer>().First(r => r.CompareTag("metal"));
        string Poste(string n) { return Fuste(n).GetComponent<Renderer>().sharedMaterial.name; }
        // Switching masking on moves the frame material's renderQueue from 2000 to 2450.
        B.SetMascarable(false);
        Assert.Equal(2000, viga.sharedMaterial.renderQueue);
        B.SetMascarable(true);
        Assert.Equal(2450, viga.sharedMaterial.renderQueue);
        Pulsar("btn_clr_negro"); // "todo": el marco y los postes
        Assert.Equal(new[] { "negro", "negro" }, new[] { viga.sharedMaterial.name, Poste("poste2") });
        Pulsar("col_estructura_postes");
        Pulsar("btn_clr_grafito_sin"); // sin poste seleccionado, todos
        Assert.Equal(new[] { "negro", "grafito_sin" }, new[] { viga.sharedMaterial.name, Poste("poste2") });
        Pulsar("btn_sel_poste");
        // With poste1 selected, only it turns white, and the selection is cleared afterwards.
        Pulsar("btn_clr_blanco");
        Assert.Equal(new[] { "blanco", "grafito_sin" }, new[] { Poste("poste1"), Poste("poste2") });
        Assert.Null(Urt.postePlus);

        Cerca(Vector3.one, Obj("col_estructura_marco").transform.localScale); // la híbrida es el producto activo
        Pulsar("col_estructura_marco");
        Assert.Equal("marco", Urt.ColEstructuraActivo);
        Assert.Equal(Color.red, Obj("col_estructura_marco").GetComponent<Image>().color);
        // In frame mode the colour reaches the beams and leaves the posts as they were.
        Pulsar("btn_clr_grafito");
        Assert.Equal(new[] { "grafito", "blanco" }, new[] { viga.sharedMaterial.name, Poste("poste1") });
        Pulsar("btn_rejilla_toggle");
        Cerca(Vector3.one, Obj("col_estructura_rejilla").transform.localScale);
        // The grid button only shows once a grid exists. Choosing it resets the frame button to
        // white, and the next colour reaches only the grid profiles.
        Pulsar("col_estructura_rejilla");
        Assert.Equal(Color.white, Obj("col_estructura_marco").GetComponent<Image>().color);
        Pulsar("btn_clr_blanco_sin");
        Assert.Equal("blanco_sin", P("rejilla_perfiles/rejilla_L0_0").GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal("grafito", viga.sharedMaterial.name);
        Pulsar("btn_rejilla_toggle"); // sin rejilla su botón se oculta y el modo vuelve a "todo"
        Cerca(Vector3.zero, Obj("col_estructura_rejilla").transform.localScale);
        Assert.Equal("todo", Urt.ColEstructuraActivo);
        Assert.Equal(Color.red, Obj("col_estructura_todo").GetComponent<Image>().color);
    }

    [Fact]
    public void ElPosteDelCatalogoSustituyeALosPostesYCerrarSinElegirRestauraElPanel()
    {
        Pulsar("btn_catalogo_poste");
        // Without a frame, the catalogue only warns.
        Assert.True(Avisa("no hay marco construido para elegir poste"));
        Construir();
        Pulsar("btn_catalogo_poste");
        // The catalogue item appears later. Choosing it replaces every post with the loaded model,
        // whose base plate shows up on all four. It also closes the menu and moves poste3 to (2,
        // 0, -3).
        Esperar(() => Hay("3393"));
        Pulsar("3393");
        Esperar(() => P("poste3").Find("placa_base (metal)") != null);
        Assert.Equal("POSTE REFORZADO", B.ModeloPosteNombre);
        Assert.False(Obj("menu_online_load").activeSelf);
        Cerca(new Vector3(2f, 0f, -3f), P("poste3").localPosition);
        Assert.Equal(4, B.postes.Count(p => p.objeto.transform.Find("placa_base (metal)") != null));

        Pulsar("btn_sel_poste");
        // Reopening while a post is selected shows the menu again.
        Pulsar("btn_catalogo_poste"); // el panel estaba desactivado: activarMenu lo vuelve a mostrar
        Assert.True(Obj("menu_online_load").activeSelf);
        Esperar(() => Obj("cargando_pnl").transform.localScale == Vector3.zero);
        // The test hides the multi-option panel and sets controlRotacion to 5 so that the restore
        // is visible. Closing without choosing brings back 48, the panel, and hibridaPanelAbierto
        // = 1.
        Obj("hibrida_multiopcion").transform.localScale = Vector3.zero;
        Urt.controlRotacion = 5;
        Pulsar("btn_cerrar_catalogo");
        Frames(2);
        Assert.Equal(48, Urt.controlRotacion);
        Cerca(Vector3.one, Obj("hibrida_multiopcion").transform.localScale);
        Assert.Equal(1, Urt.hibridaPanelAbierto);
    }
}
