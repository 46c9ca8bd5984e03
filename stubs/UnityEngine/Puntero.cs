// Stand-in for the Unity engine (UnityEngine.EventSystems): whether the pointer is over the interface.
namespace UnityEngine.EventSystems
{
    public partial class EventSystem
    {
        // El puntero de la puesta en marcha no toca nunca la interfaz: los botones se pulsan con la orden click.
        public bool IsPointerOverGameObject() { return false; }
    }
}
