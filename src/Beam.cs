/*
 * Holds slots for other objects and two upright references; attachUpright records the given
 * upright as the first one and parents this beam under that upright's child at index pos.
 */
using UnityEngine;

public class Beam : MonoBehaviour
{
    public GameObject x100;
    public GameObject x127;
    public GameObject x150;
    public GameObject n1;
    public GameObject n2;

    public GameObject firstUpright;
    public GameObject secondUpright;

    public void attachUpright( GameObject upright,  int pos){
        firstUpright = upright;
        GameObject hole = upright.transform.GetChild(pos).gameObject;
        transform.parent =  hole.transform;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
