// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        string nombre = "";
        internal bool destruido;
        internal bool porDestruir;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : nombre; }
            set { if (this is Component c && c.go != null) c.go.name = value; else nombre = value; }
        }
        /// <summary>
        /// This gives the short type name, as in "Cube (GameObject)". Unity uses the full type
        /// name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool Vivo(Object o) { return !ReferenceEquals(o, null) && !o.destruido; }
        public static bool operator ==(Object x, Object y)
        {
            bool vx = Vivo(x), vy = Vivo(y);
            if (!vx || !vy) return vx == vy;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return Vivo(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !Vivo(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { if (Vivo(obj)) Motor.Destruir(obj, false); }
        public static void DestroyImmediate(Object obj) { if (Vivo(obj)) Motor.Destruir(obj, true); }
        /// <summary>
        /// The body is empty here. In Unity it keeps the object alive when another scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original, Transform parent) { return Clonador.Instanciar(original, parent, false); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clonador.Instanciar(original, null, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clonador.Instanciar(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clonador.Instanciar(original, parent, worldPositionStays); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Only components are searched, so asking for GameObject finds nothing here. Unity returns
        /// the active game objects for that type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object { return Motor.ComponentesActivos().OfType<T>().ToArray(); }
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object { return FindObjectsOfType<T>(); }
        public static T FindAnyObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }
    }

    public enum FindObjectsSortMode { None = 0 }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> componentes = new List<Component>();
        internal bool activo = true;
        internal bool enEscena;
        string etiqueta = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            enEscena = !Motor.creandoRecurso;
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Agregar(t, false);
            if (enEscena) Motor.Registrar(this);
            foreach (Type tipo in components) if (tipo != typeof(RectTransform) && tipo != typeof(Transform)) AddComponent(tipo);
        }

        public Transform transform { get { return (Transform)componentes[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored as a tag here. Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return etiqueta; } set { etiqueta = value; } }
        /// <summary>
        /// Any value is kept here. Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activo; } }
        public bool activeInHierarchy { get { return activo && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string tag) { return etiqueta == tag; }

        public void SetActive(bool value)
        {
            if (activo == value) return;
            bool antes = activeInHierarchy;
            activo = value;
            if (antes != activeInHierarchy) Motor.CambioDeActividad(this, activeInHierarchy);
        }

        internal Component Agregar(Component c, bool despertar)
        {
            c.go = this;
            componentes.Add(c);
            if (despertar && enEscena && activeInHierarchy) Motor.Despertar(c);
            return c;
        }

        public Component AddComponent(Type tipo)
        {
            if (tipo == typeof(RectTransform) && !(transform is RectTransform))
            {
                RectTransform rt = new RectTransform();
                rt.go = this;
                rt.CopiarDe(transform);
                componentes[0] = rt;
                return rt;
            }
            foreach (RequireComponentAttribute r in tipo.GetCustomAttributes(typeof(RequireComponentAttribute), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            return Agregar((Component)Activator.CreateInstance(tipo, true), true);
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return componentes.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type tipo) { return componentes.FirstOrDefault(tipo.IsInstanceOfType); }
        public T[] GetComponents<T>() { return componentes.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> lista = new List<T>();
            Recorrer(this, includeInactive, lista);
            return lista.ToArray();
        }
        static void Recorrer<T>(GameObject g, bool inactivos, List<T> lista)
        {
            if (!inactivos && !g.activeInHierarchy) return;
            lista.AddRange(g.componentes.OfType<T>());
            foreach (Transform h in g.transform.hijos.ToList()) Recorrer(h.gameObject, inactivos, lista);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string[] partes = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject r in Motor.ObjetosActivos().Where(g => g.name == partes[0] && (!name.StartsWith("/") || g.transform.parent == null)))
                {
                    Transform t = r.transform.Find(partes[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Motor.ObjetosActivos().FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Motor.ObjetosActivos().Where(g => g.tag == tag).ToArray(); }
    }

    public partial class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.CompareTag(tag); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type tipo) { return go.GetComponent(tipo); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public partial class Behaviour : Component
    {
        bool habilitado = true;
        public bool enabled
        {
            get { return habilitado; }
            set
            {
                if (habilitado == value) return;
                habilitado = value;
                if (go != null && go.enEscena && go.activeInHierarchy && !destruido) Motor.Llamar(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The coroutine starts even when the game object is inactive. In that case Unity logs an
        /// error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Motor.IniciarCorrutina(this, routine); }
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> pila = new Stack<IEnumerator>();
        internal MonoBehaviour duenio;
        internal object esperando;
        internal bool terminada;
        internal int frame;
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
