// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (state only, nothing drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        internal List<Delegate> oyentes = new List<Delegate>();
        // Los cableados en el Inspector (persistentes) van primero y RemoveAllListeners no los quita.
        internal List<Delegate> persistentes = new List<Delegate>();
        public void RemoveAllListeners() { oyentes.Clear(); }
        protected void Agregar(Delegate d) { oyentes.Add(d); }
        protected void Disparar(params object[] args)
        {
            // DynamicInvoke wraps any exception a listener throws in a TargetInvocationException.
            // Unity's UnityEvent calls its listeners directly, so their exceptions surface
            // unwrapped there.
            foreach (Delegate d in persistentes.Concat(oyentes).ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Agregar(call); }
        public void Invoke() { Disparar(); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Agregar(call); }
        public void Invoke(T0 arg0) { Disparar(arg0); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1, T2> : UnityEventBase { }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }

    public partial class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        void OnEnable() { if (current == null) current = this; }
        /// <summary>
        /// Disabling the current system sets current to null in this stub. Unity instead hands
        /// current to another enabled EventSystem if one exists.
        /// </summary>
        void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        /// <summary>
        /// Only Simple exists in this stub. Unity's Image.Type also has Sliced, Tiled and Filled.
        /// </summary>
        public enum Type { Simple }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
    }

    public partial class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public partial class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
