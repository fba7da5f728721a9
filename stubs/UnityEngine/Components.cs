// Stands in for the Unity engine: the built-in components the scripts use. Nothing is drawn and
// no sound is heard: renderers keep their state, and a sound that starts prints a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material instanceMaterial;

        /// <summary>
        /// The drawn width and height, set by the example in place of a sprite's art.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);

        public Material material => instanceMaterial ??= new Material();

        public Bounds bounds => new Bounds(transform.position, new Vector3(size.x, size.y, 0));
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
        public Sprite sprite;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Animator : Component
    {
        private Dictionary<string, int> integers;
        private HashSet<string> triggers;

        public void SetTrigger(string name)
        {
            (triggers ??= new HashSet<string>()).Add(name);
        }

        public void SetInteger(string name, int value)
        {
            (integers ??= new Dictionary<string, int>())[name] = value;
        }

        internal int GetInteger(string name)
        {
            return integers != null && integers.TryGetValue(name, out int value) ? value : 0;
        }

        /// <summary>
        /// A trigger reads as set once SetTrigger ran; with no state machine here nothing consumes it.
        /// </summary>
        internal bool GetBool(string name)
        {
            return triggers != null && triggers.Contains(name);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;

        private bool playing;
        private float played;

        /// <summary>
        /// Holds until Stop, or for the clip's length of game time unless the source loops.
        /// </summary>
        public bool isPlaying => playing && !destroyed;

        public void Play()
        {
            playing = true;
            played = 0;
            Console.WriteLine("Sound: " + name);
        }

        public void Stop()
        {
            playing = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!playing)
                return;
            if (!loop && played >= (clip == null ? 0 : clip.length))
                playing = false;
            else
                played += deltaTime;
        }
    }

    public class Rigidbody2D : Component
    {
        private const float Damping = 3;
        private Vector2 velocity;

        /// <summary>
        /// A force over one step gives the body (of mass 1) a velocity that dies away.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * Engine.StepSeconds, velocity.y + force.y * Engine.StepSeconds);
        }

        internal void Move(float deltaTime)
        {
            transform.position += new Vector3(velocity.x, velocity.y, 0) * deltaTime;
            float keep = Math.Max(0, 1 - Damping * deltaTime);
            velocity = new Vector2(velocity.x * keep, velocity.y * keep);
        }
    }

    /// <summary>
    /// A box of the given size around the object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position;
            Vector3 b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }
}
