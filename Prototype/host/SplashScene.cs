// Scene 0, "splash": the tip, the splash screens, the fade (tera) and the splash component that
// sets the theme, runs the trial check and loads the main scene; and the managers kept for the
// rest of the run.
using System.IO;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Builds the first scene and the objects that outlast it. A root holds a tip text, a fade
    /// object with a 0.3-second "fade in" clip and a Tera component, and a splash component. That
    /// component is wired to the tips, every theme, the shared current theme, the splash screens
    /// and a hidden loading panel. Setup then makes one object carrying the game services,
    /// preferences, ads, audio, back-button and referral components, plus an fps counter.
    /// </summary>
    public static class SplashScene
    {
        public static readonly string[] Tips =
        {
            "Tap and hold to move forward",
            "Release before an obstacle to stop",
            "Hold longer for bigger streaks",
            "Three seconds without a touch closes the walls",
            "Unlock themes from the themes button",
        };

        public static void Setup()
        {
            GameObject root = Build.Go("splash");
            GameObject tip = Build.Go("tip", root);
            tip.AddComponent<TMPro.TextMeshPro>();
            GameObject tera = Build.Go("tera", root);
            Build.Clips(tera, 0.3f, "fade in");
            tera.AddComponent<Tera>();

            var s = root.AddComponent<splash>();
            s.tip_txt = tip;
            s.splashtips = Tips;
            s.themes = Themes.All;
            s.currentThemeData = Themes.Current;
            s.SplashScreen = Build.Go("splash screen", root);
            s.SplashScreenRetain = Build.Go("splash screen retain", root);
            s.mulMsg = Build.Text("multiplayer message", root, "Now with multiplayer races").gameObject;
            s.tera = tera;
            // The panel starts inactive, and splash and LoadingScreen hold this same object, so
            // either one can show or hide it.
            s.loadingParent = Build.Go("loading", root, false);
            var loading = root.AddComponent<LoadingScreen>();
            loading.loadingPanel = s.loadingParent;
            loading.messageText = Build.Text("loading message", s.loadingParent);
            // The trial's expiry date: a valid date in the past.
            s.date = 1;
            s.month = 1;
            s.year = 2020;

            Managers();
            Build.Go("fps").AddComponent<show_fps>();
        }

        /// <summary>The managers every scene uses; they keep themselves across scene loads.</summary>
        static void Managers()
        {
            GameObject m = Build.Go("managers");
            m.AddComponent<GameServicesManager>();
            var saver = m.AddComponent<PlayerPrefSaver>();
            saver.PPHead = ScriptableObject.CreateInstance<PPList>();
            // FromJsonOverwrite fills the new PPList in place; if registered_prefs.json is absent
            // from the streaming assets folder, ReadAllText throws and the rest of Setup does not
            // run.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "registered_prefs.json")), saver.PPHead);

            m.AddComponent<AdManager>();
            var audio = m.AddComponent<AudioManager>();
            // Both audio sources are children of the managers object, so they stay with it across
            // loads.
            audio.musicSource = Build.Add<AudioSource>("music", m);
            audio.sfxSource = Build.Add<AudioSource>("audio sfx", m);
            audio.mainMenuMusic = new AudioClip("main menu music");
            audio.gameMusic = new AudioClip("game music");
            audio.mainGameOverMusic = new AudioClip("game over music");
            audio.mulMenuMusic = new AudioClip("multiplayer menu music");
            audio.ticketIncrement = new AudioClip("ticket tick");
            m.AddComponent<BackBinder>();

            var referral = m.AddComponent<ReferralManager>();
            // This is the shared GameData instance, made on its first use, so the referral screen
            // reads the same object as every other scene.
            referral.currentGameData = Assets.GameData;
            referral.referralMessage = "Race me in multiplayer! My referral code: ";
        }
    }
}
