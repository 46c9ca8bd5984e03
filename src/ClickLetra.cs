using UnityEngine;


/// <summary>
/// Sends a tap on a measurement label to the handler, keyed by the root object's name.
/// </summary>
public class ClickLetra : MonoBehaviour
{
    GameObject accionador;
    // Use this for initialization
    void Start()
    {
        accionador = GameObject.Find("Accionador");
    }

    // Update is called once per frame
    void Update()
    {

    }

    // To detect clicks on the GameObject, use OnMouseDown()
    void OnMouseDown()
    {
        Debug.Log("Clic me LETRA :" + transform.root.name);
        accionador.transform.GetComponent<UserRotateTouch>().moverMedidas(transform.root.name);
    }
}
