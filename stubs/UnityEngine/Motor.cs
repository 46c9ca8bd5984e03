// Stand-in for the Unity engine (UnityEngine): the player loop (scene, lifecycle messages, coroutines, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("host")]
[assembly: InternalsVisibleTo("Program.Tests")]
[assembly: InternalsVisibleTo("RestClient")]
[assembly: InternalsVisibleTo("GLTFUtility")]

namespace UnityEngine
{
    internal static partial class Motor
    {
        static readonly List<GameObject> objetos = new List<GameObject>();
        static readonly List<Coroutine> corrutinas = new List<Coroutine>();
        static readonly List<Object> porDestruir = new List<Object>();
        static readonly HashSet<Component> despiertos = new HashSet<Component>();
        static readonly HashSet<Component> iniciados = new HashSet<Component>();
        internal static bool creandoRecurso;
        internal static bool cargando;

        // Vacía la escena (la arranca de nuevo el host o una prueba).
        internal static void Reiniciar()
        {
            objetos.Clear(); corrutinas.Clear(); porDestruir.Clear(); despiertos.Clear(); iniciados.Clear();
            Time.frameCount = 0; Time.time = 0f;
            Input.Reiniciar();
            Recursos.Vaciar();
        }

        internal static void Registrar(GameObject g) { objetos.Add(g); }
        internal static int IndiceRaiz(Transform t) { return objetos.Where(g => g.transform.parent == null).ToList().IndexOf(t.gameObject); }
        internal static IEnumerable<GameObject> ObjetosActivos() { return objetos.Where(g => !g.destruido && g.activeInHierarchy).ToList(); }
        internal static IEnumerable<GameObject> Todos() { return objetos.Where(g => !g.destruido).ToList(); }
        internal static IEnumerable<Component> ComponentesActivos()
        {
            return ObjetosActivos().SelectMany(g => g.componentes.ToList()).Where(c => !(c is Behaviour b) || b.enabled);
        }

