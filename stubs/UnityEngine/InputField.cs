// Stand-in for the Unity engine (UnityEngine.UI.InputField): the legacy uGUI text field, its text and edit events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string texto = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        // Como en Unity, cambiar el texto avisa a onValueChanged (si de verdad cambia).
        public string text
        {
            get { return texto; }
            set
            {
                string nuevo = value ?? "";
                if (nuevo == texto) return;
                texto = nuevo;
                onValueChanged.Invoke(texto);
            }
        }

        // El usuario reemplaza el contenido del campo y termina la edición (la orden `type` del host).
        internal void Escribir(string entrada)
        {
            Teclear(entrada);
            onEndEdit.Invoke(texto);
        }
    }
}
