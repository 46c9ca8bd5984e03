/*
 * Tests the drawn floor (piso) and mask (poly) areas that CreatePath builds, driven through the
 * scene's buttons. After btn_piso or btn_mascara, each move press adds a node. The floor's first
 * xz nodes land at (0,0,0), (1,0,0) and (1,0,1), and a mesh exists once there are three. Node
 * drags, deletions and additions can be undone and redone, and texture modes let drags turn or
 * scale the floor's texture.
 */
using System;
using System.Linq;
using System.Reflection;
using AutoTiling;
using Host;
using UnityEngine;
using Xunit;

// Áreas dibujadas (suelos y máscaras): nodos, deshacer y rehacer, textura, con los botones de la escena.
public class TrazadosTests : Prueba
{
    // Cada orden de la puesta en marcha va seguida de un frame, como las pulsaciones de un usuario.
    static void Orden(params string[] lineas) { foreach (string l in lineas) { Consola.Ejecutar(l); Frames(1); } }
    static CreatePath Trazado(string nombre) { return Obj(nombre).GetComponent<CreatePath>(); }
    /// <summary>
    /// sharedMesh stays null until a shape has been built.
    /// </summary>
    static Mesh Malla(string nombre) { return Obj(nombre).GetComponent<MeshFilter>().sharedMesh; }

