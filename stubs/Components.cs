// Stand-in for Unity's built-in components and services (Animator, colliders, Rigidbody2D, Camera, AudioSource,
// LayerMask, PlayerPrefs, Input, Application, WaitForSeconds, attributes): not Unity's code, only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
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

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Plays one-second clips: a state's normalizedTime goes from 0 to 1 in a second.
    public class Animator : Behaviour
    {
        [SerializeField] private string state = "";
        private float normalizedTime;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, normalizedTime);

        /// <summary>
        /// CrossFade jumps to the state at once and ignores normalizedTransitionDuration, unlike
        /// Unity, which blends between states over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            state = stateName;
            normalizedTime = 0f;
        }

        internal void Advance(float deltaTime) => normalizedTime += deltaTime;
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        public AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name) => state == name;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>
        /// Ignores rotation, scale and the collider's offset, which Unity's BoxCollider2D takes
        /// into account.
        /// </summary>
        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 distance = transform.position - other.transform.position;
            return Math.Abs(distance.x) < (size.x + other.size.x) / 2f && Math.Abs(distance.y) < (size.y + other.size.y) / 2f;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    // An orthographic camera on a 1920 x 1080 screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Takes the first live camera whatever its tag, while Unity's Camera.main takes an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / 1080f;
            return transform.position + new Vector3((position.x - 960f) * unitsPerPixel, (position.y - 540f) * unitsPerPixel, position.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void Stop() => isPlaying = false;
    }

    // Reads the layer names from the project's ProjectSettings/TagManager.asset, copied beside the build.
    public static class LayerMask
    {
        private static List<string> layers;

        public static int NameToLayer(string layerName)
        {
            layers ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(line => line.Trim() != "layers:").Skip(1)
                .TakeWhile(line => line.TrimStart().StartsWith("-"))
                .Select(line => line.Trim().Substring(1).Trim()).ToList();
            return layers.IndexOf(layerName);
        }
    }

    /// <summary>
    /// Values live only in memory and are never saved, unlike Unity, which stores them on disk.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }
}
