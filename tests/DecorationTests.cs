/*
 * Checks the game's decorations and small helpers: the settings rings, a sprout that grows near
 * the player, the player's ray sensors, the frame-time label, the screenshot preview, obstacle
 * fading, the lobby's wave and the level arithmetic. Each test starts a fresh game through
 * Game.MainMenu or LobbyTests.LanLobby and drives it with host commands. It then reads components
 * and static instances directly, after a wait or hold command has run the frames that the checked
 * state needs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DecorationTests
    {
        [Fact]
        public void SettingsRingsTakeTheOtherThemesColours()
        {
            Game.MainMenu(("current_theme", "space"));
            Game.Run("click Settings");
            // The checks need seven distinct colours, none of them the current theme's and each
            // one some theme's trail colour. They can all hold only if at least eight themes have
            // distinct trail colours.
            Color[] rings = Enumerable.Range(1, 7).Select(i => Game.Object("ring " + i).GetComponent<Image>().color).ToArray();
            Color current = GameHost.Themes.All.First(t => t.name == "space").trailColor;
            Assert.DoesNotContain(current, rings);
            Assert.Equal(7, rings.Distinct().Count());
            Assert.All(rings, c => Assert.Contains(c, GameHost.Themes.All.Select(t => t.trailColor)));
        }

        [Fact]
        public void ASproutGrowsOnceThePlayerIsNear()
        {
            player_mover pm = Game.MainMenu();
            GameObject sprout = SpawnManager._instance.pickupSprout();
            sprout.transform.position = pm.player.transform.position + new Vector3(0, 5, 0);
            sprout.SetActive(true);
            // In the menu the sprout is near the player but must not trigger; it fires only after
            // Play is clicked and a second of hold has run.
            Game.Run("wait 0.1");
            Assert.False(sprout.GetComponent<TriggerNextSprout>().trigger);
            Game.Run("click Play\nhold 1");
            Assert.True(sprout.GetComponent<TriggerNextSprout>().trigger);
            Assert.True(sprout.GetComponent<Animation>().IsPlaying("sprout grow"));
            Assert.Contains(GSC.AC_SEEN_IT_ALL, File.ReadAllText(Path.Combine(Application.persistentDataPath, "gameservices.json")));
            sprout.SetActive(false);
            Assert.False(sprout.GetComponent<TriggerNextSprout>().trigger);
        }

        [Fact]
        public void RaySensorsSeeHolesAroundThePlayer()
        {
            player_mover pm = Game.MainMenu();
            var slai = pm.player.GetComponent<SLAI>();
            var scanner = pm.player.GetComponentInChildren<SLAIScanner>();
            Game.Run("wait 0.1");
            Assert.False(slai.isAboutToHit || slai.leftHit || scanner.ScannerHit);

            GameObject capsule = SpawnManager._instance.pickupCapsule();
            // A capsule 0.1 below the player sets isAboutToHit, and hitBoundsMin must equal the
            // min corner of its first child's collider bounds.
            capsule.transform.position = pm.player.transform.position + new Vector3(0, -0.1f, 0);
            capsule.SetActive(true);
            Game.Run("wait 0.1");
            Assert.True(slai.isAboutToHit);
            Assert.Equal(capsule.transform.GetChild(0).GetComponent<Collider2D>().bounds.min, slai.hitBoundsMin);

            // Down and to the left only the left sensor hits; 5 units to the right only the
            // scanner sees it, and isAboutToHit clears.
            capsule.transform.position = pm.player.transform.position + new Vector3(-0.35f, -0.3f, 0);
            Game.Run("wait 0.1");
            Assert.True(slai.leftHit);
            Assert.False(slai.rightHit);
            capsule.transform.position = pm.player.transform.position + new Vector3(5f, -0.3f, 0);
            Game.Run("wait 0.1");
            Assert.True(scanner.ScannerHit);
            Assert.False(slai.isAboutToHit);

            pm.player.transform.position += new Vector3(-2f, 0, 0);
            Game.Run("wait 0.1");
            Assert.True(slai.leftZone);
        }

        [Fact]
        public void SmallHelpersShowFpsFlipThePreviewAndFadeObstacles()
        {
            Game.MainMenu();
            // GUI.Labels is cleared each frame, so Single means exactly one label, such as 16.7 ms
            // (60 fps), was drawn in the last frame.
            Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", GUI.Labels.Single());
            Game.Run("click Play\nhold 0.5\nwait 5\nclick screenshot preview");
            var preview = Game.Object("screenshot preview").GetComponent<Animator>();
            Assert.True(preview.GetBool("SSHOT_EXPAND"));
            Game.Run("click screenshot preview");
            Assert.True(preview.GetBool("SSHOT_COLLAPSE") && !preview.GetBool("SSHOT_EXPAND"));

            SpriteRenderer sprite = obstacleHelper._instance.sprites[0];
            float alpha = sprite.color.a;
            // One call lowers alpha by 160/255, about 0.6275, so an opaque sprite goes to about
            // 0.3725; the comparison uses four decimals.
            obstacleHelper._instance.reduceObstcaleOpactity();
            Assert.Equal(alpha - 160f / 255f, sprite.color.a, 4);
        }

        [Fact]
        public void TheLobbysWaveCrossesTheScreenAgainAndAgainInThemeColours()
        {
            LobbyTests.LanLobby();
            var wave = Game.Find<WaveMover>();
            Assert.Contains(wave.selfBody.GetComponent<SpriteRenderer>().sprite.name, GameHost.Themes.All.Select(t => t.name + " player"));
            float start = wave.transform.position.x;
            Game.Run("wait 3.5");
            Assert.True(wave.transform.position.x > start);
            Game.Run("wait 8");
            Assert.True(wave.selfBody.GetComponent<TrailRenderer>().clears >= 1);
            Assert.InRange(wave.transform.position.x, wave.leftEdge.position.x, wave.rightEdge.position.x);
        }

        [Fact]
        public void LevelMathAndVisibilityRules()
        {
            Assert.Equal(2, SLUtils.getEffectiveRank(250));
            Assert.Equal(1, SLUtils.getEffectiveRank(100));
            Assert.Equal(40f / 120f, SLUtils.getFillPercentage(250), 4);
            Assert.Equal(110f, SLUtils.calculateDenominatorForSoundTween(250));
            // Two of these cases move level after a change of only 10 and of 1 point, while 100 to
            // 209 stays SAME, so the status does not follow from the size of the change alone.
            Assert.Equal("LEVEL_UP", SLUtils.getLevelStatus(200, 210));
            Assert.Equal("LEVEL_DOWN", SLUtils.getLevelStatus(330, 329));
            Assert.Equal("SAME", SLUtils.getLevelStatus(100, 209));

            player_mover pm = Game.MainMenu();
            Renderer sprite = pm.selfSprite.GetComponent<SpriteRenderer>();
            Assert.True(sprite.IsVisibleFrom(Camera.main));
            pm.selfSprite.transform.position += new Vector3(0, 20, 0);
            Assert.False(sprite.IsVisibleFrom(Camera.main));
        }
    }
}
