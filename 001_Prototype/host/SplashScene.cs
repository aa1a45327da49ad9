// Scene 0, "splash": the tip, the splash screens, the fade (tera) and the splash component that
// sets the theme, runs the trial check and loads the main scene; and the referral manager, kept
// for the rest of the run.
using UnityEngine;

namespace GameHost
{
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

            var s = root.AddComponent<splash>();
            s.tip_txt = tip;
            s.splashtips = Tips;
            s.themes = Themes.All;
            s.currentThemeData = Themes.Current;
            s.SplashScreen = Build.Go("splash screen", root);
            s.SplashScreenRetain = Build.Go("splash screen retain", root);
            s.mulMsg = Build.Text("multiplayer message", root, "Now with multiplayer races").gameObject;
            s.tera = tera;
            s.loadingParent = Build.Go("loading", root, false);
            // The trial's expiry date: a valid date in the past.
            s.date = 1;
            s.month = 1;
            s.year = 2020;

            var referral = Build.Add<ReferralManager>("referral manager");
            referral.currentGameData = ScriptableObject.CreateInstance<GameData>();
            referral.referralMessage = "Race me in multiplayer! My referral code: ";
        }
    }
}
