using UnityEngine;


/// <summary>
/// Sends a tap on a text item to the handler, keyed by the grandparent's name rather than the root.
/// </summary>
public class ClickTexto : MonoBehaviour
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
        Debug.Log("Clic :" + transform.parent.transform.parent.name);
     
        accionador.transform.GetComponent<UserRotateTouch>().escribirTexto(transform.parent.transform.parent.name);
    }
}
