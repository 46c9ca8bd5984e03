// Stand-in for the Unity engine (UnityEngine): Renderer.bounds, SkinnedMeshRenderer, BoxCollider's box,
// GameObject.CreatePrimitive, and the Resources lookups of sprites (image files in src/Resources), built-in
// fonts and loaded objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public partial class Renderer
    {
        // La caja en el mundo de las 8 esquinas de la caja local de su malla (la del sprite en un SpriteRenderer, a
        // 100 píxeles por unidad); sin malla, una caja vacía en su posición.
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (this is SpriteRenderer sr) { if (sr.sprite == null) return new Bounds(transform.position, Vector3.zero); local = sr.CajaSprite(); }
                else
                {
                    Mesh m = this is SkinnedMeshRenderer smr ? smr.sharedMesh : GetComponent<MeshFilter>()?.sharedMesh;
                    if (m == null) return new Bounds(transform.position, Vector3.zero);
                    local = m.bounds;
                }
                Matrix4x4 a = localToWorldMatrix;
                Bounds b = new Bounds(a.MultiplyPoint3x4(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(a.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public sealed partial class SpriteRenderer
    {
        internal Bounds CajaSprite()
        {
            Rect r = sprite.rect;
            Vector2 piv = sprite.pivot;
            return new Bounds(new Vector3(r.width / 2f - piv.x, r.height / 2f - piv.y, 0f) / 100f, new Vector3(r.width, r.height, 0f) / 100f);
        }
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial class Collider
    {
        public bool isTrigger { get; set; }
    }

    public sealed partial class BoxCollider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public sealed partial class GameObject
    {
        // Un cubo de lado 1 (24 vértices, una cara de 4 por lado) o un quad de 1 x 1 en el plano XY, centrados, con su
        // MeshFilter, MeshRenderer y collider.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            if (type != PrimitiveType.Cube && type != PrimitiveType.Quad) throw new NotSupportedException("El sustituto solo hace cubos y quads: " + type);
            GameObject g = new GameObject(type.ToString());
            Mesh m = new Mesh { name = type.ToString() };
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            Vector3[] normales = type == PrimitiveType.Cube
                ? new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back }
                : new[] { Vector3.back };
            foreach (Vector3 n in normales)
            {
                // Dos ejes de la cara con los que sus vértices van en el sentido de las agujas del reloj vistos de frente.
                Vector3 u = Mathf.Abs(n.y) > 0.5f ? Vector3.right : Vector3.up;
                Vector3 w = Vector3.Cross(n, u);
                Vector3 c = type == PrimitiveType.Cube ? n * 0.5f : Vector3.zero;
                int b0 = v.Count;
                v.AddRange(new[] { c - u * 0.5f - w * 0.5f, c + u * 0.5f - w * 0.5f, c + u * 0.5f + w * 0.5f, c - u * 0.5f + w * 0.5f });
                t.AddRange(new[] { b0, b0 + 1, b0 + 2, b0, b0 + 2, b0 + 3 });
            }
            m.vertices = v.ToArray();
            m.triangles = t.ToArray();
            m.RecalculateNormals();
            g.AddComponent<MeshFilter>().sharedMesh = m;
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            if (type == PrimitiveType.Cube) g.AddComponent<BoxCollider>();
            else g.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f);
            return g;
        }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> integrados = new Dictionary<string, Object>();

        // Las fuentes integradas del motor (LegacyRuntime.ttf): una por nombre.
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Font) || !path.EndsWith(".ttf")) throw new ArgumentException("The resource " + path + " could not be loaded from the resource file!");
            if (!integrados.TryGetValue(path, out Object o)) integrados[path] = o = new Font(Path.GetFileNameWithoutExtension(path));
            return (T)o;
        }

        // Lo cargado: los objetos y componentes de la escena (también inactivos) y los recursos ya leídos.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            IEnumerable<Object> escena = Motor.Todos().SelectMany(g => new Object[] { g }.Concat(g.componentes));
            return escena.Concat(Recursos.Cargados()).Concat(integrados.Values).OfType<T>().Distinct().ToArray();
        }
    }

    internal static partial class Recursos
    {
        internal static IEnumerable<Object> Cargados() { return cache.Values; }

        // Una imagen de src/Resources como Sprite: toda la textura, con el pivote en el centro.
        static Sprite LeerSprite(string archivo)
        {
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(archivo));
            return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
