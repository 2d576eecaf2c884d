// Stand-in for the Unity engine's components that play or lay out content (UnityEngine.Animator, AudioSource,
// ParticleSystem, Canvas, CanvasGroup, Collider, Collider2D, BoxCollider2D): they keep their state and render nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        string state;
        int layer;
        List<string> triggers = new List<string>();

        public float speed { get; set; } = 1f;

        // The controller comes with the animator's art; a blank one (no clips) when none was set.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (m_Controller == null)
                    m_Controller = new RuntimeAnimatorController();
                return m_Controller;
            }
            set { m_Controller = value; }
        }

        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer)
        {
            state = stateName;
            this.layer = layer;
            Host.AnimationPlayed?.Invoke(this, stateName);
        }

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
        }

        public void ResetTrigger(string name) { triggers.Remove(name); }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        bool paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; paused = false; }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (playing) paused = true;
            playing = false;
        }

        public void UnPause()
        {
            if (paused) playing = true;
            paused = false;
        }

        // A one-shot plays over whatever the source plays and changes nothing of it.
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class ParticleSystem : Component
    {
        float m_Duration = 1f;
        Particle[] particles = new Particle[0];

        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public float duration { get { return m_Duration; } }
        public MainModule main { get { return new MainModule(this); } }

        public void Play() { }
        public void Stop() { }

        public void Emit(int count)
        {
            int n = System.Math.Min(particles.Length + count, maxParticles);
            Particle[] p = new Particle[n];
            System.Array.Copy(particles, p, System.Math.Min(particles.Length, n));
            for (int i = particles.Length; i < n; i++)
                p[i] = new Particle { position = transform.position, startSize = 1f, color = startColor };
            particles = p;
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, this.particles.Length);
            System.Array.Copy(this.particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            Particle[] p = new Particle[System.Math.Min(size, maxParticles)];
            System.Array.Copy(particles, p, p.Length);
            this.particles = p;
        }

        public struct MainModule
        {
            ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float startSize { get; set; }
            public Color32 color { get; set; }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // Nothing is laid out here, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Collider : Component
    {
        // size of the collider's box before the object's scale
        internal Vector3 size = new Vector3(1f, 1f, 1f);

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                return new Bounds(transform.position, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }
}
