/*
 * Streams the default webcam onto the Renderer of the object tagged Fondo: Start creates the
 * WebCamTexture, and each startCamara call toggles between play and pause.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public WebCamTexture mCamera;
    public GameObject plane;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {

        plane = GameObject.FindWithTag("Fondo");
        mCamera = new WebCamTexture();
    }

    public void startCamara()
    {
        Debug.Log("Script has been started");
        if (mCamera.isPlaying)
        {
            mCamera.Pause();
        }
        else
        {
            mCamera.Play();
            // The material is pointed at the webcam texture each time playback starts.
            plane.GetComponent<Renderer>().material.mainTexture = mCamera;
        }
    }

    private void Update()
    {
       
    }
}
