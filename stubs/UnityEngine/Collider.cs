// Stand-in for the Unity engine (UnityEngine): Collider and BoxCollider. No physics: a collider only marks what a
// touch can hit (the host's `tap` sends OnMouseDown to the object that has one).
namespace UnityEngine
{
    public partial class Collider : Component { }

    public sealed partial class BoxCollider : Collider { }
}
