using UnityEngine;

/// <summary>
/// Un único componente de su tipo en la escena: Instance lo busca y, si no hay ninguno, lo crea en un objeto nuevo.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            T unico = FindObjectOfType<T>();
            if (unico == null)
            {
                unico = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return unico;
        }
    }
}
