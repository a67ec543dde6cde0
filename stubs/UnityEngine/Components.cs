// Stand-in for Unity's engine (not the engine): Animator with host-given clips, lights, renderers, text, particles, audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class Clip { public string name; public int hash; public float length; public Vector3 move; public bool moves; public string[] events; }
        class Playing { public Clip clip; public float start; public Vector3 from; }
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        [SerializeField] List<Clip> clips = new List<Clip>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        List<Playing> playing = new List<Playing>();

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            names[(int)h] = name;
            return (int)h;
        }

        // Host API: setting that trigger (or bool to true) plays the clip; at its end the events are sent to this GameObject.
        public void AddClip(string parameter, float length, params string[] endEvents) => Add(parameter, length, Vector3.zero, false, endEvents);
        public void AddClip(string parameter, float length, Vector3 move, params string[] endEvents) => Add(parameter, length, move, true, endEvents);
        void Add(string p, float length, Vector3 move, bool moves, string[] events) =>
            clips.Add(new Clip { name = p, hash = StringToHash(p), length = length, move = move, moves = moves, events = events });

        public void SetTrigger(int id)
        {
            Console.Out.WriteLine("[anim " + gameObject.name + "] " + (names.TryGetValue(id, out var n) ? n : id.ToString()));
            Begin(id);
        }
        /// <summary>
        /// Does nothing here; in Unity it clears a trigger that is set but not yet consumed.
        /// </summary>
        public void ResetTrigger(int id) { }
        public void SetBool(int id, bool value) { bools[id] = value; if (value) Begin(id); }
        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(playing.Count == 0 ? "idle" : playing[0].clip.name);

        // A clip already playing goes on: a trigger or bool set again does not restart it.
        void Begin(int id)
        {
            foreach (var c in clips)
                if (c.hash == id && playing.Find(x => x.clip == c) == null)
                    playing.Add(new Playing { clip = c, from = transform.localPosition, start = Time.time });
        }

        internal void Advance()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (var p in playing.ToArray())
            {
                if (!playing.Contains(p)) continue;
                var c = p.clip;
                float t = Time.time - p.start;
                bool end = t >= c.length - 1e-4f;
                if (c.moves) transform.localPosition = p.from + c.move * (end ? 1 : t / c.length);
                if (!end) continue;
                playing.Remove(p);
                foreach (var e in c.events) gameObject.SendMessage(e);
                if (GetBool(c.hash)) Begin(c.hash);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => name == state;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
        internal override void EnabledChanged() => Console.Out.WriteLine("[light " + gameObject.name + "] " + (enabled ? "on" : "off"));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        bool own;
        public Material sharedMaterial { get => m_Material; set { m_Material = value; own = false; } }
        // As Unity: the first get makes this renderer its own copy of the shared material.
        public Material material
        {
            get { if (!own) { m_Material = m_Material is null ? new Material("Default-Material") : new Material(m_Material); own = true; } return m_Material; }
            set { m_Material = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gives the shared mesh itself, unlike Unity, whose mesh getter makes this filter its own
        /// copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; floats = new Dictionary<string, float>(source.floats); }
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public Color color = Color.white;
        public string text { get => m_Text; set { if (m_Text == value) return; m_Text = value; Console.Out.WriteLine("[text " + gameObject.name + "] " + value); } }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startLifetime = 5;
        [SerializeField] float m_Rate = 10;
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public float rateOverTime
            {
                get => ps.m_Rate;
                set
                {
                    if (value > 0 != ps.m_Rate > 0) Console.Out.WriteLine("[particles " + ps.gameObject.name + "] " + (value > 0 ? "emitting" : "stopped"));
                    ps.m_Rate = value;
                }
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip has ended.
        /// </summary>
        public void Play() { isPlaying = true; if (clip != null) Console.Out.WriteLine("[sound] " + clip.name); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { if (clip != null) Console.Out.WriteLine("[sound] " + clip.name); }
    }
}
