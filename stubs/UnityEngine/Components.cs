// A stand-in for the Unity engine and TextMeshPro, not the engine: the components and assets that the
// game's scripts call, written from those calls. Nothing is drawn, simulated or heard: what a person
// would see or hear is kept in fields or printed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezeRotation = 4 }

    /// <summary>
    /// No simulation: keeps its velocity and constraints, and nothing moves or falls by itself.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    /// <summary>
    /// Keeps its parameters; its state is the one last given to Play, since no clip runs.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public string State = "";

        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public void SetTrigger(string name) { Parameters[name] = "trigger"; }
        public void Play(string stateName) { State = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { shortNameHash = StringToHash(State) };
        }

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name)
            {
                hash = hash * 31 + c;
            }
            return hash;
        }

        internal override Component Clone()
        {
            var copy = (Animator)MemberwiseClone();
            copy.owner = null;
            copy.Parameters = new Dictionary<string, object>(Parameters);
            return copy;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Prints each sound it would play; isPlaying stays false, since nothing calls Play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get { return false; } }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[audio] {0}: {1} x{2}", name, clip?.name, volumeScale));
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Keeps each exposed value that is set and prints it; nothing is mixed.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[mixer] {0} = {1}", name, value));
            return true;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// An empty placeholder, only so that the scripts' import resolves.
    /// </summary>
    public class Tilemap : Component
    {
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
    }
}
