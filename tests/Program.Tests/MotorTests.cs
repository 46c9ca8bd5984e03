/*
 * Checks engine behaviour that the scene tests depend on, advancing time only through Frames. It
 * covers transform maths under a rotated, scaled parent; Destroy taking effect only after a frame;
 * Find skipping inactive objects; Instantiate copying a hierarchy with its field values; and
 * coroutines pausing at a yield until the next frame.
 */
using System.Collections;
using UnityEngine;
using Xunit;

// Lo del motor sustituto en que se apoyan los trabajos y que sus pruebas no cubrirían.
public class MotorTests : Prueba
{
    [Fact]
    public void TransformBajoUnPadreGiradoYEscalado()
    {
        Transform padre = new GameObject("padre").transform;
        padre.position = new Vector3(1, 2, 3);
        padre.rotation = Quaternion.Euler(0, 90, 0);
        padre.localScale = new Vector3(2, 2, 2);
        Transform hijo = new GameObject("hijo").transform;
        hijo.SetParent(padre, false);
        hijo.localPosition = new Vector3(0, 0, 1);
        // The local offset (0,0,1) rotated 90 degrees about y becomes (1,0,0). Scaled by 2 it is
        // (2,0,0), and adding the parent's (1,2,3) gives (3,2,3).
        Cerca(new Vector3(3, 2, 3), hijo.position);
        Cerca(new Vector3(0, 0, 1), padre.InverseTransformPoint(hijo.position));
        Cerca(new Vector3(2, 2, 2), hijo.lossyScale);
        // Unparenting with worldPositionStays makes the local position equal the world position
        // (3,2,3), and the yaw stays at 90 degrees.
        hijo.SetParent(null, true);
        Cerca(new Vector3(3, 2, 3), hijo.localPosition);
        Assert.Equal(90f, hijo.eulerAngles.y, 3);
        // At a yaw of 90 degrees, local forward is +x, giving (4,2,3). Space.World then uses +z,
        // giving (4,2,4).
        hijo.Translate(Vector3.forward);
        Cerca(new Vector3(4, 2, 3), hijo.position);
        hijo.Translate(Vector3.forward, Space.World);
        Cerca(new Vector3(4, 2, 4), hijo.position);
        Cerca(new Vector3(0, 90, 90), (Quaternion.Euler(0, 90, 0) * Quaternion.Euler(0, 0, 90)).eulerAngles);
    }

    [Fact]
    public void DestroyEsperaAlFinDelFrameYFindSaltaLosInactivos()
    {
        GameObject g = new GameObject("temporal");
        Object.Destroy(g);
        // Until a frame passes, the destroyed object still compares as non-null and Find still
        // returns it.
        Assert.True(g != null);
        Assert.NotNull(GameObject.Find("temporal"));
        Frames(1);
        Assert.True(g == null);
        Assert.Null(GameObject.Find("temporal"));
        // An inactive object is skipped by GameObject.Find and FindGameObjectsWithTag, but
        // Transform.Find on its parent still reaches it.
        Obj("btn_rotar").SetActive(false);
        Assert.Null(GameObject.Find("btn_rotar"));
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Controles"), x => x.name == "btn_rotar");
        Assert.NotNull(Obj("Canvas").transform.Find("btn_rotar"));
    }

    /// <summary>
    /// propio points inside the hierarchy being copied and ajeno outside it. despierto counts Awake
    /// calls, and Contar increments pasos on either side of one yield.
    /// </summary>
    class Contador : MonoBehaviour
    {
        public GameObject propio;
        public Transform ajeno;
        public int pasos, despierto;
        void Awake() { despierto++; }
        public IEnumerator Contar() { pasos++; yield return null; pasos++; }
    }

    [Fact]
    public void InstantiateCopiaLaJerarquiaYApuntaALaCopia()
    {
        GameObject g = new GameObject("original");
        GameObject h = new GameObject("hijo");
        h.transform.SetParent(g.transform, false);
        h.transform.localPosition = Vector3.up;
        Contador c = g.AddComponent<Contador>();
        c.propio = h; c.ajeno = Obj("Canvas").transform; c.pasos = 5;
        GameObject copia = Object.Instantiate(g);
        Contador cc = copia.GetComponent<Contador>();
        Assert.Equal("original(Clone)", copia.name);
        // A reference into the copied hierarchy is redirected to the copy's child, an outside
        // reference is kept, and plain fields keep their values.
        Assert.Same(copia.transform.Find("hijo").gameObject, cc.propio);
        Assert.Same(c.ajeno, cc.ajeno);
        Assert.Equal(5, cc.pasos);
        Assert.Equal(2, cc.despierto); // el valor copiado, más su propio Awake
        Cerca(Vector3.up, cc.propio.transform.localPosition);
    }

    [Fact]
    public void UnaCorrutinaCorreHastaSuPrimerYieldYSigueAlOtroFrame()
    {
        Contador c = new GameObject("c").AddComponent<Contador>();
        Assert.Equal(1, c.despierto);
        // StartCoroutine runs the body at once up to its first yield, and the rest runs on the
        // next frame.
        c.StartCoroutine(c.Contar());
        Assert.Equal(1, c.pasos);
        Frames(1);
        Assert.Equal(2, c.pasos);
    }
}
