/*
 * Each frame rescales this plane to fill the main camera's view, from the orthographic size or, in
 * perspective, from the frustum at a fixed distance.
 */
using UnityEngine;

using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class FillScreenPlane : MonoBehaviour
{
  public float lUnityPlaneSize = 10.0f;
  private void Update()
  {
    Camera lCamera = Camera.main;

    if (lCamera.orthographic)
    {
      float lCameraHeight = lCamera.orthographicSize * 2.0f;
      float lCameraWidth = lCameraHeight * lCamera.aspect;

      transform.localScale = new Vector3(lCameraWidth / lUnityPlaneSize, 1.0f, lCameraHeight / lUnityPlaneSize);

      return;
    }

    float lDistanceToCamera = lCamera.nearClipPlane + 75.01f;
    transform.position = lCamera.transform.position + lCamera.transform.forward * lDistanceToCamera;
    transform.LookAt(lCamera.transform);
    transform.Rotate(90.0f, 0.0f, 0.0f); // Align the plane on x axis

    // Frustum height at distance d is 2·tan(fov/2)·d, divided by the 10-unit plane size: fov 60
    // and near 0.3 give d = 75.31 and a scale of about 8.70.
    float lFrustumHeight = Mathf.Tan(lCamera.fieldOfView * Mathf.Deg2Rad * 0.5f) * lDistanceToCamera * 2.0f / lUnityPlaneSize;
    float lFrustumWidth = lFrustumHeight * lCamera.aspect * 0.8f;

    transform.localScale = new Vector3(lFrustumWidth, 0.8f, lFrustumWidth * 0.56f);
  }
}
