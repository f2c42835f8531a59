// Stand-in for the Unity engine: blank art, animation parameters, particles, input, time, logging,
// scenes and the attributes that the game scripts carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Blank art: a sprite is only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
        Material m_Material;
        public Material material => m_Material ??= new Material();
    }

    /// <summary>Keeps the parameters and the state last played; no clips.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string state { get; private set; }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void Play(string stateName) => state = stateName;
    }

    /// <summary>Alive while it plays (for its duration unless it loops); Stop ends it.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        bool stopped;
        readonly float startTime = Time.time;

        public void Stop(bool withChildren = true) => stopped = true;
        public bool IsAlive(bool withChildren = true) => !stopped && (loop || Time.time - startTime < duration);
    }

    public static class Time
    {
        public static float deltaTime => EngineHost.deltaTime;
        public static float time => EngineHost.frameCount * EngineHost.deltaTime;
        public static int frameCount => EngineHost.frameCount;
    }

    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        /// <summary>The host's side: the input of the next frame. A held button also reads as axis 1.</summary>
        public static void Set(Dictionary<string, float> axisValues, IEnumerable<string> buttons, bool pressed, bool released)
        {
            axes = axisValues;
            held = buttons.ToHashSet();
            down = pressed ? held : new HashSet<string>();
            up = released ? held : new HashSet<string>();
        }

        public static float GetAxisRaw(string axisName) =>
            axes.TryGetValue(axisName, out float v) ? v : held.Contains(axisName) ? 1 : 0;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.log(message?.ToString());
    }

    public static class Application
    {
        public static void Quit() => EngineHost.quitRequested = true;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => EngineHost.sceneIndex;
        public GameObject[] GetRootGameObjects() => EngineHost.roots.ToArray();
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene();
    }
}