    [Fact]
    public void SueloYMascaraSeDibujanYSusNodosSeArrastran()
    {
        // Two nodes are not enough for a shape. The third makes one triangle with three vertices
        // and three indices.
        Orden("click btn_piso", "click btn_mover_xz", "click btn_mover_xz");
        Assert.Null(Malla("piso"));
        Orden("click btn_mover_xz");
        CreatePath piso = Trazado("piso");
        Assert.Equal(new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 0, 1) }, piso._lr);
        Assert.Equal(3, Malla("piso").vertices.Length);
        Assert.Equal(3, Malla("piso").triangles.Length);
        Arrastrar(200, 0, 10); // 10 frames de 200 px × 0,0005
        // 10 × 200 × 0.0005 moves the current node, the third one, one unit along x, and the mesh
        // vertex follows it.
        Cerca(new Vector3(2, 0, 1), piso.CurrentNode().transform.position);
        Cerca(new Vector3(2, 0, 1), Malla("piso").vertices[2]);
        Orden("click btn_deshacer");
        Cerca(new Vector3(1, 0, 1), piso.CurrentNode().transform.position);

        // Mask nodes are sphere clones moved in xy. The mask's mesh vertices sit 1.5 ahead of
        // their nodes in z, so node (1, 1, 0) gives vertex (1, 1, 1.5).
        Orden("click btn_mascara", "click btn_mover_xy", "click btn_mover_xy", "click btn_mover_xy", "click btn_mover_xy");
        CreatePath poly = Trazado("poly");
        Assert.Equal("Sphere(Clone)", poly.CurrentNode().name);
        Cerca(new Vector3(1, 1, 1.5f), Malla("poly").vertices[2]);
        Arrastrar(0, 200, 10); // × 0,0001
        Cerca(new Vector3(1, 1.2f, 0), poly._lr[2]);
        Cerca(new Vector3(1, 1.2f, 1.5f), Malla("poly").vertices[2]);
    }

    [Fact]
    public void SeleccionarYBorrarNodosSeDeshaceYSeRehace()
    {
        Orden("click btn_piso", "click btn_mover_xz", "click btn_mover_xz", "click btn_mover_xz", "click btn_mover_xz");
        CreatePath piso = Trazado("piso");
        // Selection wraps in both directions: forward from node 3 to 0, then back from 0 to 3 and
        // on to 2.
        Orden("click btn_nodo_siguiente");
        Assert.Equal(0, piso.currentNodeIndex); // del último al primero
        Orden("click btn_nodo_anterior", "click btn_nodo_anterior");
        Assert.Equal(2, piso.currentNodeIndex); // del primero al último
        // Deleting node 2, at (1, 0, 1), selects node 1 and removes that node's object. A second
        // delete leaves two nodes and turns the renderer off.
        Orden("click btn_borrar_nodo");
        Assert.Equal(new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(0, 0, 1) }, piso._lr);
        Assert.Equal(1, piso.currentNodeIndex);
        Assert.Equal(3, piso.transform.childCount);
        Orden("click btn_borrar_nodo");
        Assert.False(piso.GetComponent<MeshRenderer>().enabled);
        Orden("click btn_deshacer");
        Assert.True(piso.GetComponent<MeshRenderer>().enabled);
        Orden("click btn_deshacer", "click btn_deshacer");
        Assert.Equal(4, piso._lr.Count);
        Assert.Equal(3, piso.currentNodeIndex);
        // Two redos bring back the state after the first delete, but with node 2 selected.
        Orden("click btn_rehacer", "click btn_rehacer");
        Assert.Equal(new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(0, 0, 1) }, piso._lr);
        Assert.Equal(2, piso.currentNodeIndex);
    }

    [Fact]
    public void CadaCambioSeDeshaceYUnCambioNuevoDescartaLosDeshechos()
    {
        Orden("click btn_piso", "click btn_mover_xz", "click btn_mover_xz", "click btn_mover_xz");
        CreatePath piso = Trazado("piso");
        Orden("click btn_deshacer", "click btn_deshacer", "click btn_deshacer");
        Assert.Empty(piso._lr); // también el primero
        Assert.Equal(0, piso.transform.childCount);
        Orden("click btn_rehacer", "click btn_rehacer", "click btn_rehacer");
        Assert.Equal(3, piso._lr.Count);
        // Choosing another node counts as a new change, so the next redo finds nothing to redo.
        // Two nodes remain, and node 0 is selected.
        Orden("click btn_deshacer", "click btn_nodo_anterior", "click btn_rehacer");
        Assert.Equal(2, piso._lr.Count);
        Assert.Equal(0, piso.currentNodeIndex);
        // El tercer nodo, deshecho antes de elegir otro, no vuelve a deshacerse.
        Orden("click btn_deshacer", "click btn_deshacer", "click btn_deshacer");
        Assert.Empty(piso._lr);
    }

    [Fact]
    public void DeshacerYRehacerActuanSobreElNodoQueCambiaron()
    {
        // Con un solo nodo no se borra nada, y deshacerlo no añade otro.
        Orden("click btn_piso", "click btn_mover_xz", "click btn_borrar_nodo", "click btn_deshacer");
        CreatePath piso = Trazado("piso");
        Assert.Single(piso._lr);
        Assert.Equal(1, piso.transform.childCount);
        Orden("click btn_mover_xz", "click btn_mover_xz", "click btn_mover_xz", "click btn_borrar_nodo");
        Arrastrar(200, 0, 10); // el nodo 2, de (1, 0, 1) a (2, 0, 1)
        // Rehacer el borrado deja elegido el nodo 0; rehacer el arrastre mueve otra vez el nodo 2.
        Orden("click btn_deshacer", "click btn_deshacer", "click btn_rehacer", "click btn_rehacer");
        // Redo leaves node 0 selected, yet the redone drag lands on node 2, the node it moved,
        // both in _lr and in its child object.
        Assert.Equal(0, piso.currentNodeIndex);
        Assert.Equal(3, piso._lr.Count);
        Cerca(Vector3.zero, piso._lr[0]);
        Cerca(new Vector3(2, 0, 1), piso._lr[2]);
        Cerca(new Vector3(2, 0, 1), piso.transform.GetChild(2).position);
    }

    [Fact]
    public void ElSueloSeDibujaEnElMarcoDelMarcadorGirado()
    {
        Consola.Ejecutar("type solar_alto 2500");
        Consola.Ejecutar("type solar_proyeccion 3000");
        Orden("click btn_solar_crear", "click btn_solar_duplicar", "call Accionador UserRotateTouch.cambiarEstado 0", "click btn_solar_referencia");
        Transform marca = Obj("sistema_referencia").transform;
        Assert.Equal(90f, marca.eulerAngles.y, 3);
        Orden("click btn_piso", "click btn_mover_xz", "click btn_mover_xz", "click btn_mover_xz");
        CreatePath piso = Trazado("piso");
        // The marker is turned 90° about y, so the mesh vertices are the world-space nodes
        // expressed in the marker's local frame.
        for (int i = 0; i < 3; i++) Cerca(marca.InverseTransformPoint(piso._lr[i]), Malla("piso").vertices[i]);
    }

    [Fact]
    public void GirarYEscalarLaTexturaMueveSusCoordenadas()
    {
        Orden("click btn_piso", "click btn_mover_xz", "click btn_mover_xz", "click btn_mover_xz", "click btn_rotar_textura");
        Arrastrar(-1000, 0, 18); // 5° por frame
        DynamicTextureTiling dtt = Obj("piso").GetComponent<DynamicTextureTiling>();
        Assert.Equal(90f, dtt.topRotation, 3);
        // uv[1] is a Vector2 widened to a Vector3 with z 0 for Cerca.
        Cerca(new Vector3(0, 1, 0), Malla("piso").uv[1]); // el vértice (1, 0, 0) gira un cuarto de vuelta
        Orden("click btn_escalar_textura");
        Arrastrar(-1000, 0, 5); // +0,1 por frame
        // Five frames of +0.1 raise the scale from 1 to 1.5, which stretches the same uv to (0,
        // 1.5).
        Assert.Equal(1.5f, dtt.topScale.x, 3);
        Cerca(new Vector3(0, 1.5f, 0), Malla("piso").uv[1]);
        // En estos modos BuildShape no mueve nodos: la malla se queda como estaba.
        Assert.DoesNotContain(registro, l => l.Contains("fewer than 3 points"));
        Assert.Equal(3, Malla("piso").vertices.Length);
    }

    [Fact]
    public void AgregarSinCapaLanzaYEnUnaCapaSinTrazadoSoloLoAnota()
    {
        Frames(1);
        // With no layer chosen, the add-node handler hits a null reference, wrapped in a
        // TargetInvocationException. A layer holding just a child named estructura makes it log
        // not found instead.
        TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => Consola.Ejecutar("click btn_agregar_nodo"));
        Assert.IsType<NullReferenceException>(e.InnerException);
        new GameObject("estructura").transform.SetParent(new GameObject("capa7").transform);
        Orden("call Accionador UserRotateTouch.cambiarCapa capa7", "click btn_agregar_nodo");
        Assert.Contains("Log: not found", registro);
        Orden("click btn_piso", "click btn_mover_xz");
        // The floor still starts from a single node afterwards.
        Assert.Single(Trazado("piso")._lr);
    }

    [Fact]
    public void UnContornoConcavoSeTriangulaDeCaraArribaEnLosDosSentidos()
    {
        Orden("click btn_piso");
        CreatePath piso = Trazado("piso");
        Vector3[] ele = { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 0, 2), new Vector3(0, 0, 2) };
        foreach (Vector3[] contorno in new[] { ele, ele.Reverse().ToArray() })
        {
            // The outline is assigned to _lr directly and rebuilt, with no node objects.
            piso._lr = contorno.ToList();
            piso.BuildShape();
            int[] t = Malla("piso").triangles;
            Vector3[] v = Malla("piso").vertices;
            // The L (a 2 × 1 strip plus a 1 × 1 square, area 3) has six corners, so it needs four
            // triangles, or twelve indices.
            Assert.Equal(12, t.Length);
            float area = 0;
            // Each term is half the y component of the edge cross product, a signed area. A
            // downward-facing or overlapping triangle would pull the sum away from 3.
            for (int i = 0; i < t.Length; i += 3) area += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).y / 2;
            Assert.Equal(3f, area, 4); // todos de cara arriba y sin solaparse: el área de la L
            Assert.All(Malla("piso").normals, n => Cerca(Vector3.up, n));
        }
    }
}
