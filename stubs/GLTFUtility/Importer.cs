// Stand-in for GLTFUtility (Siccity.GLTFUtility): Importer.LoadFromFile reads a .glb or .gltf with SharpGLTF and
// builds the scene objects: one GameObject per node, MeshFilter/MeshRenderer for meshes, legacy AnimationClips.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpGLTF.Schema2;
using UnityEngine;
using GAnimation = SharpGLTF.Schema2.Animation;
using GMaterial = SharpGLTF.Schema2.Material;
using GMesh = SharpGLTF.Schema2.Mesh;
using Material = UnityEngine.Material;
using Mesh = UnityEngine.Mesh;

namespace Siccity.GLTFUtility
{
    public enum Format { AUTO, GLTF, GLB }

    public class AnimationSettings
    {
        public bool useLegacyClips;
    }

    public class ImportSettings
    {
        public AnimationSettings animationSettings = new AnimationSettings();
    }

    public static class Importer
    {
        static Material porDefecto;

        public static GameObject LoadFromFile(string filepath, Format format = Format.AUTO)
        {
            AnimationClip[] animations;
            return LoadFromFile(filepath, new ImportSettings(), out animations, format);
        }

        public static GameObject LoadFromFile(string filepath, ImportSettings importSettings, out AnimationClip[] animations, Format format = Format.AUTO)
        {
            animations = new AnimationClip[0];
            if (format == Format.AUTO)
            {
                string ext = Path.GetExtension(filepath).ToLowerInvariant();
                if (ext == ".glb") format = Format.GLB;
                else if (ext == ".gltf") format = Format.GLTF;
                else { Debug.Log("Unknown file extension " + ext); return null; }
            }
            ModelRoot modelo;
            if (format == Format.GLB) using (FileStream f = File.OpenRead(filepath)) modelo = ModelRoot.ReadGLB(f);
            else modelo = ModelRoot.Load(filepath);

            Dictionary<GMaterial, Material> materiales = new Dictionary<GMaterial, Material>();
            Dictionary<Node, Transform> nodos = new Dictionary<Node, Transform>();
            List<GameObject> raices = (modelo.DefaultScene ?? modelo.LogicalScenes.First()).VisualChildren.Select(n => Nodo(n, null, materiales, nodos)).ToList();
            GameObject raiz = raices.Count == 1 ? raices[0] : new GameObject("Root");
            if (raices.Count != 1) foreach (GameObject r in raices) r.transform.SetParent(raiz.transform, false);

            animations = modelo.LogicalAnimations.Select(a => Clip(a, raiz.transform, nodos, importSettings.animationSettings.useLegacyClips)).ToArray();
            return raiz;
        }

        // Una curva por componente de cada canal, por la ruta del nodo bajo la raíz y con los ejes convertidos como
        // los nodos. Las claves escalonadas o cúbicas se toman como lineales (de las cúbicas, solo el valor).
        static AnimationClip Clip(GAnimation a, Transform raiz, Dictionary<Node, Transform> nodos, bool legacy)
        {
            AnimationClip clip = new AnimationClip { name = string.IsNullOrEmpty(a.Name) ? "animation" + a.LogicalIndex : a.Name, legacy = legacy };
            foreach (AnimationChannel c in a.Channels)
            {
                if (c.TargetNode == null || !nodos.TryGetValue(c.TargetNode, out Transform t)) continue;
                string ruta = "";
                for (; t != raiz; t = t.parent) ruta = ruta == "" ? t.name : t.name + "/" + ruta;
                if (c.TargetNodePath == PropertyPath.translation)
                    Curvas(clip, ruta, "localPosition", Claves(c.GetTranslationSampler()).Select(k => (k.Item1, new[] { -k.Item2.X, k.Item2.Y, k.Item2.Z })));
                else if (c.TargetNodePath == PropertyPath.rotation)
                    Curvas(clip, ruta, "localRotation", Claves(c.GetRotationSampler()).Select(k => (k.Item1, new[] { k.Item2.X, -k.Item2.Y, -k.Item2.Z, k.Item2.W })));
                else if (c.TargetNodePath == PropertyPath.scale)
                    Curvas(clip, ruta, "localScale", Claves(c.GetScaleSampler()).Select(k => (k.Item1, new[] { k.Item2.X, k.Item2.Y, k.Item2.Z })));
            }
            return clip;
        }

