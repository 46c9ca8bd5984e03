// Stand-in for the Unity engine (UnityEngine): renderers, materials (with SetFloat), textures and cameras. There is no
// renderer: these hold the state the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, one per call. Unity returns null for a name it does
        /// not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public partial class Material : Object
    {
        public Material(Shader shader) { this.shader = shader ?? Shader.Find("Standard"); }
        /// <summary>
        /// The values set with SetFloat are not copied here, whereas Unity's copy constructor
        /// carries over every property of the source material.
        /// </summary>
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 2000;
        internal readonly Dictionary<string, float> flotantes = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { flotantes[name] = value; }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // Cámara del dispositivo: no hay ninguna, solo se guarda si reproduce o está en pausa.
    public sealed partial class WebCamTexture : Texture
    {
        public WebCamTexture() { width = 16; height = 16; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
    }

    public partial class Renderer : Component
    {
        Material[] compartidos = new Material[0];
        bool propios;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get { return compartidos.FirstOrDefault(); }
            set { compartidos = new[] { value }; propios = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])compartidos.Clone(); } set { compartidos = (Material[])value.Clone(); propios = false; } }
        // Como en Unity, leer material crea una copia propia de este renderer.
        public Material material
        {
            get { Propios(); return compartidos.FirstOrDefault(); }
            set { compartidos = new[] { value }; propios = true; }
        }
        public Material[] materials
        {
            get { Propios(); return (Material[])compartidos.Clone(); }
            set { compartidos = (Material[])value.Clone(); propios = true; }
        }
        void Propios()
        {
            if (propios) return;
            if (compartidos.Length == 0) compartidos = new[] { new Material((Shader)null) };
            compartidos = compartidos.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            propios = true;
        }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
    }

    public partial class MeshRenderer : Renderer { }

    public sealed partial class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public sealed partial class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// This is worked out once, when the camera is created. Unity keeps recomputing the aspect
        /// from the screen until a script sets it.
        /// </summary>
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
    }
}
