// Stand-in for the Unity engine (UnityEngine): legacy animation (Animation, AnimationState, AnimationClip, WrapMode).
// Clips here carry no curves, so sampling moves nothing; states keep and advance their time as Unity's do.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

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
            foreach (AnimationState e in estados) if (e != estado) Parar(e);
            estado.enabled = true;
            estado.weight = 1f;
            return true;
        }

        // Parar también rebobina al principio.
        public void Stop() { foreach (AnimationState e in estados) Parar(e); }
        static void Parar(AnimationState e) { e.enabled = false; e.time = 0f; }

        // Los clips no llevan curvas: aplicar la pose de los estados no cambia nada.
        public void Sample() { }

        void Start() { if (playAutomatically && clip != null) Play(); }

        // Tras los Update de los scripts, como el sistema de animación de Unity.
        void LateUpdate()
        {
            foreach (AnimationState e in estados.Where(e => e.enabled))
            {
                e.time += Time.deltaTime * e.speed;
                bool fuera = e.time > e.length || e.time < 0f;
                if (!fuera) continue;
                if (e.wrapMode == WrapMode.ClampForever) e.time = Mathf.Clamp(e.time, 0f, e.length);
                else if (e.wrapMode != WrapMode.Loop && e.wrapMode != WrapMode.PingPong) Parar(e);
            }
        }
    }
}
