// Stand-in for the Unity engine (UnityEngine): Debug, Time, Input, Screen, Application, PlayerPrefs, JsonUtility, attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        static void Escribir(object message, LogType tipo)
        {
            string texto = message == null ? "Null" : message.ToString();
            Application.Emitir(texto, tipo);
        }
        public static void Log(object message) { Escribir(message, LogType.Log); }
        public static void LogWarning(object message) { Escribir(message, LogType.Warning); }
        public static void LogError(object message) { Escribir(message, LogType.Error); }
        public static void LogException(Exception exception)
        {
            string donde = (exception.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Contains(" in ")) ?? "";
            Escribir(exception.GetType().Name + ": " + exception.Message + (donde == "" ? "" : " (" + donde + ")"), LogType.Exception);
        }
    }

    public static partial class Time
    {
        static readonly Stopwatch reloj = Stopwatch.StartNew();
        /// <summary>
        /// Always a sixtieth of a second here; Unity measures the real length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)reloj.Elapsed.TotalSeconds; } }
    }

    public static partial class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static partial class Input
    {
        static readonly HashSet<string> teclas = new HashSet<string>();
        static bool pulsado, bajado, soltado;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 ever reads as pressed here; Unity also reports the other buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pulsado; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && bajado; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && soltado; }
        /// <summary>
        /// An unknown key name just gives false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return teclas.Contains(name); }

        // El host simula el puntero y las teclas; lo "recién pulsado" dura un frame.
        internal static void Raton(string accion, float x, float y)
        {
            mousePosition = new Vector3(x, y, 0f);
            if (accion == "down") { pulsado = true; bajado = true; }
            if (accion == "up") { pulsado = false; soltado = true; }
        }
        internal static void Tecla(string nombre) { teclas.Add(nombre); }
        internal static void FinDeFrame() { bajado = false; soltado = false; teclas.Clear(); }
        internal static void Reiniciar() { FinDeFrame(); pulsado = false; mousePosition = Vector3.zero; }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Hindi, Unknown
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Handlers always get an empty stack trace here; Unity fills it in according to its stack
        /// trace settings.
        /// </summary>
        internal static void Emitir(string texto, LogType tipo) { logMessageReceived?.Invoke(texto, "", tipo); }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        // El idioma del dispositivo es el de la cultura del sistema (LANG).
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && c.Parent != c && c.Parent.Name != "") c = c.Parent;
                // Taken from the UI culture, not from the operating system as in Unity: en-US
                // climbs to neutral en, whose English name matches SystemLanguage.English, and a
                // name that matches no member gives Unknown.
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string ruta = Environment.GetEnvironmentVariable("PROGRAM_DATA");
                if (string.IsNullOrEmpty(ruta)) ruta = Path.GetFullPath("datos");
                Directory.CreateDirectory(ruta);
                return ruta;
            }
        }
    }

    public static partial class PlayerPrefs
    {
        /// <summary>
        /// Saved to a JSON file that every SetString rewrites, unlike Unity's platform storage,
        /// which is written on Save or on quit.
        /// </summary>
        static string Archivo { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, string> Leer()
        {
            return File.Exists(Archivo) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Archivo)) : new Dictionary<string, string>();
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Leer().TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> d = Leer();
            d[key] = value;
            File.WriteAllText(Archivo, JsonConvert.SerializeObject(d, Formatting.Indented));
        }
    }

    public static partial class JsonUtility
    {
        // Como el serializador de Unity: solo campos públicos o [SerializeField], sin propiedades.
        class Campos : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> lista = new List<MemberInfo>();
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))) lista.Add(f);
                return lista;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings ajustes = new JsonSerializerSettings
        {
            ContractResolver = new Campos(), ObjectCreationHandling = ObjectCreationHandling.Replace, Error = (s, e) => { e.ErrorContext.Handled = true; }
        };
        // Como Unity: un texto que no es JSON lanza ArgumentException; un valor de otro tipo deja el campo sin llenar.
        public static T FromJson<T>(string json)
        {
            try { Newtonsoft.Json.Linq.JToken.Parse(json); }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            return JsonConvert.DeserializeObject<T>(json, ajustes);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    public sealed partial class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed partial class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed partial class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponentAttribute : Attribute { public Type m_Type0; public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; } }
}
