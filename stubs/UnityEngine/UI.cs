// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (state only, nothing drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        internal List<Delegate> oyentes = new List<Delegate>();
        public void RemoveAllListeners() { oyentes.Clear(); }
        protected void Agregar(Delegate d) { oyentes.Add(d); }
        protected void Quitar(Delegate d) { oyentes.Remove(d); }
        protected void Disparar(params object[] args)
        {
            foreach (Delegate d in oyentes.ToArray()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Agregar(call); }
        public void RemoveListener(UnityAction call) { Quitar(call); }
        public void Invoke() { Disparar(); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Agregar(call); }
        public void RemoveListener(UnityAction<T0> call) { Quitar(call); }
        public void Invoke(T0 arg0) { Disparar(arg0); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Agregar(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Quitar(call); }
        public void Invoke(T0 arg0, T1 arg1) { Disparar(arg0, arg1); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Agregar(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Quitar(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Disparar(arg0, arg1, arg2); }
    }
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
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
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
