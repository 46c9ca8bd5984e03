/*
 * Controls one structural piece shown in one of three profile sizes. setProfile activates the
 * matching model and mostrarEstructura hides or shows all three by scale. Each frame, once start
 * and end are both assigned, Update moves the piece onto start and stretches it along its local y
 * axis to reach end.
 */
using UnityEngine;

public class Structure : MonoBehaviour
{
    public GameObject x100;
    public GameObject x127;
    public GameObject x150;
    public GameObject n1;
    public GameObject n2;
    public GameObject n3;
    public GameObject n4;

    public bool selectedStructre;

    public Structure beam;

    public Structure poste2;

    public GameObject tensor;


    public string profile = "100x100";
    public float projection;
    public float height;

    public string kind = "completo";
    public GameObject start;
    public GameObject end;

    /// <summary>
    /// An unknown profile string is still stored in profile but leaves every model's active state
    /// unchanged; unassigned models are skipped.
    /// </summary>
    public void setProfile(string profile)
    {
        this.profile = profile;
        switch (profile)
        {
            case "100x100":
                if (x100 != null) x100.SetActive(true);
                if (x127 != null) x127.SetActive(false);
                if (x150 != null) x150.SetActive(false);
                break;
            case "127x127":
                if (x100 != null) x100.SetActive(false);
                if (x127 != null) x127.SetActive(true);
                if (x150 != null) x150.SetActive(false);
                break;
            case "150x150":
                if (x100 != null) x100.SetActive(false);
                if (x127 != null) x127.SetActive(false);
                if (x150 != null) x150.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hiding by zero scale leaves the active states chosen by setProfile untouched; unlike
    /// setProfile, this assumes all three models are assigned.
    /// </summary>
    public void mostrarEstructura(bool mostrar)
    {
        x100.transform.localScale = mostrar ? Vector3.one: Vector3.zero;
        x127.transform.localScale = mostrar ? Vector3.one : Vector3.zero;
        x150.transform.localScale = mostrar ? Vector3.one : Vector3.zero;

    }

    /// <summary>
    /// True only when all three models are at exactly unit scale, the value mostrarEstructura(true)
    /// sets.
    /// </summary>
    public bool isShowingEstructura()
    {
        return (x100.transform.localScale == Vector3.one &&
            x127.transform.localScale == Vector3.one &&
            x150.transform.localScale == Vector3.one);
    }


    // Update is called once per frame
    void Update()
    {
        if (start != null && end != null)
        {
            gameObject.transform.position = start.transform.position;
            gameObject.transform.rotation = start.transform.rotation;

            // Actualiza la escala en magnitud y sentido siguiendo a end.
            float distance = Vector3.Distance(start.transform.position, end.transform.position);
            // Negative when end lies below start in start's local frame, so the y scale flips and
            // the piece grows toward end.
            float sign = start.transform.InverseTransformPoint(end.transform.position).y < 0 ? -1f : 1f;

            // Compensa la escala x de la raíz
            float scale = 1.0f / transform.root.localScale.x;

            // Example: distance 2 under a root with x scale 0.5 gives a y scale of 4, or -4 when
            // end is below start; x and z scales are kept.
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distance * sign * scale, gameObject.transform.localScale.z);
        }
    }


}
