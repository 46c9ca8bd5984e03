// La puesta en marcha: hace lo que haría el reproductor de Unity. Monta la escena, corre los frames y
// lee las órdenes del usuario (de un archivo o de la entrada estándar), una por línea.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Programa
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            // Subscribed before Construir, so messages logged while the scene is built and woken
            // also reach the console.
            Application.logMessageReceived += Consola.Imprimir;
            Escena.Construir();
            TextReader entrada = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string linea;
            while ((linea = entrada.ReadLine()) != null)
            {
                // Blank lines and lines whose first non-space character is # are skipped and not
                // echoed.
                if (linea.Trim() == "" || linea.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + linea.Trim());
                // A failing order only prints an error and the loop goes on with the next line.
                // Methods run through reflection throw TargetInvocationException, so the inner
                // exception's message is shown instead.
                try { Consola.Ejecutar(linea); }
                catch (Exception ex) { Console.WriteLine("[error] " + (ex is TargetInvocationException t ? t.InnerException : ex).Message); }
            }
            return 0;
        }
    }

    public static partial class Consola
    {
        /// <summary>
        /// A plain Log gets no mark and Warning gets "[aviso] ". Every other type (Error, Assert,
        /// Exception) gets "[error] ". The stack trace is not printed.
        /// </summary>
        public static void Imprimir(string texto, string pila, LogType tipo)
        {
            string marca = tipo == LogType.Log ? "" : tipo == LogType.Warning ? "[aviso] " : "[error] ";
            Console.WriteLine(marca + texto);
        }

        /// <summary>
        /// Splits at whitespace outside double quotes and drops the quotes. For example, type campo
        /// "hola mundo" gives [type, campo, hola mundo]. A quote always starts a part, so "" yields
        /// an empty argument. An unclosed quote keeps the rest of the line in one part.
        /// </summary>
        public static List<string> Partir(string linea)
        {
            List<string> partes = new List<string>();
            StringBuilder actual = null;
            bool comillas = false;
            foreach (char c in linea.Trim())
            {
                if (c == '"') { comillas = !comillas; actual = actual ?? new StringBuilder(); continue; }
                if (char.IsWhiteSpace(c) && !comillas) { if (actual != null) partes.Add(actual.ToString()); actual = null; continue; }
                (actual = actual ?? new StringBuilder()).Append(c);
            }
            if (actual != null) partes.Add(actual.ToString());
            return partes;
        }

        // Ejecuta una orden; lo que escribe va a la consola.
        public static void Ejecutar(string linea)
        {
            List<string> a = Partir(linea);
            // Main never passes a blank line, so a[0] exists. A missing argument further on
            // surfaces as an index error that Main prints.
            switch (a[0])
            {
                case "frames":
                    int n = int.Parse(a[1]);
                    for (int i = 0; i < n; i++)
                    {
                        Stopwatch reloj = Stopwatch.StartNew();
                        Motor.Frame();
                        // Pads each frame to about 1000/60 ≈ 16.67 ms. A 5 ms frame gives resto =
                        // (int)11.67 = 11, so it sleeps 11 ms. Frames of 17 ms or more do not
                        // sleep.
                        int resto = (int)(1000 / 60.0 - reloj.Elapsed.TotalMilliseconds);
                        if (resto > 0) System.Threading.Thread.Sleep(resto);
                    }
                    break;
                case "call":
                    Llamar(a[1], a[2], a.Skip(3).ToArray());
                    break;
                case "click":
                    // Componente also matches a component whose base type is named Button. The
                    // button is selected before onClick runs, so handlers that read the current
                    // selection see it; with no EventSystem the selection is skipped.
                    Button b = Componente(Objeto(a[1]), "Button") as Button;
                    EventSystem.current?.SetSelectedGameObject(b.gameObject);
                    if (b.interactable) b.onClick.Invoke();
                    break;
                case "pref":
                    // pref with no value stores an empty string.
                    PlayerPrefs.SetString(a[1], a.Count > 2 ? a[2] : "");
                    break;
                case "tree":
                    // With a name, prints only that object's subtree; otherwise it prints every
                    // object without a parent.
                    IEnumerable<GameObject> raices = a.Count > 1 ? new[] { Objeto(a[1]) } : Motor.Todos().Where(g => g.transform.parent == null);
                    foreach (GameObject g in raices) Arbol(g.transform, 0);
                    break;
                case "get":
                    // a[2] has the form Component.member, for example Slider.value; only the first
                    // two pieces are used.
                    string[] cm = a[2].Split('.');
                    object c = Componente(Objeto(a[1]), cm[0]);
                    Console.WriteLine(a[1] + " " + a[2] + " = " + Texto(Miembro(c.GetType(), cm[1], c)));
                    break;
                default:
                    // Each part's handler sets hecho when it recognises a[0]. All three are called
                    // in turn.
                    bool hecho = false;
                    OrdenesSolar(a, ref hecho);
                    OrdenesHibrida(a, ref hecho);
                    OrdenesRealidad(a, ref hecho);
                    if (!hecho) throw new ArgumentException("orden desconocida: " + a[0]);
                    break;
            }
        }

        // Las órdenes que solo necesita una parte están en su propio archivo (Consola.<Parte>.cs).
        static partial void OrdenesSolar(List<string> a, ref bool hecho);
        static partial void OrdenesHibrida(List<string> a, ref bool hecho);
        static partial void OrdenesRealidad(List<string> a, ref bool hecho);

        public static GameObject Objeto(string nombre)
        {
            GameObject g = GameObject.Find(nombre) ?? Motor.Todos().FirstOrDefault(o => o.name == nombre);
            if (g == null) throw new ArgumentException("no hay ningún objeto " + nombre);
            return g;
        }

        public static Component Componente(GameObject g, string tipo)
        {
            // The first component whose type name, or whose direct base type name, equals tipo is
            // returned.
            Component c = g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == tipo || x.GetType().BaseType?.Name == tipo);
            if (c == null) throw new ArgumentException(g.name + " no tiene " + tipo);
            return c;
        }

        /// <summary>
        /// Fields are looked up before properties, public or not, instance or static.
        /// </summary>
        static object Miembro(Type t, string nombre, object obj)
        {
            const BindingFlags f = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo campo = t.GetField(nombre, f);
            if (campo != null) return campo.GetValue(obj);
            PropertyInfo p = t.GetProperty(nombre, f);
            if (p != null) return p.GetValue(obj);
            throw new ArgumentException(t.Name + " no tiene " + nombre);
        }

        // Como un botón cableado en el Inspector: el método público con esos argumentos.
        static void Llamar(string obj, string compMetodo, string[] args)
        {
            // Splits at the last dot, so "UserRotateTouch.cambiarCapa" gives type UserRotateTouch
            // and method cambiarCapa.
            int punto = compMetodo.LastIndexOf('.');
            string tipo = compMetodo.Substring(0, punto), metodo = compMetodo.Substring(punto + 1);
            object destino = null;
            Type t;
            // The object name "-" means a static call: the class is found by name and destino
            // stays null.
            if (obj == "-") t = Recursos.BuscarTipoCualquiera(tipo) ?? throw new ArgumentException("no hay ninguna clase " + tipo);
            else { destino = Componente(Objeto(obj), tipo); t = destino.GetType(); }
            // Overloads are told apart only by parameter count; the first method with that count
            // wins, whatever its parameter types.
            MethodInfo m = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == metodo && x.GetParameters().Length == args.Length);
            if (m == null) throw new ArgumentException(t.Name + " no tiene un método público " + metodo + " con " + args.Length + " argumentos");
            object[] valores = m.GetParameters().Select((p, i) => Convertir(args[i], p.ParameterType)).ToArray();
            object r = m.Invoke(destino, valores);
            if (m.ReturnType != typeof(void)) Console.WriteLine("= " + Texto(r));
        }

        /// <summary>
        /// Numbers use the invariant culture. Enums are parsed by name. GameObject and Component
        /// parameters are resolved by object name.
        /// </summary>
        public static object Convertir(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(GameObject)) return Objeto(s);
            if (typeof(Component).IsAssignableFrom(t)) return Objeto(s).GetComponent(t);
            throw new ArgumentException("no sé convertir a " + t.Name);
        }

        static string Texto(object v)
        {
            // UnityEngine.Object overloads ==, so an object that compares equal to null prints
            // "null".
            if (v == null || (v is Object o && o == null)) return "null";
            if (v is string s) return "\"" + s + "\"";
            // Transform is excluded because it enumerates its children. Elements are formatted
            // recursively.
            if (v is IEnumerable lista && !(v is Transform)) return "[" + string.Join(", ", lista.Cast<object>().Select(Texto)) + "]";
            if (v is float f) return f.ToString(CultureInfo.InvariantCulture);
            return v.ToString();
        }

        static void Arbol(Transform t, int nivel)
        {
            GameObject g = t.gameObject;
            // Skip(1) drops the Transform, which Unity always lists first.
            string comps = string.Join(",", g.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name));
            // Indents two spaces per level, marks objects that are inactive themselves, and shows
            // the tag unless it is Untagged.
            Console.WriteLine(new string(' ', nivel * 2) + g.name + (g.activeSelf ? "" : " (inactivo)") + (g.tag != "Untagged" ? " #" + g.tag : "")
                + " local" + t.localPosition + " mundo" + t.position + " rot" + t.eulerAngles + " esc" + t.localScale + (comps != "" ? " [" + comps + "]" : ""));
            // Children are printed depth first in sibling order.
            for (int i = 0; i < t.childCount; i++) Arbol(t.GetChild(i), nivel + 1);
        }
    }
}
