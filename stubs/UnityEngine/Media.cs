// Stand-in for the Unity engine's media and player services, not Unity itself. Nothing is drawn and no
// sound card is used: an AudioSource that plays prints its clip's name unless it is muted.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        double startedAt;

        public bool isPlaying => playing && (loop || clip == null || Host.now - startedAt < clip.length);

        // Heard, and so printed, at the end of the frame.
        public void Play()
        {
            playing = true;
            startedAt = Host.now;
            Host.sounds.Add(this);
        }

        public void Stop() => playing = false;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values are kept only in memory for this run. Unity writes PlayerPrefs to storage and
        /// keeps them between runs.
        /// </summary>
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public enum RuntimePlatform { LinuxPlayer, WebGLPlayer }

    public static class Application
    {
        /// <summary>
        /// This stub always reports LinuxPlayer. Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class RawImage : Graphic { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}
