using System;
using System.IO;
using System.Linq;
using SharpGLTF.Schema2;
using Siccity.GLTFUtility;
using UnityEngine;
using Xunit;
using Animation = UnityEngine.Animation;

// Clips legacy importados del glTF y reproducidos por Animation, como los montan las cubiertas animadas y la Galaxy.
public class AnimacionTests : Prueba
{
    static string Modelo(string ruta) { return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/Servidor/contenido", ruta)); }

    static AnimationClip[] Importar(string ruta, out GameObject glb)
    {
        ImportSettings ajustes = new ImportSettings();
        ajustes.animationSettings.useLegacyClips = true;
        glb = Importer.LoadFromFile(Modelo(ruta), ajustes, out AnimationClip[] clips, Format.AUTO);
        return clips;
    }

    // Claves de traslación del nodo en el archivo, con la x negada como en la importación.
    static (float t, Vector3 v)[] Claves(string ruta, string nodo)
    {
        AnimationChannel canal = ModelRoot.Load(Modelo(ruta)).LogicalAnimations[0].Channels.First(c => c.TargetNode.Name == nodo);
        return canal.GetTranslationSampler().GetLinearKeys().Select(k => (k.Item1, new Vector3(-k.Item2.X, k.Item2.Y, k.Item2.Z))).ToArray();
    }

    [Fact]
    public void ElClipPrincipalMueveLosPanelesAlMuestrearYAlReproducir()
    {
        AnimationClip[] clips = Importar("hibrido/panel_animado_centro_8.glb", out GameObject glb);
        var claves = Claves("hibrido/panel_animado_centro_8.glb", "panel_3");
        Assert.Equal("Principal", clips[0].name);
        Assert.Equal(claves[^1].t, clips[0].length);
        Animation anim = glb.AddComponent<Animation>();
        clips[0].wrapMode = WrapMode.Once;
        anim.AddClip(clips[0], "Principal");
        anim.clip = anim.GetClip("Principal");
        anim.playAutomatically = false;
        Transform panel = glb.transform.Find("panel_3");

        AnimationState estado = anim["Principal"];
        estado.enabled = true;
        estado.weight = 1f;
        estado.normalizedTime = 0.5f;
        anim.Sample();
        Cerca(Vector3.Lerp(claves[0].v, claves[^1].v, 0.5f), panel.localPosition);
        estado.normalizedTime = 0f;
        anim.Sample();
        estado.enabled = false;
        Cerca(claves[0].v, panel.localPosition);

        anim.Play();
        Frames(45);
        Assert.True(anim.IsPlaying("Principal"));
        Cerca(Vector3.Lerp(claves[0].v, claves[^1].v, estado.time / estado.length), panel.localPosition);
        Frames(60);
        Assert.False(anim.isPlaying);
        Cerca(claves[^1].v, panel.localPosition);
    }

    // Con velocidad negativa desde el final, las lamas anidadas (lamas_1/lama_3) vuelven a la pose inicial.
    [Fact]
    public void PrincipalDosHaciaAtrasDevuelveLasLamas()
    {
        AnimationClip[] clips = Importar("cubiertas/syvitrogalaxy.glb", out GameObject glb);
        var claves = Claves("cubiertas/syvitrogalaxy.glb", "lama_3");
        Animation anim = glb.AddComponent<Animation>();
        anim.AddClip(clips[0], clips[0].name);
        AnimationState estado = anim["Principal 2"];
        estado.speed = -1f;
        estado.normalizedTime = 1f;
        anim.Play("Principal 2");
        Transform lama = glb.transform.Find("lamas_1/lama_3");
        Frames(1);
        Assert.True(estado.normalizedTime < 1f && anim.IsPlaying("Principal 2"));
        Cerca(Vector3.Lerp(claves[1].v, claves[2].v, (estado.time - claves[1].t) / (claves[2].t - claves[1].t)), lama.localPosition);
        Frames(130);
        Assert.False(anim.IsPlaying("Principal 2"));
        Cerca(claves[0].v, lama.localPosition);
    }
}
