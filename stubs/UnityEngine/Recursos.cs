// Stand-in for the Unity engine (UnityEngine): Resources (loads, built-in fonts, loaded objects), TextAsset, and the plain
// JSON prefabs and materials and the images (as sprites) of src/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> integrados = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load<Object>(path); }
        /// <summary>
        /// Only the four formats listed below are read. An image loads only as a Sprite, so
        /// Load&lt;Texture2D&gt; of a png gives null here, whereas Unity returns the imported
        /// texture.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Recursos.Cargar(path, typeof(T)) as T; }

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
            return escena.Concat(Recursos.Cargados()).OfType<T>().Distinct().ToArray();
        }
    }

    internal static partial class Recursos
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Carpeta { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        internal static void Vaciar() { cache.Clear(); }
        internal static IEnumerable<Object> Cargados() { return cache.Values; }

        // Cada tipo de recurso se lee de su propio formato: <ruta>.prefab.json, <ruta>.mat.json, texto (.json), imagen (.png).
        static readonly (string ext, Type tipo, Func<string, Object> leer)[] formatos =
        {
            (".prefab.json", typeof(GameObject), f => LeerPrefab(JObject.Parse(File.ReadAllText(f)))),
            (".mat.json", typeof(Material), f => LeerMaterial(Path.GetFileName(f).Replace(".mat.json", ""), JObject.Parse(File.ReadAllText(f)))),
            (".json", typeof(TextAsset), f => new TextAsset(File.ReadAllText(f))),
            (".png", typeof(Sprite), f => LeerSprite(f)),
        };

        internal static Object Cargar(string path, Type tipo)
        {
            foreach (var (ext, t, leer) in formatos)
            {
                if (!tipo.IsAssignableFrom(t)) continue;
                string archivo = Path.Combine(Carpeta, path + ext);
                if (!File.Exists(archivo)) continue;
                string clave = t.Name + ":" + path;
                if (!cache.TryGetValue(clave, out Object o))
                {
                    o = leer(archivo);
                    o.name = Path.GetFileName(path);
                    cache[clave] = o;
                }
                return o;
            }
            return null;
        }

        static Material LeerMaterial(string nombre, JObject j)
        {
            Material m = new Material((Shader)null) { name = nombre };
            // A material file gives only its colour, with alpha 1 when the array has three values.
            // Its shader is always Standard, unlike a Unity material asset, which keeps its own
            // shader and every property.
            if (j["color"] is JArray c) m.color = new Color((float)c[0], (float)c[1], (float)c[2], c.Count > 3 ? (float)c[3] : 1f);
            return m;
        }

        // Una imagen de src/Resources como Sprite: toda la textura, con el pivote en el centro.
        static Sprite LeerSprite(string archivo)
        {
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(archivo));
            return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }

        internal static Vector3 V3(JToken t, Vector3 def)
        {
            return t is JArray a ? new Vector3((float)a[0], (float)a[1], (float)a[2]) : def;
        }

        // Un prefab es un recurso: sus objetos no están en la escena hasta que se instancian.
        internal static GameObject LeerPrefab(JObject j)
        {
            bool antes = Motor.creandoRecurso;
            Motor.creandoRecurso = true;
            try
            {
                List<(Component, JObject)> pendientes = new List<(Component, JObject)>();
                GameObject raiz = Crear(j, null, pendientes);
                foreach (var (c, datos) in pendientes) Rellenar(c, datos, raiz);
                return raiz;
            }
            finally { Motor.creandoRecurso = antes; }
        }

        static GameObject Crear(JObject j, Transform padre, List<(Component, JObject)> pendientes)
        {
            GameObject g = new GameObject((string)j["name"] ?? "GameObject");
            if (j["tag"] != null) g.tag = (string)j["tag"];
            if (j["active"] != null) g.activo = (bool)j["active"];
            if (padre != null) g.transform.SetParent(padre, false);
            g.transform.localPosition = V3(j["position"], Vector3.zero);
            g.transform.localEulerAngles = V3(j["rotation"], Vector3.zero);
            g.transform.localScale = V3(j["scale"], Vector3.one);
            foreach (JObject c in (j["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type tipo = BuscarTipo((string)c["type"]);
                if (tipo == null) throw new InvalidOperationException("Tipo de componente desconocido en el prefab: " + c["type"]);
                pendientes.Add((g.AddComponent(tipo), c));
            }
            foreach (JObject h in (j["children"] as JArray ?? new JArray()).Cast<JObject>()) Crear(h, g.transform, pendientes);
            return g;
        }

        internal static Type BuscarTipo(string nombre) { return BuscarTipoCualquiera(nombre, typeof(Component)); }
        internal static Type BuscarTipoCualquiera(string nombre, Type baseTipo = null)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetTypes().FirstOrDefault(x => (x.FullName == nombre || x.Name == nombre) && (baseTipo == null || baseTipo.IsAssignableFrom(x)));
                if (t != null) return t;
            }
            return null;
        }

        // Un campo GameObject o componente nombra una ruta dentro del prefab ("" es la raíz).
        static void Rellenar(Component c, JObject datos, GameObject raiz)
        {
            foreach (JProperty p in datos.Properties().Where(p => p.Name != "type"))
            {
                FieldInfo f = c.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) throw new InvalidOperationException("Campo desconocido en el prefab: " + c.GetType().Name + "." + p.Name);
                object valor;
                if (typeof(GameObject).IsAssignableFrom(f.FieldType) || typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    string ruta = (string)p.Value;
                    Transform t = ruta == null ? null : ruta == "" ? raiz.transform : raiz.transform.Find(ruta);
                    valor = t == null ? null : f.FieldType == typeof(GameObject) ? (object)t.gameObject : t.GetComponent(f.FieldType);
                }
                else if (typeof(Object).IsAssignableFrom(f.FieldType)) valor = Cargar((string)p.Value, f.FieldType);
                else valor = p.Value.ToObject(f.FieldType);
                f.SetValue(c, valor);
            }
        }
    }
}