        // Los mensajes de Unity (Awake, Start, Update...) se buscan también entre los métodos privados.
        static readonly Dictionary<(Type, string), MethodInfo> metodos = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Metodo(Type tipo, string nombre)
        {
            if (metodos.TryGetValue((tipo, nombre), out MethodInfo m)) return m;
            for (Type t = tipo; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(nombre, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return metodos[(tipo, nombre)] = m;
        }

        internal static void Llamar(Component c, string nombre)
        {
            MethodInfo m = Metodo(c.GetType(), nombre);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) IniciarCorrutina(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Despertar(Component c)
        {
            if (cargando || c.destruido) return;
            if (despiertos.Add(c)) Llamar(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destruido) Llamar(c, "OnEnable");
        }

        // La escena montada por el host se despierta entera, como la carga de una escena de Unity.
        internal static void DespertarEscena()
        {
            cargando = false;
            foreach (GameObject g in ObjetosActivos()) foreach (Component c in g.componentes.ToList()) Despertar(c);
        }

        internal static void CambioDeActividad(GameObject g, bool activo)
        {
            foreach (Component c in g.GetComponentsInChildren<Component>(true))
            {
                // When deactivating, every enabled behaviour below gets OnDisable, even one on a
                // descendant that was already inactive. Unity sends OnDisable only to behaviours
                // that were active and enabled until then.
                if (!c.go.activeInHierarchy && activo) continue;
                if (activo) Despertar(c);
                else if (c is Behaviour b && b.enabled)
                {
                    Llamar(c, "OnDisable");
                    if (c is MonoBehaviour mb) DetenerCorrutinas(mb);
                }
            }
        }

        internal static void Frame()
        {
            // Lo hecho entre frames (un clic, una orden) cuenta como hecho al final del anterior, como sus corrutinas.
            FinDeFrame();
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (Component c in ComponentesActivos()) if (!iniciados.Contains(c) && despiertos.Contains(c)) { iniciados.Add(c); Llamar(c, "Start"); }
            foreach (Component c in ComponentesActivos()) if (iniciados.Contains(c) && !c.destruido) Llamar(c, "Update");
            foreach (Coroutine co in corrutinas.ToList()) if (co.frame != Time.frameCount && !co.terminada && (co.esperando == null || Listo(co.esperando))) Avanzar(co);
            corrutinas.RemoveAll(co => co.terminada);
            foreach (Component c in ComponentesActivos()) if (iniciados.Contains(c) && !c.destruido) Llamar(c, "LateUpdate");
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, once for
            // each GUI event such as layout and repaint.
            foreach (Component c in ComponentesActivos()) if (iniciados.Contains(c) && !c.destruido) Llamar(c, "OnGUI");
            FinDeFrame();
            Input.FinDeFrame();
        }

        internal static void FinDeFrame()
        {
            while (porDestruir.Count > 0)
            {
                Object o = porDestruir[0];
                porDestruir.RemoveAt(0);
                DestruirAhora(o);
            }
        }

        internal static Coroutine IniciarCorrutina(MonoBehaviour duenio, IEnumerator rutina)
        {
            Coroutine co = new Coroutine { duenio = duenio };
            co.pila.Push(rutina);
            Avanzar(co);
            if (!co.terminada) corrutinas.Add(co);
            return co;
        }

        internal static void DetenerCorrutinas(MonoBehaviour mb)
        {
            foreach (Coroutine co in corrutinas.Where(c => c.duenio == (object)mb)) co.terminada = true;
        }

        static bool Listo(object espera)
        {
            if (espera is Coroutine c) return c.terminada;
            if (espera is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        // Avanza la corrutina hasta su siguiente espera; un IEnumerator devuelto se ejecuta anidado.
        static void Avanzar(Coroutine co)
        {
            co.esperando = null;
            co.frame = Time.frameCount;
            while (!co.terminada && co.pila.Count > 0)
            {
                if (co.duenio.destruido) { co.terminada = true; break; }
                IEnumerator e = co.pila.Peek();
                bool sigue;
                try { sigue = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.terminada = true; break; }
                if (!sigue) { co.pila.Pop(); continue; }
                object actual = e.Current;
                if (actual is IEnumerator anidado && !(actual is CustomYieldInstruction)) { co.pila.Push(anidado); continue; }
                co.esperando = actual;
                return;
            }
            co.terminada = true;
        }

        internal static void Destruir(Object o, bool ahora)
        {
            if (ahora) { DestruirAhora(o); return; }
            if (o.porDestruir) return;
            o.porDestruir = true;
            porDestruir.Add(o);
        }

        /// <summary>
        /// Destroying a Transform takes its whole GameObject down with it here. Unity refuses to
        /// destroy a Transform component and only logs an error.
        /// </summary>
        static void DestruirAhora(Object o)
        {
            if (o.destruido) return;
            if (o is GameObject g)
            {
                foreach (Transform h in g.transform.hijos.ToList()) DestruirAhora(h.gameObject);
                bool activo = g.activeInHierarchy;
                foreach (Component c in g.componentes.ToList()) Desmontar(c, activo);
                g.transform.padre?.hijos.Remove(g.transform);
                g.destruido = true;
                objetos.Remove(g);
            }
            else if (o is Transform t) DestruirAhora(t.gameObject);
            else if (o is Component c)
            {
                Desmontar(c, c.go != null && c.go.activeInHierarchy);
                c.go?.componentes.Remove(c);
            }
            else o.destruido = true;
        }

        // Un componente que se destruye: OnDisable si estaba activo y habilitado, OnDestroy si despertó.
        static void Desmontar(Component c, bool activo)
        {
            if (activo && c is Behaviour b && b.enabled && despiertos.Contains(c)) Llamar(c, "OnDisable");
            if (despiertos.Contains(c)) Llamar(c, "OnDestroy");
            c.destruido = true;
        }
    }
}
