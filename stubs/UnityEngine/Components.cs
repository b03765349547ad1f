// Stand-in for the Unity engine: the built-in components that the scripts use, doing their work plainly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Moves its object by its velocity each frame and sends OnTriggerEnter2D on each first overlap.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        HashSet<Collider2D> touching;

        void Update()
        {
            transform.position += velocity * Engine.deltaTime;
            Collider2D own = GetComponent<Collider2D>();
            touching ??= new HashSet<Collider2D>();
            foreach (Collider2D other in FindObjectsOfType<Collider2D>())
            {
                if (other == own)
                    continue;
                // Any overlap counts here, unlike Unity, which needs a trigger collider.
                if (!own.Overlaps(other))
                    touching.Remove(other);
                else if (touching.Add(other))
                    Engine.SendAll(gameObject, "OnTriggerEnter2D", other);
                if (!Alive())
                    return;
            }
        }
    }

    // A box of the given size around its object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    // Plays one clip: when it starts and on Play; once the clip's length has passed, its end event is sent.
    public class Animator : Behaviour
    {
        public float length;
        public string endEvent;
        float left = -1;

        void Start() { Play(null); }

        /// <summary>
        /// The state name is ignored here, unlike Unity, which plays the named state.
        /// </summary>
        public void Play(string stateName) { left = length; }

        void Update()
        {
            if (left < 0)
                return;
            left -= Engine.deltaTime;
            if (left <= 0)
            {
                left = -1;
                if (endEvent != null)
                    Engine.SendAll(gameObject, endEvent);
            }
        }
    }

    // Plays nothing aloud: prints each clip that it plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("♪ " + clip.name);
        }

        public void Stop() { isPlaying = false; }

        public void Pause() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { Console.WriteLine("♪ " + clip.name); }
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text) { this.text = text; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
