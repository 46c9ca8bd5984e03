using UnityEngine;


/// <summary>
/// Forwards a tap on a measurement object to the UserRotateTouch handler on "Accionador".
/// </summary>
public class Click : MonoBehaviour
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
        Debug.Log("Clic :" + transform.root.name);
        // Clears every selection circle before lighting this one, so only one measurement shows as
        // selected.
        accionador.transform.GetComponent<UserRotateTouch>().limpiarCirculo();
      
       
         // Assumes the collider sits two levels below the object that holds the "circulo" sprite.
         if (gameObject.transform.parent.parent.Find("circulo") != null)
         {
             // Color components are clamped to 0..1, so 255 gives plain white.
             gameObject.transform.parent.parent.Find("circulo").GetComponent<SpriteRenderer>().color = new Color(255, 255, 255);
         }

        accionador.transform.GetComponent<UserRotateTouch>().seleccionarMedidas(transform.root.name);
     }
}
