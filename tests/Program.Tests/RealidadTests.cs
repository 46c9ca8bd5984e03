/*
 * Exercises the AR floor locator, screenshots, the forced perspective tool and the alembic
 * animation in the scene that the Prueba base rebuilds for each test. Input arrives as console
 * clicks and keys, raw Input.Raton mouse events and GUI.Pulsar. Results that depend on the update
 * loop are read only after Frames. Private state of ForcedPerspectiveSystem is reached by
 * reflection, so renaming puntoIzquierda, isDragging or OptimizeRotation breaks these tests.
 */
using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Xunit;

// Colocación AR, capturas, perspectiva forzada y animación alembic, como las arranca la escena.
public class RealidadTests : Prueba
{
    /// <summary>
    /// If the name does not match, GetField returns null and GetValue then throws.
    /// </summary>
    static object Campo(object o, string nombre) { return o.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
    static ArLocator Localizador { get { return Obj("AR Session Origin").GetComponent<ArLocator>(); } }

    [Fact]
    public void ElLocalizadorSigueAlSueloYLaOclusionCambiaSuBoton()
    {
        Frames(1);
        // Each press flips blockLocator, and unlocking also hides the lock indicator.
        Pulsar("btn_localizador");
        Assert.True(Localizador.blockLocator);
        Pulsar("btn_localizador");
        Assert.False(Localizador.blockLocator);
        Assert.Equal(Vector3.zero, Obj("lock_indicator").transform.localScale);
        Frames(1);
        // El rayo por el 20 % inferior de la pantalla corta el suelo delante de la cámara (0, 1, -10).
        float k = 0.6f * Mathf.Tan(30f * Mathf.Deg2Rad);
        // The expected z reduces to -10 + 1/k. The 20 % line lies 0.6 half-heights below the
        // centre, so the ray drops k ≈ 0.346 per unit forward and, starting at height 1, meets the
        // floor about 2.89 ahead, at z ≈ -7.11.
        Cerca(new Vector3(0f, 0f, -9.7f + (1f - 0.3f * k) / k), Obj("floor_locator").transform.position);
        Assert.Equal(Vector3.zero, Obj("arfloor_notfound").transform.localScale);
        // Pitching up 30° lifts that ray, which ran about 19° below the view axis, to roughly 11°
        // above the horizon, so it misses the floor and the locator marker hides.
        Camera.main.transform.Rotate(-30f, 0f, 0f);
        Frames(1);
        Assert.Equal(Vector3.one, Obj("arfloor_notfound").transform.localScale);
        Assert.Equal(Vector3.zero, Obj("floor_locator").transform.localScale);
        Pulsar("btn_localizador");
        Assert.True(Localizador.blockLocator);
        Assert.Equal(Vector3.one, Obj("lock_indicator").transform.localScale);

        Pulsar("occlusion_btn");
        Assert.True(Localizador.occlusion.enabled);
        Assert.Equal(Color.red, Obj("occlusion_btn").GetComponent<Image>().color);
        Assert.Equal(Color.white, Obj("occlusion_btn").GetComponentInChildren<Text>().color);
        Pulsar("occlusion_btn");
        Assert.False(Localizador.occlusion.enabled);
        Assert.Equal(Color.gray, Obj("occlusion_btn").GetComponentInChildren<Text>().color);
    }

    [Fact]
    public void FueraDelModoArOConElQuadVisibleElLocalizadorQuedaBloqueado()
    {
        // With the Quad at full scale, the second press cannot unlock.
        Obj("Quad").transform.localScale = Vector3.one;
        Pulsar("btn_localizador");
        Pulsar("btn_localizador");
        Assert.True(Localizador.blockLocator);
        Obj("Quad").transform.localScale = Vector3.zero;
        Localizador.arMode = false;
        Pulsar("btn_localizador");
        Assert.True(Localizador.blockLocator);
        Assert.Equal(Vector3.zero, Obj("lock_indicator").transform.localScale);
    }

