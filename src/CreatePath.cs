/*
 * Lets the user drag the handle nodes of a polygon outline and rebuilds a flat mesh from them.
 * Child i of this transform is the handle for point i of _lr. While the pointer is held, Update
 * moves the child at currentNodeIndex, copies its position into _lr, triangulates the outline with
 * Poly2Tri and has DynamicTextureTiling regenerate mesh and UVs. The CreatePathManager singleton's
 * state picks the mode: MoveXY drags in a vertical plane, MoveXZ on the floor, and Rot and Escala
 * change texture rotation and scale. Helpers that reorder children must keep child order in step
 * with _lr.
 */
using Poly2Tri;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Color = UnityEngine.Color;

[RequireComponent(typeof(LineRenderer))]
public class CreatePath : MonoBehaviour
{

    public GameObject PathHandle;
    // hacer una lista para guardar lista de puntos
    public List<Vector3> _lr;
    public Material Selected;
    public Material Normal;
    public Material NextNodeMaterial;
    RaycastHit hit;

    GameObject other;

    public float depth = 26f;

    /// <summary>
    /// Starts at -1 and must be set to a valid child index before a press reaches Update, since
    /// CurrentNode, NextNode and MoveNode all index with it.
    /// </summary>
    public int currentNodeIndex = -1;

    int _lastCommad;

    float mousexStart;
    float mouseyStart;
    public Vector3 previusPos;
    Vector3 currentPos;
    Vector3 offset;
    Vector3 offsetXY;
    Vector3 screenPoint;
    public Vector3 cursorPosition;
    GameObject currentNode;
    Transform SistemaReferencia;
    /// <summary>
    /// Name of the active layer, reread from PlayerPrefs every frame; a node moves only when this
    /// path's parent has that name.
    /// </summary>
    private string capa;
    private float z;
    private AutoTiling.DynamicTextureTiling dtt;
    public int modo;

    void Start()
    {
        // Initialze the lr
        _lr = new List<Vector3>();
        other = null;
        SistemaReferencia = GameObject.Find("sistema_referencia").transform;
        dtt = gameObject.GetComponent<AutoTiling.DynamicTextureTiling>();
    }

    public void cambiarModo(int mod)
    {
        modo = mod;
    }

    // Update is called once per frame
    void Update()
    {
        capa = PlayerPrefs.GetString("capa");

        // No input is handled until the manager reports a selected path.
        if (!Singleton<CreatePathManager>.Instance.IsPathSelected)
        {
            return;
        }

        // Ignores touches that land on UI so button taps don't move nodes; a drag that began on the
        // UI moves none either.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (Input.GetMouseButtonDown(0))
                currentNode = null;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // The press picks the node at currentNodeIndex, not the object under the pointer, and
            // records the press point that every later delta is measured from.
            currentNode = CurrentNode();
            previusPos = currentNode.transform.position;
            mousexStart = Input.mousePosition.x;
            mouseyStart = Input.mousePosition.y;
        }

