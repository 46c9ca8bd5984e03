using UnityEngine;

/// <summary>
/// Same part references as Structure, without profile switching or stretching.
/// </summary>
public class Upright : MonoBehaviour
{
    public GameObject x100;
    public GameObject x127;
    public GameObject x150;
    public GameObject n1;
    public GameObject n2;
    public GameObject n3;
    public GameObject n4;

    // Update is called once per frame
    void Update()
    {

    }
}
