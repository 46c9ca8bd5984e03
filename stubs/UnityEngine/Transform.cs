// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform, with the local/world maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform padre;
        internal readonly List<Transform> hijos = new List<Transform>();
        Vector3 posLocal = Vector3.zero;
        Quaternion rotLocal = Quaternion.identity;
        Vector3 escLocal = Vector3.one;

        internal void CopiarDe(Transform t)
        {
            posLocal = t.posLocal; rotLocal = t.rotLocal; escLocal = t.escLocal;
            padre = t.padre;
            hijos.AddRange(t.hijos);
            foreach (Transform h in hijos) h.padre = this;
            if (padre != null) padre.hijos[padre.hijos.IndexOf(t)] = this;
        }

        public Vector3 localPosition { get { return posLocal; } set { posLocal = value; } }
        public Quaternion localRotation { get { return rotLocal; } set { rotLocal = value.normalized; } }
        public Vector3 localScale { get { return escLocal; } set { escLocal = value; } }
        public Vector3 localEulerAngles { get { return rotLocal.eulerAngles; } set { rotLocal = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return padre == null ? posLocal : padre.localToWorldMatrix.MultiplyPoint3x4(posLocal); }
            set { posLocal = padre == null ? value : padre.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return padre == null ? rotLocal : padre.rotation * rotLocal; }
            set { rotLocal = (padre == null ? value : Quaternion.Inverse(padre.rotation) * value).normalized; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            // This is the plain component-wise product of the scales. Under a rotated,
            // non-uniformly scaled parent, Unity derives lossyScale from the full world matrix, so
            // the two differ.
            get { return padre == null ? escLocal : Vector3.Scale(padre.lossyScale, escLocal); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(posLocal, rotLocal, escLocal);
                return padre == null ? local : padre.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
        public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }
        public Vector3 TransformVector(Vector3 vector) { return localToWorldMatrix.MultiplyVector(vector); }
        public Vector3 InverseTransformVector(Vector3 vector) { return worldToLocalMatrix.MultiplyVector(vector); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = rotLocal * q;
            else rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Transform parent { get { return padre; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.padre != null) t = t.padre; return t; } }
        public int childCount { get { return hijos.Count; } }
        public Transform GetChild(int index) { return hijos[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, padre)) return;
            Vector3 pos = position, esc = lossyScale;
            Quaternion rot = rotation;
            padre?.hijos.Remove(this);
            padre = p;
            p?.hijos.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ep = p == null ? Vector3.one : p.lossyScale;
                escLocal = new Vector3(Dividir(esc.x, ep.x), Dividir(esc.y, ep.y), Dividir(esc.z, ep.z));
            }
        }
        static float Dividir(float a, float b) { return b == 0f ? 0f : a / b; }

        public int GetSiblingIndex() { return padre == null ? Motor.IndiceRaiz(this) : padre.hijos.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while Unity also reorders root objects within
            // the scene.
            if (padre == null) return;
            padre.hijos.Remove(this);
            padre.hijos.Insert(Mathf.Clamp(index, 0, padre.hijos.Count), this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string parte in n.Split('/'))
            {
                Transform encontrado = null;
                foreach (Transform h in t.hijos) if (h.name == parte) { encontrado = h; break; }
                if (encontrado == null) return null;
                t = encontrado;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.padre) if (t == parent) return true;
            return false;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(hijos).GetEnumerator(); }
    }

    public sealed partial class RectTransform : Transform
    {
        /// <summary>
        /// The anchored position is the local position whatever the anchors are. Unity measures it
        /// from the anchor reference point, so the two differ unless the anchors meet at the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// These are stored on their own and do not follow sizeDelta or the anchored position,
        /// whereas Unity derives offsetMin and offsetMax from them and updates both when either is
        /// set.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
