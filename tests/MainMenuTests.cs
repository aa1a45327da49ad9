/*
 * Drives the main menu as a player would. Each test seeds PlayerPrefs through Game.MainMenu with
 * key and value pairs and scripts clicks and waits with Game.Run. It then reads back on-screen
 * text, object state, BackBinder's UI state and the saved prefs. Game.Text returns null for text
 * that is not shown, so the Null asserts check for absence. Colour checks go through the Themes
 * helper, so they follow whichever theme is current rather than fixed values.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void NewPlayerSeesClassicTheTutorialAndTheThemeColours()
        {
            // With nothing seeded, this is the menu a new player meets: Classic mode, the tutorial
            // instead of TAP TO PLAY, and no mode badge.
            Game.MainMenu();
            Assert.Equal("main", Game.Scene);
            Assert.Equal("Classic", Game.Text("mode"));
            Assert.NotNull(Game.Text("tutorial"));
            Assert.Null(Game.Text("tap to play"));
            Assert.False(Game.Object("mode unlock badge").activeSelf);
            // The right wall and the camera background are both painted from the current theme's
            // data.
            Assert.Equal(Themes().wallColor, Game.Object("right wall").GetComponent<SpriteRenderer>().color);
            Assert.Equal(Themes().camboxColor, Camera.main.backgroundColor);
        }

        [Fact]
        public void AnExperiencedPlayerSeesTapToPlayAndTheUnlockBadges()
        {
            // A total of 3500 is enough to swap the tutorial for TAP TO PLAY, and each unlock flag
            // of 1 lights its badge.
            Game.MainMenu(("total", 3500), ("mode unlock", 1), ("theme unlock", 1));
            Assert.Equal("TAP TO PLAY", Game.Text("tap to play"));
            Assert.Null(Game.Text("tutorial"));
            Assert.True(Game.Object("mode unlock badge").activeSelf);
            Assert.True(Game.Object("theme unlock badge").activeSelf);
        }

        [Fact]
        public void ModesPanelRefusesLockedModesAndHighlightsTheChosenOne()
        {
            // A highscore of 500 alone opens Time Attack, whose locked label is gone. Each later
            // mode stays locked and names its requirement on the board.
            Game.MainMenu(("highscore", 500));
            Game.Run("click Modes");
            Assert.Equal(BackBinder.UIState.GAMEMODES, BackBinder._instance.state);
            Assert.Equal(0, PlayerPrefs.GetInt("mode unlock"));
            Assert.Null(Game.Text("time attack locked"));

            // Each requirement is set by the mode before it in the chain: Dash 500 needs 500 in
            // Time Attack, Streak needs a dash within 30 s, and Hardcore needs 200 in Streak.
            Game.Run("click Dash 500");
            Assert.Equal("Score 500 in Time Attack", Game.Text("board message"));
            Game.Run("click Streak");
            Assert.Equal("Finish dash mode within 30 secs", Game.Text("board message"));
            Game.Run("click Hardcore");
            Assert.Equal("Score atleast 200 in streak mode", Game.Text("board message"));
            // Refused clicks leave the saved mode at classic.
            Assert.Equal("classic", PlayerPrefs.GetString("current mode"));

            Game.Run("click Time Attack");
            Assert.Equal("Time Attack", Game.Text("mode"));
            // The chosen mode's back tile takes the wall colour, while the others keep the
            // camera-box colour.
            Assert.Equal(Themes().wallColor, Game.Object("time attack back").GetComponent<Image>().color);
            Assert.Equal(Themes().camboxColor, Game.Object("classic back").GetComponent<Image>().color);
            // The 0.3 s wait lets the panel finish closing before the state is read as MAIN.
            Game.Run("click Close modes\nwait 0.3");
            Assert.Equal(BackBinder.UIState.MAIN, BackBinder._instance.state);
        }

        [Fact]
        public void UnlockRulesFollowTheBestsOfTheModeBefore()
        {
            // Bests set exactly at the thresholds (500, 30 s, 200) unlock all three modes, so each
            // bound is inclusive.
            Game.MainMenu(("time attack highscore", 500), ("dash500_best", 30f), ("streak_best", 200));
            Game.Run("click Modes");
            Assert.NotNull(Game.Text("dash 500 unlocked"));
            Assert.NotNull(Game.Text("streak unlocked"));
            Assert.NotNull(Game.Text("hardcore unlocked"));
            Game.Run("click Hardcore");
            Assert.Equal("hardcore", PlayerPrefs.GetString("current mode"));
            Game.Run("click Streak");
            Assert.Equal("Streak", Game.Text("mode"));
            Game.Run("click Dash 500");
            // Choosing Dash 500 sets the dash length to 500.
            Assert.Equal(500, GameModeManager._instance.dashLength);

            // Just past each bound, 31 s locks Streak and 199 locks Hardcore.
            Game.MainMenu(("dash500_best", 31f), ("streak_best", 199));
            Game.Run("click Modes");
            Assert.Null(Game.Text("streak unlocked"));
            Assert.Null(Game.Text("hardcore unlocked"));
        }

        [Fact]
        public void ThemesPanelAppliesUnlockedThemesAndExplainsLockedOnes()
        {
            Game.MainMenu(("gamesplayed", 7), ("highscore", 350), ("theme unlock", 1));
            Game.Run("click Themes");
            Assert.True(Game.Object("themes").activeSelf);
            // Opening the themes panel hides the theme unlock badge.
            Assert.False(Game.Object("theme unlock badge").activeSelf);
            Assert.Equal("popoye on", Game.Object("popoye").GetComponent<Image>().sprite.name);
            // A sprite's name ends in "on" for the active theme and "locked" for one that is not
            // yet earned.
            Assert.Equal("honeycomb locked", Game.Object("honeycomb").GetComponent<Image>().sprite.name);

            Game.Run("click honeycomb");
            // With 7 games played, the locked theme asks for 3 more, and the refused click keeps
            // theblues as the current theme.
            Assert.Equal("PLAY 3 MORE GAMES", Game.Text("board message"));
            Assert.Equal("theblues", PlayerPrefs.GetString("current_theme"));

            Game.Run("click popoye");
            Assert.Equal("popoye", PlayerPrefs.GetString("current_theme"));
            Assert.Equal("popoye player", Game.Object("self sprite").GetComponent<SpriteRenderer>().sprite.name);
            // Choosing popoye repaints the player sprite and the walls, with the wall colour taken
            // from entry 2 of GameHost.Themes.All.
            Assert.Equal(GameHost.Themes.All[2].wallColor, Game.Object("left wall").GetComponent<SpriteRenderer>().color);
            Game.Run("click Close themes");
            Assert.Equal(BackBinder.UIState.MAIN, BackBinder._instance.state);
            Game.Run("click Settings");
            // None of the seven settings rings is painted with that theme's trail colour.
            Assert.DoesNotContain(GameHost.Themes.All[2].trailColor, Enumerable.Range(1, 7).Select(i => Game.Object("ring " + i).GetComponent<Image>().color));
        }

        [Fact]
        public void StatisticsOpenFilledAndCloseButNotInStreakMode()
        {
            Game.MainMenu(("gamesplayed", 12), ("shortstreakcount", 4), ("higheststreak", 9));
            Game.Run("click Stats\nwait 0.3");
            // Games played and best streak are shown with a trailing space, the short-streak count
            // without one, and the omg-streak text is absent.
            Assert.Equal("12 ", Game.Text("all time games played"));
            Assert.Equal("4", Game.Text("all time short streaks"));
            Assert.Null(Game.Text("all time omg streaks"));
            Assert.Equal("9 ", Game.Text("all time best streaks"));
            Assert.True(Game.Object("statistics").GetComponent<CanvasGroup>().interactable);
            // The 0.5 s wait covers the closing fade before the panel is deactivated.
            Game.Run("click Close stats\nwait 0.5");
            Assert.False(Game.Object("statistics").activeSelf);

            // In streak mode the stats panel is refused with a board message and never opens.
            Game.MainMenu(("current mode", "streak"));
            Game.Run("click Stats");
            Assert.Equal("No stats for this mode", Game.Text("board message"));
            Assert.False(Game.Object("statistics").activeSelf);
        }

        [Fact]
        public void SoundButtonFlipsMuteAndIcon()
        {
            Game.MainMenu();
            var sfx = sfx_controller.sfx;
            Game.Run("click Sound");
            // The sfxon pref reads 1 when muted. Each click flips it together with the audio
            // source's mute flag and the display sprite.
            Assert.Equal(1, PlayerPrefs.GetInt("sfxon"));
            Assert.True(sfx.sfxsource.mute);
            Assert.Same(sfx.sfx_OFF, sfx.sfx_Diasplay.sprite);
            Game.Run("click Sound");
            Assert.Equal(0, PlayerPrefs.GetInt("sfxon"));
            Assert.False(sfx.sfxsource.mute);
            Assert.Same(sfx.sfx_ON, sfx.sfx_Diasplay.sprite);
        }

        /// <summary>
        /// Reads the theme data of the current theme, used by the colour asserts.
        /// </summary>
        static ThemeData Themes() => theme_manager.ThemeManager.currentThemeData;
    }
}
