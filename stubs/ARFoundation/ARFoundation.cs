// Stand-in for AR Foundation (UnityEngine.XR.ARFoundation, UnityEngine.XR.ARSubsystems). There is no AR device: the
// detected floor is taken to be the world plane y = 0, seen through the camera the scripts use (Camera.current).
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARSubsystems
{
    [System.Flags]
    public enum TrackableType { None = 0, Planes = 15 }
}

namespace UnityEngine.XR.ARFoundation
{
    public struct ARRaycastHit
    {
        internal ARRaycastHit(Pose pose) { this.pose = pose; }
        public Pose pose { get; }
    }

    public class ARRaycastManager : MonoBehaviour
    {
        // Un rayo desde la cámara por el punto de pantalla; si corta el suelo por delante, un impacto con esa pose.
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.Planes)
        {
            hitResults.Clear();
            Camera cam = Camera.current;
            if (cam == null || (trackableTypes & TrackableType.Planes) == 0) return false;
            Ray rayo = cam.ScreenPointToRay(screenPoint);
            float distancia = rayo.direction.y == 0f ? -1f : -rayo.origin.y / rayo.direction.y;
            if (distancia <= 0f) return false;
            Vector3 punto = rayo.GetPoint(distancia);
            punto.y = 0f;
            hitResults.Add(new ARRaycastHit(new Pose(punto, Quaternion.identity)));
            return true;
        }
    }

    // Sin dispositivo no hay profundidad: solo se guarda si la oclusión está activa (enabled).
    public class AROcclusionManager : MonoBehaviour { }
}
