// Stand-in of the Unity engine: time, input, randomness, the log, the animator, renderers, UI, events and scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's time, input, randomness, logging, animator, rendering, UI, event and scene
    /// calls with plain static fields and collections.
    /// </summary>
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
        /// <summary>
        /// This is a plain copy of deltaTime, unlike Unity, which averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
    }

    public enum KeyCode { Escape, Joystick1Button9 }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();

        /// <summary>
        /// Returns the stored value unsmoothed, so GetAxis and GetAxisRaw agree, whereas Unity
        /// smooths keyboard axes in GetAxis.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !previous.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && previous.Contains(buttonName);
        public static bool GetKeyDown(string name) => GetButtonDown(name);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key == KeyCode.Escape ? "escape" : "joystick button 9");
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets Host.QuitRequested, unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public float speed;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public Dictionary<string, int> parameters = new Dictionary<string, int>();
        public HashSet<string> triggers = new HashSet<string>();

        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out int v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>
        /// Reads the trigger set, unlike Unity, where GetBool reads a bool parameter.
        /// </summary>
        public bool GetBool(string name) => triggers.Contains(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { speed = speed };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public override string ToString() => color.ToString();
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) => positions = points.Take(positionCount).ToArray();
    }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
