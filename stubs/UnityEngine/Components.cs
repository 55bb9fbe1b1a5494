// Stand-in for Unity's engine (UnityEngine): the components, assets and attributes the scripts
// use, plain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    // Handed to OnCollisionEnter; the host makes it for the other object.
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float drag;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;

        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var value) ? value : new Vector2(0, 0);
    }

    public class Renderer : Component
    {
        Material current;

        // A material is made on first read.
        public Material material
        {
            get => current ??= new Material();
            set => current = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>
        /// Both play methods are empty here; Unity's AudioSource plays the clip.
        /// </summary>
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        /// <summary>
        /// Stays true for the last name given to Play, without end; Unity's turns false once the
        /// clip finishes.
        /// </summary>
        public bool IsPlaying(string name) => playing == name;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
