// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, a deep copy of a hierarchy with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Clonador
    {
        internal static Object Instanciar(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject fuente = original as GameObject ?? (original as Component)?.gameObject;
            if (fuente == null)
            {
                Object copia = (Object)Activator.CreateInstance(original.GetType(), true);
                CopiarCampos(original, copia, new Dictionary<Object, Object>(), true);
                copia.name = original.name + "(Clone)";
                return copia;
            }
            Dictionary<Object, Object> mapa = new Dictionary<Object, Object>();
            bool antes = Motor.creandoRecurso;
            Motor.creandoRecurso = false;
            GameObject raiz;
            try { raiz = Copiar(fuente, mapa); }
            finally { Motor.creandoRecurso = antes; }
            foreach (KeyValuePair<Object, Object> par in mapa.ToList())
                if (par.Key is Component c && !(c is Transform)) CopiarCampos(c, par.Value, mapa, c.GetType().Assembly == typeof(Object).Assembly);
            raiz.name = fuente.name + "(Clone)";
            Transform t = raiz.transform;
            if (parent == null || worldPositionStays)
            {
                t.position = fuente.transform.position;
                t.rotation = fuente.transform.rotation;
                t.localScale = fuente.transform.localScale;
                if (parent != null) t.SetParent(parent, true);
            }
            else
            {
                t.SetParent(parent, false);
            }
            if (raiz.activeInHierarchy)
                foreach (Component c in raiz.GetComponentsInChildren<Component>(false)) Motor.Despertar(c);
            return original is GameObject ? (Object)raiz : mapa[original];
        }

        static GameObject Copiar(GameObject o, Dictionary<Object, Object> mapa)
        {
            GameObject g = new GameObject(o.name, o.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.tag = o.tag; g.layer = o.layer; g.activo = o.activo;
            mapa[o] = g;
            mapa[o.transform] = g.transform;
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localRotation = o.transform.localRotation;
            g.transform.localScale = o.transform.localScale;
            if (o.transform is RectTransform r) CopiarCampos(r, g.transform, mapa, true, typeof(RectTransform));
            foreach (Component c in o.componentes.Skip(1))
            {
                Component nuevo = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Agregar(nuevo, false);
                mapa[c] = nuevo;
            }
            foreach (Transform h in o.transform.hijos)
            {
                GameObject hijo = Copiar(h.gameObject, mapa);
                hijo.transform.padre = g.transform;
                g.transform.hijos.Add(hijo.transform);
            }
            return g;
        }

        static bool Serializado(FieldInfo f, bool todo)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return todo || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        // Los componentes del motor y los objetos [Serializable] se copian enteros; los scripts, como los serializa Unity
        // (públicos y [SerializeField]).
        static void CopiarCampos(object de, object a, Dictionary<Object, Object> mapa, bool todo, Type hasta = null, int nivel = 0)
        {
            for (Type t = de.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serializado(f, todo || t == typeof(Behaviour))) f.SetValue(a, Valor(f.GetValue(de), mapa, nivel));
                if (t == hasta) break;
            }
        }

        static object Valor(object v, Dictionary<Object, Object> mapa, int nivel)
        {
            // A null field of a [Serializable] class type stays null in this stub's clone, whereas
            // Unity's serializer gives the clone a new instance of that class.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object u) return mapa.TryGetValue(u, out Object copia) ? copia : u;
            if (nivel > 7) return v;
            if (v is Array arr)
            {
                Array nuevo = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) nuevo.SetValue(Valor(arr.GetValue(i), mapa, nivel + 1), i);
                return nuevo;
            }
            Type tipo = v.GetType();
            if (tipo.IsGenericType && tipo.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nueva = (IList)Activator.CreateInstance(tipo);
                foreach (object e in (IList)v) nueva.Add(Valor(e, mapa, nivel + 1));
                return nueva;
            }
            if (tipo.IsDefined(typeof(SerializableAttribute), false) && tipo.GetConstructor(Type.EmptyTypes) != null)
            {
                object nuevo = Activator.CreateInstance(tipo);
                CopiarCampos(v, nuevo, mapa, true, null, nivel + 1);
                return nuevo;
            }
            // Any other object (a Dictionary, or a class without [Serializable]) is shared by
            // original and clone here, whereas Unity does not serialize such fields, so its clone
            // keeps the field's initial value.
            return v;
        }
    }
}
