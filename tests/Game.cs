// Test helper: a fresh engine, data folder and scene list for each test, the host's own scene
// setups, and the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        /// <summary>Resets the engine onto an empty data folder and loads the named scene.</summary>
        public static void Start(string scene = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            GameHost.Program.RegisterScenes();
            EngineHost.Output = s => Console.WriteLine(s);
            EngineHost.Reset(dir);
            if (scene != null) EngineHost.LoadScene(scene);
        }

        /// <summary>A fresh game with the given prefs, past the splash screen into the main menu.</summary>
        public static player_mover MainMenu(params (string key, object value)[] prefs)
        {
            Start();
            UnityEngine.Random.InitState(7);
            foreach (var (key, value) in prefs)
            {
                if (value is int i) PlayerPrefs.SetInt(key, i);
                else if (value is float f) PlayerPrefs.SetFloat(key, f);
                else PlayerPrefs.SetString(key, (string)value);
            }
            EngineHost.LoadScene("splash");
            EngineHost.Run(3.2f);
            return player_mover.PlayerMover;
        }

        public static void Run(string commands)
        {
            foreach (string line in commands.Split('\n')) GameHost.Program.Execute(line);
        }

        public static string Screen() => GameHost.Program.Screen();

        public static bool Logged(string text) => EngineHost.LogLines.Any(l => l.Contains(text));

        public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>The text of the active object with that name, or null.</summary>
        public static string Text(string name) =>
            EngineHost.Objects().Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<TMPro.TMP_Text>()?.text ?? g.GetComponent<TextMesh>()?.text).FirstOrDefault();

        public static GameObject Object(string name) => EngineHost.Objects().FirstOrDefault(g => g.name == name);
    }
}
