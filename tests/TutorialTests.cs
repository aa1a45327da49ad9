using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        [Fact]
        public void HoldFillsReleaseStopsAHoleResetsAndTheFinalKattayLoadsMain()
        {
            // The end reports an achievement through GameServicesManager (made by the splash scene),
            // whose unlockAchievement reads the main scene's player_mover: the menu comes first.
            Game.MainMenu();
            EngineHost.LogLines.Clear();
            EngineHost.LoadScene("tutorial");
            var tm = Game.Find<TutorialManager>();

            Game.Run("wait 7");
            Assert.Contains("Tap and hold", tm.tutText.text);
            Assert.Equal("1", tm.progressSteps.text);
            Assert.Equal(1f, tm.tutHUD.GetComponent<CanvasGroup>().alpha, 2);

            // About 100 held frames fill the ring; the player stops after the release.
            Game.Run("hold 2");
            Assert.Equal(1f, tm.circleSlider.fillAmount);
            Assert.Equal("Release to stop", tm.tutText.text);
            Game.Run("wait 7.7");
            Assert.Equal("2", tm.progressSteps.text);
            Assert.Equal(0f, tm.circleSlider.fillAmount);
            Assert.True(tm.Obstacles.activeInHierarchy);
            Vector3 start = tm.Obstacles.transform.position;

            // Held now, the player crosses the trailkattay and meets the first hole in the middle.
            Game.Run("hold 1.5\nwait 1");
            Assert.Equal("Oops! try again.", tm.tutText.text);
            Assert.False(TutorialPlayerManager.Controls);
            Assert.False(tm.GetComponent<EdgeCollider2D>().enabled);
            Assert.True(tm.par.isPlaying);
            Game.Run("wait 3.8");
            Assert.True(TutorialPlayerManager.Controls);
            Assert.Equal(0f, tm.circleSlider.fillAmount);
            Assert.True(tm.Obstacles.transform.position.y > start.y);
            Assert.Equal(tm.rewind_dest.transform.position, tm.Obstacles.transform.position);

            // Held a second later in the holes' swing, it passes them all: each line adds 0.2.
            Game.Run("hold 5");
            Assert.Equal("4", tm.progressSteps.text);
            Assert.Equal(1f, tm.circleSlider.fillAmount);
            Game.Run("wait 4.5");
            Assert.Equal("tutorial", Game.Scene);
            Game.Run("wait 1");
            Assert.Equal("main", Game.Scene);
            string services = File.ReadAllText(Path.Combine(Application.persistentDataPath, "gameservices.json"));
            Assert.Contains(GSC.AC_LEARNT, services);
            Assert.False(Game.Logged("ERROR"));
        }

        [Fact]
        public void SkipLeavesForMainOnce()
        {
            Game.Start("tutorial");
            Game.Run("wait 1\nclick Skip");
            Assert.Equal("tutorial", Game.Scene);
            Assert.DoesNotContain("button Skip", Game.Screen());
            Game.Run("wait 1");
            Assert.Equal("main", Game.Scene);
        }
    }
}
