using UnityEngine;

/// <summary>
/// Mantiene su objeto al cargar otra escena, como las demás capas (DontDestroyOnLoad).
/// </summary>
public class NoDestruir : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