        static IEnumerable<(float, T)> Claves<T>(IAnimationSampler<T> s)
        {
            if (s.InterpolationMode == AnimationInterpolationMode.CUBICSPLINE) return s.GetCubicKeys().Select(k => (k.Item1, k.Item2.Item2));
            return s.GetLinearKeys();
        }

        static void Curvas(AnimationClip clip, string ruta, string propiedad, IEnumerable<(float t, float[] v)> claves)
        {
            List<(float t, float[] v)> lista = claves.ToList();
            for (int i = 0; i < lista[0].v.Length; i++)
                clip.SetCurve(ruta, typeof(Transform), propiedad + "." + "xyzw"[i], new AnimationCurve(lista.Select(k => (k.t, k.v[i]))));
        }

        // glTF es dextrógiro y Unity levógiro: se niega la x de las posiciones y, con ella, y y z de los giros.
        static GameObject Nodo(Node n, Transform padre, Dictionary<GMaterial, Material> materiales, Dictionary<Node, Transform> nodos)
        {
            GameObject g = new GameObject(string.IsNullOrEmpty(n.Name) ? "node" + n.LogicalIndex : n.Name);
            nodos[n] = g.transform;
            if (padre != null) g.transform.SetParent(padre, false);
            System.Numerics.Matrix4x4.Decompose(n.LocalMatrix, out System.Numerics.Vector3 s, out System.Numerics.Quaternion r, out System.Numerics.Vector3 t);
            g.transform.localPosition = new Vector3(-t.X, t.Y, t.Z);
            g.transform.localRotation = new UnityEngine.Quaternion(r.X, -r.Y, -r.Z, r.W);
            g.transform.localScale = new Vector3(s.X, s.Y, s.Z);
            if (n.Mesh != null) Malla(g, n.Mesh, materiales);
            foreach (Node h in n.VisualChildren) Nodo(h, g.transform, materiales, nodos);
            return g;
        }

        // Las primitivas se juntan en una malla; el renderer lleva un material por primitiva.
        static void Malla(GameObject g, GMesh malla, Dictionary<GMaterial, Material> materiales)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<int> triangulos = new List<int>();
            List<Material> mats = new List<Material>();
            foreach (MeshPrimitive p in malla.Primitives)
            {
                int base0 = vertices.Count;
                var posiciones = p.GetVertexAccessor("POSITION").AsVector3Array();
                vertices.AddRange(posiciones.Select(v => new Vector3(-v.X, v.Y, v.Z)));
                Accessor coords = p.GetVertexAccessor("TEXCOORD_0");
                if (coords != null) uv.AddRange(coords.AsVector2Array().Select(c => new Vector2(c.X, 1f - c.Y)));
                else uv.AddRange(Enumerable.Repeat(Vector2.zero, posiciones.Count));
                // Al negar la x se invierte el sentido de giro de cada triángulo.
                foreach (var (a, b, c) in p.GetTriangleIndices()) triangulos.AddRange(new[] { base0 + a, base0 + c, base0 + b });
                mats.Add(Material(p.Material, materiales));
            }
            // Only positions, the first UV set and triangle indices reach the mesh here;
            // GLTFUtility also imports normals, skin weights and blend shapes.
            Mesh m = new Mesh { name = malla.Name ?? g.name };
            m.vertices = vertices.ToArray();
            m.uv = uv.ToArray();
            m.triangles = triangulos.ToArray();
            g.AddComponent<MeshFilter>().sharedMesh = m;
            g.AddComponent<MeshRenderer>().sharedMaterials = mats.ToArray();
        }

        // Un material nuevo por material del archivo; las primitivas sin material comparten el de por defecto.
        static Material Material(GMaterial gm, Dictionary<GMaterial, Material> materiales)
        {
            if (gm == null) return porDefecto = porDefecto ?? new Material(Shader.Find("GLTFUtility/Standard (Metallic)")) { name = "Default" };
            if (materiales.TryGetValue(gm, out Material m)) return m;
            // Only the blend mode and the base colour factor carry over in this stub, whereas
            // GLTFUtility also loads textures and metallic and roughness values.
            string shader = gm.Alpha == AlphaMode.BLEND ? "GLTFUtility/Standard Transparent (Metallic)" : "GLTFUtility/Standard (Metallic)";
            System.Numerics.Vector4 c = gm.FindChannel("BaseColor")?.Color ?? System.Numerics.Vector4.One;
            return materiales[gm] = new Material(Shader.Find(shader)) { name = gm.Name ?? "material", color = new Color(c.X, c.Y, c.Z, c.W) };
        }
    }
}
