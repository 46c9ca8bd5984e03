// Stand-in for the Unity engine (UnityEngine): AnimationCurve and the curves of legacy AnimationClips (SetCurve,
// SampleAnimation) that move the Transforms under an object by their path relative to it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationCurve
    {
        readonly List<(float tiempo, float valor)> claves;

        internal AnimationCurve(IEnumerable<(float, float)> claves) { this.claves = claves.OrderBy(c => c.Item1).ToList(); }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new[] { (timeStart, valueStart), (timeEnd, valueEnd) });
        }

        public int length { get { return claves.Count; } }
        internal float fin { get { return claves.Count == 0 ? 0f : claves[claves.Count - 1].tiempo; } }

        // Recta entre claves; antes de la primera y tras la última, el valor de la clave extrema.
        public float Evaluate(float time)
        {
            if (claves.Count == 0) return 0f;
            if (time <= claves[0].tiempo) return claves[0].valor;
            for (int i = 1; i < claves.Count; i++)
            {
                if (time > claves[i].tiempo) continue;
                var (t0, v0) = claves[i - 1];
                var (t1, v1) = claves[i];
                return v0 + (v1 - v0) * (time - t0) / (t1 - t0);
            }
            return claves[claves.Count - 1].valor;
        }
    }

    public sealed partial class AnimationClip
    {
        // Curva por ruta relativa y propiedad ("localPosition.x", "localRotation.w", "localScale.z").
        readonly Dictionary<(string ruta, string propiedad), AnimationCurve> curvas = new Dictionary<(string, string), AnimationCurve>();

        // Solo se animan Transforms; la duración llega hasta la última clave.
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            if (type != typeof(Transform)) return;
            if (curve == null) { curvas.Remove((relativePath, propertyName)); return; }
            curvas[(relativePath, propertyName)] = curve;
            length = Mathf.Max(length, curve.fin);
        }

        // Las componentes sin curva conservan su valor; el giro se normaliza.
        public void SampleAnimation(GameObject go, float time)
        {
            foreach (var porRuta in curvas.GroupBy(c => c.Key.ruta))
            {
                Transform t = porRuta.Key == "" ? go.transform : go.transform.Find(porRuta.Key);
                if (t == null) continue;
                Vector3 p = t.localPosition, s = t.localScale;
                Quaternion q = t.localRotation;
                float[] r = { q.x, q.y, q.z, q.w };
                bool mueve = false, gira = false, escala = false;
                foreach (var c in porRuta)
                {
                    string[] partes = c.Key.propiedad.Split('.');
                    int i = "xyzw".IndexOf(partes[1]);
                    float v = c.Value.Evaluate(time);
                    if (partes[0] == "localPosition") { p[i] = v; mueve = true; }
                    else if (partes[0] == "localRotation") { r[i] = v; gira = true; }
                    else if (partes[0] == "localScale") { s[i] = v; escala = true; }
                }
                if (mueve) t.localPosition = p;
                if (gira) t.localRotation = new Quaternion(r[0], r[1], r[2], r[3]).normalized;
                if (escala) t.localScale = s;
            }
        }
    }
}
