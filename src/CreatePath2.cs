/*
 * Lets the user drag the handle objects under this GameObject, one per point of a closed outline,
 * and rebuilds a flat triangulated mesh from those points while the drag goes on. Update runs only
 * while CreatePathManager2 reports a selected path. On press it takes the child at
 * currentNodeIndex and moves it each frame in the plane chosen by the manager's State. It then
 * copies that position into _lr, retriangulates with Poly2Tri and calls DynamicTextureTiling. _lr
 * holds the points in child order, so list index and child index must agree for RelocateNodes,
 * MoveNode and the node highlighting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Poly2Tri;
using PolygonPoint = Poly2Tri.PolygonPoint;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;
using AutoTiling;

[RequireComponent (typeof(LineRenderer))]
public class CreatePath2 : MonoBehaviour
    {
        public GameObject PathHandle;
        public float depth = 26f;
        /// <summary>
        /// Path points in world space, one per child handle in the same order; BuildShape needs at
        /// least three of them.
        /// </summary>
        public List<Vector3> _lr;
        public Material Selected;
        public Material Normal;
        public Material NextNodeMaterial;
        /// <summary>
        /// Used directly as both a child index and an _lr index, so it must hold a valid child
        /// index before a press reaches Update.
        /// </summary>
        public int currentNodeIndex = -1;
        RaycastHit hit;
        GameObject other;
        int _lastCommad;
        // Get X by mouse position when pressed

        float mousexStart;
        // Get Y by mouse position when pressed
        float mouseyStart;
        public Vector3 previusPos;
        Vector3 currentPos;
        Vector3 offset;
        Vector3 offsetXY;
        Vector3 screenPoint;
        public Vector3 cursorPosition;
        GameObject currentNode;
        /// <summary>
        /// Transform of the object named sistema_referencia, found once in Start; its yaw sets the
        /// rotation applied to points in MoveXZ mode.
        /// </summary>
        Transform SistemaReferencia;

        // Use this for initialization
        void Start()
        {
            _lr = new List<Vector3>();
            other = null;
            SistemaReferencia = GameObject.Find("sistema_referencia").transform;
            // DynamicTextureTiling on this same GameObject; it is called after every rebuild of
            // the mesh.
            dtt = gameObject.GetComponent<DynamicTextureTiling>();
        }
        float z;
        DynamicTextureTiling dtt;
        // Update is called once per frame
        void Update()
        {
        if (!Singleton<CreatePathManager2>.Instance.IsPathSelected)
        {
            return;
        }
        // A click or drag on a UI element never moves a handle, nor does a drag that began on one.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            if (Input.GetMouseButtonDown(0)) currentNode = null;
            return;
        }

        // The handle to drag is chosen by currentNodeIndex, not by what is under the cursor, and
        // the press position becomes the origin of the drag.
        if (Input.GetMouseButtonDown(0))
            {
            currentNode = CurrentNode();
            mousexStart = Input.mousePosition.x;
            mouseyStart = Input.mousePosition.y;
            }

          

            // Drag and Drop
            if (Input.GetMouseButton(0) && currentNode != null)
            {
                
                if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXY)
                {
                Debug.Log("MASCARA");
                    // The offset is measured from the press, not from the last frame, and
                    // Translate adds it every frame. Holding the cursor 100 pixels right of the
                    // press moves the handle 100 × 0.0005 = 0.05 units along its local x each
                    // frame.
                    float mouseX = Input.mousePosition.x - mousexStart;
                    float mouseY = Input.mousePosition.y - mouseyStart;
                    float distRatio = .0005f;
                    currentNode.transform.Translate(new Vector3(mouseX * distRatio, mouseY * distRatio, 0), Space.Self);
                }

                if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXZ)
                {
                    float distRatio = .0005f;
                    float mouseX = Input.mousePosition.x - mousexStart;
                    float mouseY = Input.mousePosition.y - mouseyStart;
                    Debug.Log("ROT:"+currentNode.transform.eulerAngles.y);
                    
                    // The handle's yaw picks which local axes screen x and y map to, in 90 degree
                    // sectors centred on 0, 90, 180 and 270. At yaw 90 a cursor 100 pixels right
                    // gives Translate(0, 0, 0.05), and 100 pixels up gives Translate(-0.05, 0, 0).
                    if (currentNode.transform.eulerAngles.y < 45 || currentNode.transform.eulerAngles.y> 315) // Lo simple desde donde esta el sistema_referencia
                    {
                        currentNode.transform.Translate(new Vector3(mouseX * distRatio, 0, mouseY * distRatio), Space.Self);
                    }
                 
                    if (currentNode.transform.eulerAngles.y >= 45 && currentNode.transform.eulerAngles.y < 135)
                    {
                        currentNode.transform.Translate(new Vector3(-mouseY * distRatio, 0, mouseX * distRatio), Space.Self);
                    }
                 
                    if (currentNode.transform.eulerAngles.y >= 135 && currentNode.transform.eulerAngles.y < 225)
                    {
                        currentNode.transform.Translate(new Vector3(-mouseX * distRatio, 0, -mouseY * distRatio), Space.Self);
                    }
               
                    if (currentNode.transform.eulerAngles.y >= 225 && currentNode.transform.eulerAngles.y < 315)
                    {
                        currentNode.transform.Translate(new Vector3(mouseY * distRatio, 0, -mouseX  * distRatio), Space.Self);
                    }
                }
            

            // Order matters: the moved handle's position goes into _lr first, the mesh is rebuilt
            // from _lr, and only then is DynamicTextureTiling called.
            MoveNode();
                BuildShape();
            dtt.CreateMeshAndUVs();
        }

            

            // Release repeats the update once more so the final handle position lands in _lr and
            // the mesh.
            if(Input.GetMouseButtonUp(0) && currentNode != null)
            {
                MoveNode();
                BuildShape();
            dtt.CreateMeshAndUVs();
        }
        }

        /// <summary>
        /// Puts child i at _lr[i] in sibling order, so there must be at least as many points as
        /// children; with fewer than three points the handles stay where they are.
        /// </summary>
        public void RelocateNodes()
        {
            if (_lr.Count < 3) return;

            var index = 0;
            foreach (Transform child in transform)
            {
                child.position = _lr[index];
                index++;
            }
        }

        /// <summary>
        /// Returns the child at currentNodeIndex, which must lie between 0 and childCount - 1.
        /// </summary>
        public GameObject CurrentNode()
        {
            return transform.GetChild(currentNodeIndex).gameObject;
        }

        public void enableControls()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }

        public void disableControls()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Wraps past the last point back to 0: with 4 points and currentNodeIndex 3, (3 + 1) % 4 =
        /// 0 gives the first child. The modulus is _lr.Count, so this relies on one child per
        /// point.
        /// </summary>
        public GameObject NextNode()
        {
            var nextIndex = (currentNodeIndex + 1) % _lr.Count;
            return transform.GetChild(nextIndex).gameObject;
        }

        /// <summary>
        /// Copies the dragged handle's world position into slot currentNodeIndex of _lr, the same
        /// index CurrentNode used to pick the handle.
        /// </summary>
        private void MoveNode()
        {
            if (_lr.Count < 1) return;

            _lr[currentNodeIndex] = currentNode.transform.position;
        }

        /// <summary>
        /// Resets every handle to Normal at scale 0.05. It then marks the current one with Selected
        /// and, from three points on, the next one with NextNodeMaterial; in MoveXY both are
        /// enlarged to 0.1. Every child needs a MeshRenderer.
        /// </summary>
        public void DrawCurrentAndNextNode()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.GetComponent<MeshRenderer>().material = Normal;
                child.transform.localScale = Vector3.one * 0.05f;
            }

            CurrentNode().GetComponent<MeshRenderer>().material = Selected;
            if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXY)
                CurrentNode().transform.localScale = Vector3.one * 0.1f;

            if (_lr.Count < 3) return;

            NextNode().GetComponent<MeshRenderer>().material = NextNodeMaterial;
            if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXY)
                NextNode().transform.localScale = Vector3.one * 0.1f;
        }

       
    /// <summary>
    /// Rebuilds this object's MeshFilter mesh from _lr as a filled polygon. The points are
    /// projected to 2D for the manager's State and triangulated by Poly2Tri. Each triangle corner
    /// is then looked up again among the projected vertices to get its index. With fewer than three
    /// points the old mesh is kept.
    /// </summary>
    public void BuildShape()
        {
            if (_lr.Count < 3) return;
            
            Mesh mesh = new Mesh();
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            var polygonPoints = new List<PolygonPoint>();
            for (int i = 0; i < _lr.Count; i++)
            {
            
            // MoveXY keeps x and y and drops z.
            if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXY)
            {
                Debug.Log("CREADO XY**********"); 
                var v = _lr[i];
                polygonPoints.Add(new PolygonPoint(v.x, v.y));
            }
              
             if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXZ)
            {
                Debug.Log("CREADO XZ**********");
                var v = _lr[i];
                
                Debug.Log("X:" + this._lr[this.currentNodeIndex].x.ToString());
                Debug.Log("Y:" + this._lr[this.currentNodeIndex].y.ToString());
                Debug.Log("Z" + AddNodeCommand.z.ToString());
                Debug.Log("X" + AddNodeCommand.x.ToString());

                // MoveXZ works relative to AddNodeCommand.x and z, then rotates that offset by the
                // reference frame's yaw with the standard 2D rotation. With offset (1, 0) and yaw
                // 90 degrees, XPrime = cos 90 ≈ 0 and ZPrime = sin 90 = 1.
                double x = v.x - AddNodeCommand.x;
                double z = v.z - AddNodeCommand.z;
                
                // The reference frame's yaw, in radians.
                double angle = SistemaReferencia.transform.eulerAngles.y * Mathf.Deg2Rad;

                double XPrime = x * Math.Cos(angle) - z * Math.Sin(angle);
                double ZPrime = x * Math.Sin(angle) + z * Math.Cos(angle);
                polygonPoints.Add(new PolygonPoint(XPrime, ZPrime));

            }
               
            
            }
            
            var newCenter = GameObject.Find("sistema_referencia").transform.position;
            // MoveXY vertices sit 6 units before the reference object on z.
            float currentDepth = 6f;

        PolygonPoint[] polyPoints = polygonPoints.ToArray();
        Polygon poly = new Poly2Tri.Polygon(polyPoints);
                P2T.Triangulate(poly);
            
            // Vertices are added in path order; MoveXZ vertices lie at y = 0 with the rotated
            // offsets as x and z.
            foreach (var ap in polyPoints)
            {
            
            if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXY)
            {
                vertices.Add(new Vector3(ap.Xf, ap.Yf, newCenter.z - currentDepth));
            }
                
            if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXZ)
            {
                vertices.Add(new Vector3(ap.Xf, 0, ap.Yf));
            }
            
            }

            // poly.Triangles holds the result of P2T.Triangulate above, so that call must come
            // first.
            var delaunayTriangles = poly.Triangles;
            foreach (var t in delaunayTriangles)
            {
                var pp = t.Points;
                var v0 = new Vector3();
                var v1 = new Vector3();
                var v2 = new Vector3();
            
            
                if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXY)
            {
                v0 = new Vector3(pp._0.Xf, pp._0.Yf, newCenter.z - currentDepth);
                v1 = new Vector3(pp._1.Xf, pp._1.Yf, newCenter.z - currentDepth);
                v2 = new Vector3(pp._2.Xf, pp._2.Yf, newCenter.z - currentDepth);
            }
                
            if (Singleton<CreatePathManager2>.Instance.State == CreatePathState.MoveXZ)
            {
                v0 = new Vector3(pp._0.Xf, 0, pp._0.Yf);
                v1 = new Vector3(pp._1.Xf, 0, pp._1.Yf);
                v2 = new Vector3(pp._2.Xf, 0, pp._2.Yf);
            }
                
                // IndexOf finds each corner among the vertices built from the same points, so two
                // path points at one position share the first index. Writing v0, v2, v1 reverses
                // Poly2Tri's corner order, which flips which side of the triangles faces front.
                triangles.Add(vertices.IndexOf(v0));
                triangles.Add(vertices.IndexOf(v2));
                triangles.Add(vertices.IndexOf(v1));
            }

            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateNormals();
            
            GetComponent<MeshFilter>().mesh = mesh;

        }
    }
