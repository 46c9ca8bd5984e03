// Stand-in for the Unity engine (UnityEngine.UI.InputField): typing key by key (onValidateInput, characterLimit,
// focus), SetTextWithoutNotify and the field's settings, which are only stored.
namespace UnityEngine.UI
{
    public partial class InputField
    {
        public enum ContentType { Standard = 0, Custom = 9 }
        public enum LineType { SingleLine }
        public enum InputType { Standard }
        public enum CharacterValidation { None }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        bool enfocado;
        public bool isFocused { get { return enfocado; } }
        public OnValidateInput onValidateInput { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }

        public void SetTextWithoutNotify(string input) { texto = input ?? ""; }

        // Con el campo enfocado se borra lo que había y se teclea carácter a carácter: onValidateInput puede
        // cambiarlo o descartarlo ('\0') y characterLimit corta. Al terminar el campo pierde el foco.
        internal string Teclear(string entrada)
        {
            enfocado = true;
            text = "";
            foreach (char c in entrada ?? "")
            {
                if (characterLimit > 0 && texto.Length >= characterLimit) break;
                char v = onValidateInput != null ? onValidateInput(texto, texto.Length, c) : c;
                if (v != '\0') text = texto + v;
            }
            enfocado = false;
            return texto;
        }
    }
}