    [Fact]
    public void LaCapturaEscribeElPngEnElEscritorioYDevuelveLosControles()
    {
        // HOME points at a Desktop folder inside the test's temporary folder. It is restored in
        // finally because the variable is process-wide.
        string casa = Path.Combine(datos, "casa"), antes = Environment.GetEnvironmentVariable("HOME");
        Directory.CreateDirectory(Path.Combine(casa, "Desktop"));
        Environment.SetEnvironmentVariable("HOME", casa);
        try
        {
            HiResScreenShoots capturas = Camera.main.GetComponent<HiResScreenShoots>();
            capturas.TakeHiResShotNoShare("pergola");
            Frames(1);
            byte[] png = File.ReadAllBytes(Path.Combine(casa, "Desktop", "pergola.png"));
            // A PNG's IHDR chunk stores the width at bytes 16–19 and the height at 20–23,
            // big-endian, so the capture must be 2048 × 1152.
            Assert.Equal(2048, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
            Assert.Equal(1152, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
            Assert.Equal("Imagen guardada en la carpeta!", Obj("mensaje_text").GetComponent<Text>().text);
            Assert.Equal(Vector3.one, Obj("mensaje").transform.localScale);
            foreach (string n in new[] { "btn_rotar", "btn_medir", "btn_capa1", "btn_controles4", "sistema_referencia", "logo", "btn_menu" })
                Assert.Equal(Vector3.one, Obj(n).transform.localScale);
            // Un menú cerrado (etiqueta "menu", escala 0) sigue cerrado.
            Assert.Equal(Vector3.zero, Obj("pnl_rejilla_hib").transform.localScale);
            Assert.Equal(Vector3.zero, Obj("Legal").transform.localScale);
            // Tras la captura con nombre, la tecla K escribe otra con la hora y no pisa la primera.
            Consola.Ejecutar("key k");
            Frames(1);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(casa, "Desktop")).Length);
        }
        finally { Environment.SetEnvironmentVariable("HOME", antes); }
    }

    [Fact]
    public void LaPerspectivaForzadaColocaElObjetivoConLosPuntosYDistancias()
    {
        ForcedPerspectiveSystem fp = Obj("PerspectivaForzada").GetComponent<ForcedPerspectiveSystem>();
        Frames(1);
        // The screen is 1920 × 1080. Pressing at 576 px (0.3 of the width) takes the left marker,
        // and releasing at 480 px leaves it at viewport (0.25, 0.5).
        Input.Raton("down", 576f, 540f);
        Frames(1);
        Input.Raton("move", 480f, 540f);
        Frames(1);
        Input.Raton("up", 480f, 540f);
        GUI.Pulsar("Izquierda:", "1.5");
        Frames(1);
        Assert.Equal(new Vector2(0.25f, 0.5f), (Vector2)Campo(fp, "puntoIzquierda"));
        Assert.Equal(1.5f, fp.distanciaIzquierda);
        GUI.Pulsar("CALCULAR PERSPECTIVA");
        Frames(1);
        Transform t = Obj("objetivo_perspectiva").transform;
        Cerca(new Vector3(0f, 1f, -4.7f), t.position);
        Assert.True(t.localScale.x > 0f && t.localScale.x == t.localScale.y && t.localScale.y == t.localScale.z);
        // With no target the calculation logs an error. The base class stores each log as type,
        // colon and message, so Contains needs exactly this message logged as an Error.
        fp.targetObject = null;
        GUI.Pulsar("CALCULAR PERSPECTIVA");
        Frames(1);
        Assert.Contains("Error: Target Object o Camera no asignados", registro);
    }

    [Fact]
    public void UnMarcadorSeCogeDentroDeSuRadioYSeArrastraSinSalirDeLaPantalla()
    {
        ForcedPerspectiveSystem fp = Obj("PerspectivaForzada").GetComponent<ForcedPerspectiveSystem>();
        Frames(1);
        // 0.36 × 1920 = 691.2 px is outside the left marker's grab radius, so no drag starts. 0.34
        // × 1920 = 652.8 px, tried next, is inside it.
        Input.Raton("down", 0.36f * 1920f, 540f);
        Frames(1);
        Assert.False((bool)Campo(fp, "isDragging"));
        Input.Raton("up", 0f, 0f);
        Frames(1);
        Input.Raton("down", 0.34f * 1920f, 540f);
        Frames(1);
        Input.Raton("move", -100f, 2000f);
        Frames(1);
        Assert.Equal(new Vector2(0f, 1f), (Vector2)Campo(fp, "puntoIzquierda"));
    }

