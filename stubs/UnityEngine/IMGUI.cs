// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI for OnGUI (GUI, GUILayout, GUIStyle, GUISkin).
// There is no renderer: drawing and layout draw nothing. The start presses a button (or toggle) by its label, or
// types into the text field drawn after a label, at the next frame's OnGUI.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1 }
    public enum ScaleMode { StretchToFill = 0 }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public partial class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontStyle = other.fontStyle; normal = new GUIStyleState { textColor = other.normal.textColor }; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed partial class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle { normal = new GUIStyleState { textColor = new Color(0.9f, 0.9f, 0.9f, 1f) } };
    }

    public sealed partial class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public partial class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin { name = "GameSkin" };

        public static void Label(Rect position, string text) { Etiqueta(text); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect, Color color, float borderWidth, float borderRadius) { }

        // Lo que el usuario hace en la GUI (pulsar una etiqueta o escribir tras ella), para el OnGUI del frame siguiente.
        class Suceso { public string etiqueta, texto; public int frame; }
        static readonly List<Suceso> sucesos = new List<Suceso>();
        static string ultimaEtiqueta;

        internal static void Pulsar(string etiqueta, string texto = null)
        {
            sucesos.Add(new Suceso { etiqueta = etiqueta, texto = texto, frame = Time.frameCount + 1 });
        }

        internal static void Etiqueta(string texto) { Caducar(); ultimaEtiqueta = texto; }

        // ¿Se pulsó este botón? (texto null) o ¿qué se escribió en el campo tras la última etiqueta?
        internal static bool Tomar(string etiqueta, bool campo, out string texto)
        {
            Caducar();
            texto = null;
            Suceso s = sucesos.Find(x => x.frame == Time.frameCount && x.etiqueta == etiqueta && (x.texto != null) == campo);
            if (s == null) return false;
            sucesos.Remove(s);
            texto = s.texto;
            return true;
        }

        static void Caducar()
        {
            // Los de un frame ya pasado (o de una escena anterior) ya no los dibujará nadie.
            foreach (Suceso s in sucesos.FindAll(x => x.frame < Time.frameCount || x.frame > Time.frameCount + 1))
            {
                sucesos.Remove(s);
                Debug.LogWarning("gui: ningún OnGUI dibujó «" + s.etiqueta + "»" + (s.texto != null ? " con un campo detrás" : ""));
            }
        }

        internal static string Campo(string text)
        {
            string escrito = ultimaEtiqueta != null && Tomar(ultimaEtiqueta, true, out string t) ? t : text;
            ultimaEtiqueta = null;
            return escrito;
        }
    }

    public partial class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Etiqueta(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Etiqueta(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Tomar(text, false, out _); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Tomar(text, false, out _) ? !value : value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return Mathf.Clamp(value, leftValue, rightValue); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Campo(text); }
    }
}
