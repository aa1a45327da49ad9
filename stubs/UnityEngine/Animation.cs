// Stand-in for the Unity engine's Animation, Animator, AudioSource, ParticleSystem, CanvasGroup and
// TextMesh. Nothing moves or sounds: each keeps its state (the clip playing until its length has
// passed, parameters, alpha, play state) for the game's logic and the host's text screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        readonly Queue<string> queued = new Queue<string>();
        string playing;
        float endsAt;

        public void AddClip(AnimationClip clip, string newName) { clip.name = newName; clips[newName] = clip; }

        /// <summary>A clip the scene never gave is a placeholder of one second.</summary>
        public AnimationClip GetClip(string name)
        {
            if (!clips.TryGetValue(name, out AnimationClip c)) clips[name] = c = new AnimationClip { name = name };
            return c;
        }

        /// <summary>
        /// Always returns true, even for a name the object was never given, because GetClip
        /// supplies a placeholder; Unity's Play returns false when it has no clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            queued.Clear();
            playing = animation;
            endsAt = Time.time + GetClip(animation).length;
            return true;
        }

        public void PlayQueued(string animation)
        {
            if (Current() == null) Play(animation); else queued.Enqueue(animation);
        }

        public void Stop() { playing = null; queued.Clear(); }

        string Current()
        {
            while (playing != null && Time.time >= endsAt)
            {
                if (queued.Count == 0) { playing = null; break; }
                string next = queued.Dequeue();
                endsAt += GetClip(next).length;
                playing = next;
            }
            return playing;
        }

        public bool IsPlaying(string name) => Current() == name;
        public bool isPlaying => Current() != null;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        /// <summary>
        /// A trigger is kept as a string value and is never cleared here, whereas Unity resets a
        /// trigger once a transition uses it; GetBool on a trigger's name gives false.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = "trigger";
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop, isPlaying;
        public float volume = 1f;
        /// <summary>
        /// isPlaying stays true until Stop is called, since nothing plays out here; in Unity a clip
        /// that does not loop ends by itself and isPlaying turns false.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public Color startColor = Color.white;
        public float gravityModifier;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public MinMaxCurve gravityModifier { get => ps.gravityModifier; set => ps.gravityModifier = value.constant; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f };
        }
    }

    public class CanvasGroup : Behaviour
    {
        float a = 1f;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
        public bool interactable = true, blocksRaycasts = true;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
