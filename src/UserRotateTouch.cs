using UnityEngine;

/// <summary>
/// Controlador principal en "Accionador": la capa activa, el modelo sobre el que actúan los controles y el
/// modo de control.
/// </summary>
public class UserRotateTouch : MonoBehaviour
{
    public string capaActiva = "capa1"; //nombre del objeto de la capa activa
    public GameObject modeloObjeto; //modelo sobre el que actúan los controles
    public int controlRotacion = CONTROLS.NULACCION_3D;
    public float overrideHeight; //altura de trabajo en metros

    public void cambiarEstado(int estado)
    {
        controlRotacion = estado;
    }

    /// <summary>
    /// El modelo recién creado es el producto de la capa activa: su raíz pasa a ser la capa activa.
    /// </summary>
    public void setProducto()
    {
        cambiarCapa(modeloObjeto.transform.root.name);
    }

    /// <summary>
    /// Número de la primera capa "capaN" que no tiene objeto en la escena.
    /// </summary>
    public string siguienteCapaLibre()
    {
        int n = 1;
        while (GameObject.Find("capa" + n) != null)
        {
            n++;
        }
        return n.ToString();
    }

    /// <summary>
    /// Hace activa la capa; CreatePath y UndoUIController la leen de PlayerPrefs "capa". Su trazado pasa a
    /// editarse: el gestor muestra sus nodos y toma su modo (suelo o máscara).
    /// </summary>
    public void cambiarCapa(string nombreCapa)
    {
        capaActiva = nombreCapa;
        PlayerPrefs.SetString("capa", nombreCapa);
        Singleton<CreatePathManager>.Instance.IsPathSelected = true;
    }

    /// <summary>
    /// Vuelve a gris el círculo de selección de todas las medidas.
    /// </summary>
    public void limpiarCirculo()
    {
        foreach (Click medida in FindObjectsOfType<Click>())
        {
            Transform circulo = medida.transform.parent.parent.Find("circulo");
            if (circulo != null)
            {
                circulo.GetComponent<SpriteRenderer>().color = Color.gray;
            }
        }
    }

    // La medida tocada pasa a ser el modelo de los controles.
    public void seleccionarMedidas(string raiz)
    {
        modeloObjeto = GameObject.Find(raiz);
    }

    // La etiqueta de la medida se mueve en el plano.
    public void moverMedidas(string raiz)
    {
        modeloObjeto = GameObject.Find(raiz);
        controlRotacion = CONTROLS.MOVER_2D;
    }

    // El texto tocado queda seleccionado para escribir en él.
    public void escribirTexto(string nombre)
    {
        modeloObjeto = GameObject.Find(nombre);
        Debug.Log("Escribir texto: " + nombre);
    }
}
