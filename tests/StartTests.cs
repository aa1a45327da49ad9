/*
 * Checks the splash scene's two outcomes. On a normal start it shows a tip, stores "theblues" as
 * the default theme, and moves to main after about 3.5 s. An expired dev trial instead requests a
 * quit and never loads main or stores a theme.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashShowsTheNextTipSetsTheDefaultThemeAndLoadsMain()
        {
            Game.Start("splash");
            Assert.Equal(GameHost.SplashScene.Tips[1], Game.Find<TMPro.TextMeshPro>().text);
            Game.Run("wait 2.5");
            Assert.Equal("theblues", PlayerPrefs.GetString("current_theme"));
            Assert.Equal("splash", Game.Scene);
            Game.Run("wait 1");
            Assert.Equal("main", Game.Scene);

            // The stored tip number wraps to 0 after the last tip.
            PlayerPrefs.SetInt("tipnumber", GameHost.SplashScene.Tips.Length - 1);
            // Reloading splash with tipnumber at the last index advances it past the end, which
            // wraps to 0, so Tips[0] is shown.
            EngineHost.LoadScene("splash");
            Assert.Equal(0, PlayerPrefs.GetInt("tipnumber"));
            Assert.Equal(GameHost.SplashScene.Tips[0], Game.Find<TMPro.TextMeshPro>().text);
        }

        [Fact]
        public void AnExpiredDevTrialQuitsAndNeverLoadsMain()
        {
            Game.Start("splash");
            splash.SplashManager.isDevTrial = true;
            Game.Run("wait 4");
            Assert.True(EngineHost.QuitRequested);
            Assert.True(Game.Logged("Testing period expired"));
            Assert.Equal("splash", Game.Scene);
            Assert.False(PlayerPrefs.HasKey("current_theme"));
        }
    }
}
