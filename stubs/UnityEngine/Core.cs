// Stand-in for the Unity engine's static services: Time, Input, Debug, Application, Screen,
// QualitySettings, SystemInfo, Handheld, SceneManager, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        static float levelLoadTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static void LevelLoaded() => levelLoadTime = time;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            // realtimeSinceStartup grows by the fixed frame step, not by wall-clock time as in
            // Unity, so 60 frames of FrameTime always make one second here.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = levelLoadTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323 }

    /// <summary>Touch and keys come from the host: one finger, the device back key (Escape).</summary>
    public static class Input
    {
        static bool held, wasHeld, escapeRequested, escapeDown;

        /// <summary>Puts the finger down or lifts it from the next frame on.</summary>
        public static void SetTouch(bool down) => held = down;
        /// <summary>Presses the back key for one frame.</summary>
        public static void PressBack() => escapeRequested = true;

        static TouchPhase phase;
        static bool touching;

        internal static void BeginFrame()
        {
            touching = held || wasHeld;
            phase = held ? (wasHeld ? TouchPhase.Stationary : TouchPhase.Began) : TouchPhase.Ended;
            wasHeld = held;
            escapeDown = escapeRequested;
            escapeRequested = false;
        }

        internal static void Reset() { held = wasHeld = escapeRequested = escapeDown = touching = false; }

        public static int touchCount => touching ? 1 : 0;
        /// <summary>
        /// The index is ignored and the touch always sits at the centre of the fixed 1080x1920
        /// screen with fingerId 0; Unity throws for an index beyond touchCount and reports the
        /// finger's real position.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = phase, position = new Vector2(Screen.width / 2f, Screen.height / 2f) };

        public static bool GetKeyDown(KeyCode key) =>
            key == KeyCode.Escape ? escapeDown : key == KeyCode.Mouse0 && touching && phase == TouchPhase.Began;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("ERROR: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(string line)
        {
            EngineHost.LogLines.Add(line);
            EngineHost.Output?.Invoke(line);
        }
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string dataFolder;

        /// <summary>The device the game runs on: the stand-in plays an Android phone.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        /// <summary>
        /// Frames here keep the fixed step of EngineHost.FrameTime whatever is set, unlike Unity,
        /// which paces its frames by this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The data folder: PlayerPrefs and files the game writes. A setting (GAME_DATA_DIR).</summary>
        public static string persistentDataPath
        {
            get => dataFolder ??= Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");
            internal set { dataFolder = Path.GetFullPath(value); Directory.CreateDirectory(dataFolder); }
        }
        /// <summary>
        /// Unlike Unity, where dataPath is the game's installed data folder, this points at a Data
        /// subfolder inside the writable data folder.
        /// </summary>
        public static string dataPath => Path.Combine(persistentDataPath, "Data");
        /// <summary>The files bundled with the game: the host's Data folder beside the program.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Only logs the address; no browser opens, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size rather than the device's real resolution as Unity reports it;
        /// height likewise.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class SystemInfo
    {
        /// <summary>A phone with a GPU; a headless server would report Null.</summary>
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.OpenGLES3;
    }

    public static class Handheld { public static void Vibrate() => Debug.Log("Handheld.Vibrate"); }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLES3 = 11, Null = 4 }
}


namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    /// <summary>Loads the scene setups the host registered; a load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.activeScene;
        public static void LoadScene(string sceneName) => EngineHost.SceneLoadRequested(sceneName);
        public static void LoadScene(int sceneBuildIndex) => EngineHost.SceneLoadRequested(EngineHost.SceneNameAt(sceneBuildIndex) ?? ("#" + sceneBuildIndex));
    }
}
