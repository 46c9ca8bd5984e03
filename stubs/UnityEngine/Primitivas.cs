// Stand-in for the Unity engine (UnityEngine): Renderer.bounds, SkinnedMeshRenderer, BoxCollider's box,
// GameObject.CreatePrimitive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Cube = 3 }

    public partial class Renderer
    {
        // La caja en el mundo de las 8 esquinas de la caja local de su malla (la del sprite en un SpriteRenderer, a
        // 100 píxeles por unidad); sin malla, una caja vacía en su posición.
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (this is SpriteRenderer sr) { if (sr.sprite == null) return new Bounds(transform.position, Vector3.zero); local = sr.CajaSprite(); }
                else
                {
                    Mesh m = this is SkinnedMeshRenderer smr ? smr.sharedMesh : GetComponent<MeshFilter>()?.sharedMesh;
                    if (m == null) return new Bounds(transform.position, Vector3.zero);
                    local = m.bounds;
                }
                Matrix4x4 a = localToWorldMatrix;
                Bounds b = new Bounds(a.MultiplyPoint3x4(local.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(a.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public sealed partial class SpriteRenderer
    {
        internal Bounds CajaSprite()
        {
            Rect r = sprite.rect;
            Vector2 piv = sprite.pivot;
            return new Bounds(new Vector3(r.width / 2f - piv.x, r.height / 2f - piv.y, 0f) / 100f, new Vector3(r.width, r.height, 0f) / 100f);
        }
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial class Collider
    {
        public bool isTrigger { get; set; }
    }

    public sealed partial class BoxCollider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public sealed partial class GameObject
    {
        // Un cubo de lado 1 (24 vértices, una cara de 4 por lado), centrado, con su MeshFilter, MeshRenderer y collider.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            if (type != PrimitiveType.Cube) throw new NotSupportedException("El sustituto solo hace cubos: " + type);
            GameObject g = new GameObject(type.ToString());
            Mesh m = new Mesh { name = type.ToString() };
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            foreach (Vector3 n in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
            {
                // Dos ejes de la cara con los que sus vértices van en el sentido de las agujas del reloj vistos de frente.
                Vector3 u = Mathf.Abs(n.y) > 0.5f ? Vector3.right : Vector3.up;
                Vector3 w = Vector3.Cross(n, u);
                Vector3 c = n * 0.5f;
                int b0 = v.Count;
                v.AddRange(new[] { c - u * 0.5f - w * 0.5f, c + u * 0.5f - w * 0.5f, c + u * 0.5f + w * 0.5f, c - u * 0.5f + w * 0.5f });
                t.AddRange(new[] { b0, b0 + 1, b0 + 2, b0, b0 + 2, b0 + 3 });
            }
            m.vertices = v.ToArray();
            m.triangles = t.ToArray();
            m.RecalculateNormals();
            g.AddComponent<MeshFilter>().sharedMesh = m;
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            g.AddComponent<BoxCollider>();
            return g;
        }
    }
}
