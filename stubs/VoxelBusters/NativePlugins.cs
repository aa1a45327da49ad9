// Stand-in for the VoxelBusters native plugins (NPBinding): alert dialogs print their title, text
// and buttons and wait for the host's answer; toasts and share sheets print; game services sign in a
// local user whose id and name are settings (GAME_PLAYER_ID, GAME_PLAYER_NAME; an empty id fails the
// sign-in) and keep scores and achievements in the data folder; RateMyApp holds its delegate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eToastMessageLength { SHORT, LONG }
    public enum eShareResult { CLOSED }
    public enum eLeaderboardTimeScope { ALL_TIME }

    public static class NPBinding
    {
        public static readonly UI UI = new UI();
        public static readonly GameServices GameServices = new GameServices();
        public static readonly Sharing Sharing = new Sharing();
        public static readonly Utility Utility = new Utility();

        internal static void Reset() { UI.Reset(); GameServices.LocalUser.Reset(); }
    }

    public class UI
    {
        public delegate void AlertDialogCompletion(string _buttonPressed);

        readonly List<(string title, string[] buttons, AlertDialogCompletion done)> open = new List<(string, string[], AlertDialogCompletion)>();

        /// <summary>
        /// The toast is only logged; the plugin shows a native toast on the device.
        /// </summary>
        public void ShowToast(string message, eToastMessageLength length) => Debug.Log("[toast] " + message);

        public void ShowAlertDialogWithSingleButton(string title, string message, string button, AlertDialogCompletion onCompletion) =>
            ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, onCompletion);

        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, AlertDialogCompletion onCompletion)
        {
            open.Add((title, buttons, onCompletion));
            Debug.Log($"[dialog] {title}: {message} [{string.Join(" | ", buttons)}]");
        }

        public void SetPopoverPointAtLastTouchPosition() { }

        /// <summary>Stand-in only: the titles of the dialogs still open, newest last.</summary>
        public IEnumerable<string> OpenDialogs => open.Select(d => d.title + " [" + string.Join(" | ", d.buttons) + "]");

        /// <summary>Stand-in only: presses the button on the newest open dialog that has it.</summary>
        public bool Answer(string button)
        {
            int i = open.FindLastIndex(d => d.buttons.Contains(button));
            if (i < 0) return false;
            AlertDialogCompletion done = open[i].done;
            open.RemoveAt(i);
            done?.Invoke(button);
            return true;
        }

        internal void Reset() => open.Clear();
    }

    public class LocalUser
    {
        public string Identifier { get; private set; }
        public string Name { get; private set; }
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            // The player comes from settings, with a fixed default when GAME_PLAYER_ID is unset;
            // the plugin signs in through the platform's game service.
            string id = Environment.GetEnvironmentVariable("GAME_PLAYER_ID") ?? "local-player-1";
            string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME") ?? "Player";
            EngineHost.Post(() =>
            {
                IsAuthenticated = id != "";
                Identifier = IsAuthenticated ? id : null;
                Name = IsAuthenticated ? name : null;
                onCompletion?.Invoke(IsAuthenticated, IsAuthenticated ? null : "no account on this device");
            });
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            IsAuthenticated = false;
            Identifier = null;
            Name = null;
            EngineHost.Post(() => onCompletion?.Invoke(true, null));
        }

        internal void Reset() { IsAuthenticated = false; Identifier = null; Name = null; }
    }

    public class Leaderboard
    {
        public string GlobalIdentifier { get; internal set; }
        /// <summary>Null on a board where the player has no score.</summary>
        public long? LocalUserScore { get; internal set; }
    }

    public class GameServices
    {
        public readonly LocalUser LocalUser = new LocalUser();

        class Store { public Dictionary<string, long> scores = new Dictionary<string, long>(); public Dictionary<string, double> achievements = new Dictionary<string, double>(); }

        static string FilePath => Path.Combine(Application.persistentDataPath, "gameservices.json");

        Store Load() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), new JsonSerializerOptions { IncludeFields = true }) : new Store();
        void Save(Store s) => File.WriteAllText(FilePath, JsonSerializer.Serialize(s, new JsonSerializerOptions { IncludeFields = true }));

        /// <summary>Keeps the highest progress reported for the achievement.</summary>
        public void ReportProgressWithGlobalID(string id, double progress, Action<bool, string> onCompletion)
        {
            bool ok = LocalUser.IsAuthenticated;
            if (ok)
            {
                // Progress and scores go to a JSON file in the data folder, not to the platform's
                // game service as in the plugin.
                Store s = Load();
                s.achievements[id] = Math.Max(progress, s.achievements.TryGetValue(id, out double p) ? p : 0);
                Save(s);
            }
            EngineHost.Post(() => onCompletion?.Invoke(ok, ok ? null : "not signed in"));
        }

        /// <summary>Keeps the best (highest) score reported for the leaderboard.</summary>
        public void ReportScoreWithGlobalID(string id, long score, Action<bool, string> onCompletion)
        {
            bool ok = LocalUser.IsAuthenticated;
            if (ok)
            {
                Store s = Load();
                s.scores[id] = Math.Max(score, s.scores.TryGetValue(id, out long b) ? b : long.MinValue);
                Save(s);
            }
            EngineHost.Post(() => onCompletion?.Invoke(ok, ok ? null : "not signed in"));
        }

        public Leaderboard CreateLeaderboardWithGlobalID(string id) =>
            new Leaderboard { GlobalIdentifier = id, LocalUserScore = Load().scores.TryGetValue(id, out long b) ? b : null };

        public void ShowAchievementsUI(Action<string> onCompletion)
        {
            Debug.Log("[achievements] " + string.Join(", ", Load().achievements.Select(a => $"{a.Key} {a.Value}%")));
            EngineHost.Post(() => onCompletion?.Invoke(null));
        }

        public void ShowLeaderboardUIWithGlobalID(string id, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            Debug.Log("[leaderboards] " + string.Join(", ", Load().scores.Where(s => id == null || s.Key == id).Select(s => $"{s.Key} {s.Value}")));
            EngineHost.Post(() => onCompletion?.Invoke(null));
        }
    }

    public class ShareSheet
    {
        public string Text { get; set; }
    }

    public class Sharing
    {
        /// <summary>
        /// The sheet's text is only logged and the result is always CLOSED; the plugin opens the
        /// system share sheet.
        /// </summary>
        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            Debug.Log("[share] " + sheet.Text);
            EngineHost.Post(() => onCompletion?.Invoke(eShareResult.CLOSED));
        }
    }

    public interface IRateMyAppDelegate
    {
        bool CanShowRateMyAppDialog();
        void OnBeforeShowingRateMyAppDialog();
    }

    public class RateMyApp
    {
        public IRateMyAppDelegate Delegate { get; set; }
        public string Message { get; set; }
    }

    public class Utility
    {
        public readonly RateMyApp RateMyApp = new RateMyApp();
    }

    /// <summary>The plug-in's settings.</summary>
    public static class NPSettings
    {
        public static readonly Utility Utility = new Utility();
    }
}

namespace VoxelBusters.Utility
{
    /// <summary>Marks the namespace the game names in a using; nothing in it is called.</summary>
    static class NamespaceMarker { }
}
