// The start: plays the engine's part for the game. Registers the scenes in build order, loads
// scene 0 and runs the commands read from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static class Program
    {
        /// <summary>Layers of the physics settings: what the player and its kattay collider touch.</summary>
        public const int PlayerLayer = 8, ObstacleLayer = 9, KattayLayer = 10, KattayDetectorLayer = 11;

        public static void RegisterScenes()
        {
            if (EngineHost.SceneNames.Any()) return;
            Physics2D.IgnoreLayerCollision(PlayerLayer, KattayLayer);
            Physics2D.IgnoreLayerCollision(KattayDetectorLayer, ObstacleLayer);
            Physics2D.IgnoreLayerCollision(KattayDetectorLayer, 0);
            EngineHost.RegisterScene("splash", SplashScene.Setup);
            EngineHost.RegisterScene("main", MainScene.Setup);
            EngineHost.RegisterScene("lobby", LobbyScene.Setup);
            EngineHost.RegisterScene("mul_main", RaceScene.Setup);
            EngineHost.RegisterScene("tutorial", TutorialScene.Setup);
        }

        /// <summary>Reads the settings that are not the engine's own.</summary>
        public static void ApplySettings()
        {
            string broadcast = Environment.GetEnvironmentVariable("PELBEVIK_BROADCAST");
            if (!string.IsNullOrEmpty(broadcast)) PelbeVik.Broadcaster.BroadcastAddress = IPAddress.Parse(broadcast);
        }

        public static int Main(string[] args)
        {
            ApplySettings();
            RegisterScenes();
            EngineHost.Reset(Application.persistentDataPath);
            EngineHost.LoadScene(EngineHost.SceneNames.First());
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Execute(line);
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>
        /// Runs one command line; what it prints goes to Debug's output. An exception in the game's
        /// handlers is logged and the game goes on, as the engine does.
        /// </summary>
        public static void Execute(string line)
        {
            try { Run(line); }
            catch (Exception e) { Debug.LogError($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}"); }
        }

        static void Run(string line)
        {
            string[] parts = line.Trim().Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "": break;
                case "wait": EngineHost.Run(ParseFloat(arg)); break;
                case "hold":
                    Input.SetTouch(true);
                    EngineHost.Run(ParseFloat(arg));
                    Input.SetTouch(false);
                    break;
                case "click": Click(arg); break;
                case "type": Type(arg); break;
                case "answer":
                    if (!VoxelBusters.NativePlugins.NPBinding.UI.Answer(arg)) Debug.Log("no open dialog has a button " + arg);
                    break;
                case "slide": Slide(arg); break;
                case "back": Input.PressBack(); EngineHost.Frame(); break;
                case "screen": EngineHost.Output?.Invoke(Screen()); break;
                default: Debug.Log("unknown command: " + parts[0]); break;
            }
        }

        static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Active objects that no fully transparent CanvasGroup above them hides.</summary>
        static IEnumerable<GameObject> Active() => EngineHost.Objects().Where(g => g.activeInHierarchy && !Groups(g).Any(c => c.alpha == 0));

        static IEnumerable<CanvasGroup> Groups(GameObject g) => g.GetComponentsInParent<CanvasGroup>();

        /// <summary>Presses the named button; an object with a collider and no button gets the tap (OnMouseDown).</summary>
        static void Click(string name)
        {
            GameObject g = Active().FirstOrDefault(o => o.name == name && (o.GetComponent<Button>() != null || o.GetComponent<Collider2D>() != null));
            Button b = g?.GetComponent<Button>();
            if (b != null && b.interactable && Groups(g).All(c => c.interactable)) b.onClick.Invoke();
            else if (g != null && b == null) foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) EngineHost.Send(mb, "OnMouseDown");
            else Debug.Log("no active button " + name);
        }

        /// <summary>The active T whose object's name starts the argument (names may have spaces), and the rest.</summary>
        static (T, string) Named<T>(string arg) where T : Component
        {
            T c = Active().Select(g => g.GetComponent<T>()).Where(x => x != null && (arg == x.name || arg.StartsWith(x.name + " ")))
                .OrderByDescending(x => x.name.Length).FirstOrDefault();
            return (c, c == null ? "" : arg.Substring(c.name.Length).Trim());
        }

        /// <summary>"NAME TEXT": types the text into the active input field and ends the edit.</summary>
        static void Type(string arg)
        {
            (InputField f, string text) = Named<InputField>(arg);
            if (f == null) { Debug.Log("no active input field " + arg); return; }
            f.text = text;
            f.onEndEdit.Invoke(text);
        }

        /// <summary>"NAME VALUE": moves the active slider to the value.</summary>
        static void Slide(string arg)
        {
            (Slider s, string value) = Named<Slider>(arg);
            if (s == null) Debug.Log("no active slider " + arg);
            else s.value = ParseFloat(value);
        }

        /// <summary>The scene name, each active non-empty text and each active button.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.Append("scene: ").Append(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).Append('\n');
            foreach (GameObject g in Active())
            {
                string text = g.GetComponent<TMP_Text>()?.text ?? g.GetComponent<Text>()?.text ?? g.GetComponent<TextMesh>()?.text;
                if (!string.IsNullOrEmpty(text)) sb.Append("text ").Append(g.name).Append(": ").Append(text.Replace("\n", " / ")).Append('\n');
                Button b = g.GetComponent<Button>();
                if (b != null && b.enabled && b.interactable && Groups(g).All(c => c.interactable)) sb.Append("button ").Append(g.name).Append('\n');
            }
            foreach (string label in GUI.Labels) sb.Append("gui: ").Append(label).Append('\n');
            foreach (string dialog in VoxelBusters.NativePlugins.NPBinding.UI.OpenDialogs) sb.Append("dialog: ").Append(dialog).Append('\n');
            return sb.ToString().TrimEnd('\n');
        }
    }
}
