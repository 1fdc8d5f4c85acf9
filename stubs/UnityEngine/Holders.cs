// Stand-in for Unity's audio, particles, animators, renderers, lights, cameras and canvases (no
// Unity here). Nothing is drawn and no sound is made: each keeps the values that the scripts give
// it, so that the host can show them. A particle system that doesn't loop stops by itself when its
// duration has passed in game time; one whose stop action is Disable turns its object off as it stops.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays in real time: isPlaying turns false once a clip that doesn't loop has run its length.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float startedAt;

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startedAt = Engine.realTime + delay;
        }

        public void Stop()
        {
            playing = false;
        }

        public bool isPlaying
        {
            get { return playing && clip != null && Engine.realTime >= startedAt && (loop || Engine.realTime < startedAt + clip.length); }
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting,
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable,
    }

    public class ParticleSystem : Component
    {
        bool playing;
        float playedAt;
        internal bool playsOnAwake;
        internal float duration = 5;
        internal bool loop = true;
        internal ParticleSystemStopAction stopAction;
        internal Color startColor = Color.white;
        internal Gradient colorOverLifetimeColor;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
            // Unlike Unity, which turns the object off with a Disable stop action only once the
            // last particles have died, this stub turns it off as soon as Stop is called.
            if (stopAction == ParticleSystemStopAction.Disable)
            {
                gameObject.SetActive(false);
            }
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            // Both arguments are ignored here. Unity also stops child particle systems when
            // withChildren is true, and clears live particles on StopEmittingAndClear. This stub
            // stops only this system and has no particles to clear.
            Stop();
        }

        // Called each frame: a system that doesn't loop stops once its duration has passed in game time.
        internal void Run()
        {
            if (playing && !loop && Time.time >= playedAt + duration)
            {
                Stop();
            }
        }

        internal override void Activated()
        {
            if (playsOnAwake)
            {
                Play();
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }

            public bool playOnAwake
            {
                get { return system.playsOnAwake; }
                set { system.playsOnAwake = value; }
            }

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            public ParticleSystemStopAction stopAction
            {
                get { return system.stopAction; }
                set { system.stopAction = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Gradient color
            {
                get { return system.colorOverLifetimeColor; }
                set { system.colorOverLifetimeColor = value; }
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    // Keeps the last trigger set and the last state played; its current clip is its controller's
    // first.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        internal string lastTrigger;
        internal string lastState;

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }

        public void Play(string stateName)
        {
            lastState = stateName;
        }

        /// <summary>
        /// layerIndex is ignored, so every layer reports the same clip.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = runtimeAnimatorController.animationClips[0] } };
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        internal override Object Copy()
        {
            return new Material(this);
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth;
        public float endWidth;
        public Color startColor;
        public Color endColor;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // The active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
    }
}