    [Fact]
    public void LaBusquedaDelGiroNoSaleDeSusLimites()
    {
        ForcedPerspectiveSystem fp = Obj("PerspectivaForzada").GetComponent<ForcedPerspectiveSystem>();
        MethodInfo optimizar = typeof(ForcedPerspectiveSystem).GetMethod("OptimizeRotation", BindingFlags.NonPublic | BindingFlags.Instance);
        Quaternion girada = Quaternion.Euler(0f, 30f, 0f);
        Vector3[] puntos = { Vector3.zero, Vector3.left, Vector3.right, Vector3.up, Vector3.back };
        Quaternion r = (Quaternion)optimizar.Invoke(fp, new object[] { girada, puntos[0], puntos[1], puntos[2], puntos[3], puntos[4] });
        Vector3 d = (Quaternion.Inverse(girada) * r).eulerAngles;
        // Euler angles come back in the range 0–360, so values above 180 are mapped to negatives.
        // Otherwise a 1° turn the other way would read 359° and fail the ±4°, ±25° and ±5° limits.
        Func<float, float> firmado = a => a > 180f ? a - 360f : a;
        Assert.True(Mathf.Abs(firmado(d.x)) <= 4f && Mathf.Abs(firmado(d.y)) <= 25f && Mathf.Abs(firmado(d.z)) <= 5f, d.ToString());
        // Con la altura en la dirección de la proyección ningún giro cumple las restricciones: queda el de partida.
        r = (Quaternion)optimizar.Invoke(fp, new object[] { girada, puntos[0], puntos[1], puntos[2], Vector3.up, Vector3.down });
        Assert.Equal(girada, r);
    }

    [Fact]
    public void LaAnimacionVaAdelanteSeParaYVuelveAtras()
    {
        // btn_animacion cycles between playing forward, pausing and playing backward. Thirty
        // frames give 0.5 s, that is 1/60 s per frame. The meshes seen (alembic_0 at 0, alembic_1
        // at 0.5, alembic_4 at 2) fit one mesh per half second.
        GameObject animado = Obj("alembic_animado");
        FlipBookMeshArrayManual flip = animado.GetComponent<FlipBookMeshArrayManual>();
        Frames(1);
        Pulsar("btn_animacion");
        Frames(30);
        Assert.Equal(0.5f, flip.CurrentTime, 4);
        Assert.Equal("alembic_1", animado.GetComponent<MeshFilter>().sharedMesh.name);
        Pulsar("btn_animacion");
        Assert.False(animado.GetComponent<Animation>().isPlaying);
        Frames(5);
        Assert.Equal(0.5f, flip.CurrentTime, 4);
        // Backwards the clip runs at speed -1. Forty frames, about 0.67 s, exceed the 0.5 s
        // needed, so time stops at 0, the first mesh shows and playback ends.
        Pulsar("btn_animacion");
        Assert.Equal(-1f, animado.GetComponent<Animation>()["apertura"].speed);
        Frames(40);
        Assert.Equal(0f, flip.CurrentTime);
        Assert.Equal("alembic_0", animado.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.False(animado.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void LaAnimacionSeDetieneJustoEnSuFinal()
    {
        AlembicController ac = Obj("alembic_animado").GetComponent<AlembicController>();
        Frames(1);
        FlipBookMeshArrayManual flip = ac.flipBookMesh;
        // 130 frames are about 2.17 s, past the 2 s end, yet both the flipbook time and the clip
        // time stop exactly at 2, on the fifth mesh.
        ac.StartAnimation();
        Frames(130);
        Assert.Equal(2f, flip.CurrentTime);
        Assert.Equal(2f, ac.animationComponent["apertura"].time);
        Assert.Equal("alembic_4", Obj("alembic_animado").GetComponent<MeshFilter>().sharedMesh.name);
        ac.StopAnimation();
        Assert.Equal(0f, flip.CurrentTime);
        Assert.Equal(0f, ac.animationComponent["apertura"].time);
        // Parada en el cero, el botón la vuelve a poner en marcha hacia delante.
        Pulsar("btn_animacion");
        Frames(30);
        Assert.Equal(0.5f, flip.CurrentTime, 4);
    }
}
