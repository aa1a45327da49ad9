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
            EngineHost.Output = null;
            EngineHost.Reset(dir);
            if (scene != null) EngineHost.LoadScene(scene);
        }

        public static void Run(string commands)
        {
            foreach (string line in commands.Split('\n')) GameHost.Program.Execute(line);
        }

        public static string Screen() => GameHost.Program.Screen();

        public static bool Logged(string text) => EngineHost.LogLines.Any(l => l.Contains(text));

        public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    }
}
