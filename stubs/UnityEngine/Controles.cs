// Stand-in for the Unity engine (UnityEngine.UI): Slider, Dropdown, Canvas, GraphicRaycaster, LayoutElement, the
// Text styling and Font. Nothing is drawn or laid out: they hold the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum TouchScreenKeyboardType { Default = 0, NumberPad = 4 }

    public partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public partial class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract partial class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public partial class GraphicRaycaster : BaseRaycaster { }

    public partial class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
    }

    public partial class Text
    {
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
    }

    // Como en Unity: el valor queda siempre dentro de [minValue, maxValue], también al cambiar el rango.
    public partial class Slider : Selectable
    {
        float minimo, maximo = 1f, valor;
        public float minValue { get { return minimo; } set { minimo = value; Fijar(valor); } }
        public float maxValue { get { return maximo; } set { maximo = value; Fijar(valor); } }
        /// <summary>
        /// Setting the value here only clamps it, whereas Unity's Slider also invokes
        /// onValueChanged when the value changes. This stub has no such event.
        /// </summary>
        public float value { get { return valor; } set { Fijar(value); } }

        void Fijar(float v) { valor = Mathf.Clamp(v, minimo, maximo); }
    }

    // La lista desplegable: sus opciones, la elegida (value) y el texto que la muestra (captionText).
    public partial class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable] public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        int valor;
        /// <summary>
        /// Assigning a new list here leaves captionText as it was, whereas Unity's options setter
        /// calls RefreshShownValue.
        /// </summary>
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }
        public int value { get { return valor; } set { Fijar(value, true); } }
        public void SetValueWithoutNotify(int input) { Fijar(input, false); }

        void Fijar(int v, bool avisar)
        {
            int nuevo = Mathf.Clamp(v, 0, Mathf.Max(0, options.Count - 1));
            // Unity compares the unclamped input with the current value, so it still notifies
            // when, say, 5 clamps to an unchanged 2. This stub compares after clamping and raises
            // no event.
            if (nuevo == valor) return;
            valor = nuevo;
            RefreshShownValue();
            if (avisar) onValueChanged.Invoke(valor);
        }

        public void ClearOptions() { options.Clear(); valor = 0; RefreshShownValue(); }
        public void AddOptions(List<string> nuevas) { options.AddRange(nuevas.Select(t => new OptionData(t))); RefreshShownValue(); }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = valor < options.Count ? options[valor].text : "";
        }
    }
}