        // rotar
        if (Input.GetMouseButton(0) && currentNode != null)
        {
            // Deltas are taken from the press point, not the previous frame, so while the pointer
            // is held away from it the change repeats every frame. In Rot a pointer 100 px left of
            // the press adds 0.5 to topRotation per frame.
            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.Rot)
            {
                float mousexEnd = mousexStart - Input.mousePosition.x;
                float mouseyEnd = mouseyStart - Input.mousePosition.y;
                float sensibility = 0.005f;
                dtt.topRotation = (dtt.topRotation + ((mousexEnd) * sensibility));
            }

            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.Escala)
            {
                float mousexEnd = mousexStart - Input.mousePosition.x;
                float mouseyEnd = mouseyStart - Input.mousePosition.y;
                float sensibility = 0.0001f;
                // Only the horizontal delta is used and both scale components come from
                // topScale.x, so the scale stays uniform; 100 px left of the press adds 0.01 per
                // frame.
                dtt.topScale = new Vector2(dtt.topScale.x + mousexEnd * sensibility, dtt.topScale.x + mousexEnd * sensibility);
            }

            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY)
            {
                float mousexEnd = Input.mousePosition.x - mousexStart;
                float mouseyEnd = Input.mousePosition.y - mouseyStart;

                float sensibility = 0.0001f;

                // The node's parent is this transform, so parent.parent is this path's parent;
                // only a path placed under the active layer can move.
                if (currentNode.transform.parent.parent.name == capa)
                {
                    // A pointer 200 px right of the press moves the node 0.02 world units along +x
                    // each frame.
                    currentNode.transform.Translate(new Vector3((mousexEnd) * sensibility, (mouseyEnd) * sensibility, 0), Space.World);
                }
            }
            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXZ)
            {
                float sensibility = 0.0005f;

                float mousexEnd = Input.mousePosition.x - mousexStart;
                float mouseyEnd = Input.mousePosition.y - mouseyStart;

                if (currentNode.transform.parent.parent.name == capa)
                {
                    // The drag is mapped onto the floor by the node's yaw in 90° sectors. Dragging
                    // up moves along +z near 0°, -x near 90°, -z near 180° and +x near 270°.
                    // Horizontal drag is turned the same way, e.g. right moves +z near 90°.
                    if ((currentNode.transform.eulerAngles.y >= 0 && currentNode.transform.eulerAngles.y < 45) || (currentNode.transform.eulerAngles.y > 315))
                    {
                        currentNode.transform.Translate(new Vector3((mousexEnd) * sensibility, 0, (mouseyEnd) * sensibility), Space.World);
                    }

                    if (currentNode.transform.eulerAngles.y >= 45 && currentNode.transform.eulerAngles.y < 135)
                    {
                        currentNode.transform.Translate(new Vector3(-(mouseyEnd) * sensibility, 0, (mousexEnd) * sensibility), Space.World);
                    }

                    if (currentNode.transform.eulerAngles.y >= 135 && currentNode.transform.eulerAngles.y < 225)
                    {
                        currentNode.transform.Translate(new Vector3(-(mousexEnd) * sensibility, 0, -(mouseyEnd) * sensibility), Space.World);
                    }

                    if (currentNode.transform.eulerAngles.y >= 225 && currentNode.transform.eulerAngles.y < 315)
                    {
                        currentNode.transform.Translate(new Vector3((mouseyEnd) * sensibility, 0, -(mousexEnd) * sensibility), Space.World);
                    }
                }
            }

            // MoveNode must run before BuildShape so the triangulation sees the moved point; the
            // tiling is then recomputed on the new mesh.
            MoveNode();
            BuildShape();
            dtt.CreateMeshAndUVs();
        }

        // On release the sync runs once more, the final position is kept in cursorPosition, and
        // the manager is handed this path.
        if (Input.GetMouseButtonUp(0) && currentNode != null)
        {
            MoveNode();
            BuildShape();
            cursorPosition = currentNode.transform.position;
            Singleton<CreatePathManager>.Instance.MoveNode(this);
            dtt.CreateMeshAndUVs();
        }
    }

    /// <summary>
    /// Writes _lr back onto the children starting one past the current index and wrapping. With
    /// four points and currentNodeIndex 1, children 0 to 3 get points 2, 3, 0 and 1.
    /// </summary>
    public void Reacomodar()
    {
        int i = currentNodeIndex + 1;

        foreach (Transform t in transform)
        {
            if (i >= _lr.Count)
            {
                i = 0;
            }

            t.position = _lr[i];
            i++;
        }
    }

    /// <summary>
    /// Moves the last child to position currentNodeIndex, pushing that child and those after it
    /// back one place, so a handle appended at the end takes the current slot.
    /// </summary>
    public void AjsutarUltimo()
    {
        int id = transform.GetChild(transform.childCount - 1).GetSiblingIndex();
        transform.GetChild(transform.childCount - 1).SetSiblingIndex(currentNodeIndex);

    }

    /// <summary>
    /// Places child i on point i. Children beyond the point count restart at currentNodeIndex, or
    /// at the last point when that index is out of range, and count upward. With four points,
    /// currentNodeIndex 1 and five children, child 4 lands on point 1.
    /// </summary>
    public void RelocateNodes()
    {
        int i = 0;

        foreach (Transform t in transform)
        {
            if (i >= _lr.Count)
            {
                if (currentNodeIndex >= 0 && currentNodeIndex < _lr.Count)
                {
                    i = currentNodeIndex;
                }
                else
                {
                    i = _lr.Count - 1;
                }

            }
            t.position = _lr[i];
            i++;
        }
    }

    public GameObject CurrentNode()
    {
        return transform.GetChild(currentNodeIndex).gameObject;
    }

    /// <summary>
    /// Hides every active anchor, then shows the controls of the layer named by the capa
    /// preference, and this path's handles when the path belongs to that layer.
    /// </summary>
    public void enableControls()
    {
        disableControls();
        capa = PlayerPrefs.GetString("capa");
        UnityEngine.Debug.Log("CAPA" + capa);

        GameObject control = GameObject.Find(capa);

        // Any exception here, such as no active object named after the layer, is swallowed and
        // leaves the mode as it was; the handle loop below still runs.
        try
        {
            if (control.transform.childCount > 0)
            {
                foreach (Transform child in control.transform.GetChild(0).transform)
                {
                    UnityEngine.Debug.Log(child.name);

                    child.gameObject.SetActive(true);
                    // A child named Sphere(Clone) sets MoveXY and one named npin2(Clone) sets
                    // MoveXZ; if both appear, the later child decides.
                    if (child.name == "Sphere(Clone)")
                    {
                        UnityEngine.Debug.Log("MASCARA");
                        Singleton<CreatePathManager>.Instance.State = CreatePathState.MoveXY;
                    }
                    if (child.name == "npin2(Clone)")
                    {
                        UnityEngine.Debug.Log("PISO");
                        Singleton<CreatePathManager>.Instance.State = CreatePathState.MoveXZ;
                    }
                }
            }
        }
        catch
        {

        }
      

        // t.parent is this transform, so the test gives the same answer for every child: all
        // handles are shown when this path's parent is named after the layer, none otherwise.
        foreach (Transform t in transform)
        {
            //tener enableds los primeras que pertenezcan a la capa selccionada
            if (capa == t.parent.parent.name)
            {
                t.gameObject.SetActive(true);
            }

        }
    }

    public void disableControls()
    {
        // FindGameObjectsWithTag returns only active objects, which are the ones that need hiding.
        foreach (GameObject anchor in GameObject.FindGameObjectsWithTag("anchor"))
        {
            anchor.SetActive(false);
        }
    }

    public GameObject NextNode()
    {
        // Wraps from the last point to 0, e.g. index 3 of 4 gives 0; this relies on child order
        // matching _lr.
        int nextPathHandleIndex = (currentNodeIndex + 1) % _lr.Count;
        return transform.GetChild(nextPathHandleIndex).gameObject;
    }

    public void MoveNode()
    {
        // With no points there is nothing to sync; otherwise the point at currentNodeIndex takes
        // the node's world position.
        if (_lr.Count < 1)
        {
            return;
        }
        _lr[currentNodeIndex] = currentNode.transform.position;
    }

    /// <summary>
    /// Every handle is shrunk to zero scale with the Normal material, then the current one is shown
    /// at unit scale with Selected; both modes use the same size.
    /// </summary>
    public void DrawCurrentAndNextNode()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.GetComponent<MeshRenderer>().material = Normal;
            child.transform.localScale = Vector3.one * 0f;
        }
        CurrentNode().GetComponent<MeshRenderer>().material = Selected;

        UnityEngine.Debug.Log(CurrentNode().name);


        if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY)
        {
            CurrentNode().transform.localScale = Vector3.one * 1f;
        }
        else
        {
            CurrentNode().transform.localScale = Vector3.one * 1f;

        }

    }

    /// <summary>
    /// Fewer than three points cannot form a polygon, so the previous mesh is kept. So it is in the
    /// texture modes (rotation, scale), which move no node.
    /// </summary>
    public void BuildShape()
    {
        if (_lr.Count < 3 || Singleton<CreatePathManager>.Instance.State == CreatePathState.Rot || Singleton<CreatePathManager>.Instance.State == CreatePathState.Escala)
        {
            return;
        }

        Mesh mesh = new Mesh();

        List<Vector3> verts = new List<Vector3>();
        List<int> indices = new List<int>();
        List<PolygonPoint> points = new List<PolygonPoint>();

        // Create a list of 2D points from the list of Vector3.
        for (int i = 0; i < _lr.Count; i++)
        {
            // MoveXY uses world x and y directly as the 2D outline.
            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY)
            {
                var p = _lr[i];
                points.Add(new PolygonPoint(p.x, p.y));
            }
            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXZ)
            {
                var p = _lr[i];

                // MoveXZ expresses each floor point in the reference frame: shift by its position,
                // rotate by its yaw, divide by its x scale. For a frame at x 2, z 1 with yaw 90°
                // and scale 2, point (3, 1) becomes (0, 1) after rotation and (0, 0.5) after
                // scaling.
                double x = p.x;
                double y = p.z;
                // The reference frame's yaw, in radians.
                double angulo = SistemaReferencia.transform.eulerAngles.y * Mathf.Deg2Rad;


                double centerX = SistemaReferencia.position.x;
                double centerY = SistemaReferencia.position.z;

                // rotacion
                double xn = (x - centerX) * System.Math.Cos(angulo) - (y - centerY) * System.Math.Sin(angulo);
                double yn = (x - centerX) * System.Math.Sin(angulo) + (y - centerY) * System.Math.Cos(angulo);

                // escalado
                double scale = SistemaReferencia.localScale.x;
                scale = 1 / scale;

                xn *= scale;
                yn *= scale;

                points.Add(new PolygonPoint(xn, yn));
            }
        }

        var center = GameObject.Find("sistema_referencia").transform.position;
        // Mask meshes lie flat at z = 1.5 and floor meshes at y = 0, in the mesh's local space.
        float alturaMascara = 1.5f;
        // Triangulate the polygon with Poly2Tri to get the triangle list.
        PolygonPoint[] polyPoints = points.ToArray();
        var poly = new Polygon(polyPoints);

        // Triangulate fills poly.Triangles with triangles whose corners are the given outline
        // points.
        P2T.Triangulate(poly);
        // The vertex list holds one vertex per outline point, in _lr order.
        foreach (var p in polyPoints)
        {
            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY)
                verts.Add(new Vector3(p.Xf, p.Yf, alturaMascara));

            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXZ)
                verts.Add(new Vector3(p.Xf, 0, p.Yf));
        }

        foreach (DelaunayTriangle t in poly.Triangles)
        {
            var tt = t.Points;
            Vector3 A = new Vector3();
            Vector3 B = new Vector3();
            Vector3 C = new Vector3();


            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXY)
            {
                A = new Vector3(tt._0.Xf, tt._0.Yf, alturaMascara);
                B = new Vector3(tt._1.Xf, tt._1.Yf, alturaMascara);
                C = new Vector3(tt._2.Xf, tt._2.Yf, alturaMascara);
            }

            if (Singleton<CreatePathManager>.Instance.State == CreatePathState.MoveXZ)
            {
                A = new Vector3(tt._0.Xf, 0, tt._0.Yf);
                B = new Vector3(tt._1.Xf, 0, tt._1.Yf);
                C = new Vector3(tt._2.Xf, 0, tt._2.Yf);
            }

            // Corners are mapped back to vertex indices by exact Vector3 equality, so two points
            // at the same position both resolve to the first. Adding A, C, B reverses the corner
            // order Poly2Tri reports, which sets the side Unity treats as the front face.
            indices.Add(verts.IndexOf(A));
            indices.Add(verts.IndexOf(C));
            indices.Add(verts.IndexOf(B));
        }

        // Build the new polygon from the triangle list.
        mesh.vertices = verts.ToArray();
        mesh.triangles = indices.ToArray();
        // Normals are recomputed from the new triangles before the mesh replaces the MeshFilter's
        // current one.
        mesh.RecalculateNormals();
        GetComponent<MeshFilter>().mesh = mesh;
    }

}
