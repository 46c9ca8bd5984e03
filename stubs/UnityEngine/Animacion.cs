// Stand-in for the Unity engine (UnityEngine): legacy animation (Animation, AnimationState, AnimationClip, WrapMode).
// States advance their time as Unity's do and apply their clip's curves (Curvas.cs) to the object each frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed partial class AnimationClip : Object
    {
        public float length { get; internal set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed partial class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length == 0f ? 0f : time / length; } set { time = value * length; } }
        public WrapMode wrapMode { get; set; }

        // Tiempo dentro del clip según el modo de repetición.
        internal float TiempoDelClip()
        {
            if (length <= 0f) return 0f;
            if (wrapMode == WrapMode.Loop) return Mathf.Repeat(time, length);
            if (wrapMode == WrapMode.PingPong) return Mathf.PingPong(time, length);
            return Mathf.Clamp(time, 0f, length);
        }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> estados = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get { return estados.Any(e => e.enabled); } }
        public AnimationState this[string name] { get { return estados.FirstOrDefault(e => e.name == name); } }
        public IEnumerator GetEnumerator() { return estados.GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            estados.RemoveAll(e => e.name == newName);
            estados.Add(new AnimationState(clip, newName));
        }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public bool IsPlaying(string name) { return this[name]?.enabled ?? false; }

        // Reproduce el clip por defecto desde su tiempo actual y para los demás.
        public bool Play()
        {
            AnimationState estado = clip == null ? null : estados.FirstOrDefault(e => e.clip == clip);
            if (estado == null) { Debug.LogWarning("Default clip could not be found in attached animations list."); return false; }
            return Reproducir(estado);
        }

        public bool Play(string animation)
        {
            AnimationState estado = this[animation];
            if (estado == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            return Reproducir(estado);
        }

        bool Reproducir(AnimationState estado)
        {
            foreach (AnimationState e in estados) if (e != estado) Parar(e);
            estado.enabled = true;
            estado.weight = 1f;
            return true;
        }

        // Parar también rebobina al principio.
        public void Stop() { foreach (AnimationState e in estados) Parar(e); }
        static void Parar(AnimationState e) { e.enabled = false; e.time = 0f; }

        // Aplica a la vez la pose de cada estado activo con peso.
        public void Sample()
        {
            foreach (AnimationState e in estados) if (e.enabled && e.weight > 0f) e.clip.SampleAnimation(gameObject, e.TiempoDelClip());
        }

        void Start() { if (playAutomatically && clip != null) Play(); }

        // Tras los Update de los scripts, como el sistema de animación de Unity.
        void LateUpdate()
        {
            foreach (AnimationState e in estados.Where(e => e.enabled))
            {
                e.time += Time.deltaTime * e.speed;
                bool fuera = e.time > e.length || e.time < 0f;
                if (fuera && e.wrapMode == WrapMode.ClampForever) e.time = Mathf.Clamp(e.time, 0f, e.length);
                // Al terminar queda en la pose del extremo alcanzado.
                if (e.weight > 0f) e.clip.SampleAnimation(gameObject, e.TiempoDelClip());
                if (fuera && e.wrapMode != WrapMode.ClampForever && e.wrapMode != WrapMode.Loop && e.wrapMode != WrapMode.PingPong) Parar(e);
            }
        }
    }
}
