/*
 * Drives the game through scripted input (Game.Run) against a loopback game server, checking game
 * services sign-in and scores, online entry, GIF and screenshot sharing, the rate-us prompt,
 * backup and restore, and referral rewards. xUnit builds a new instance of the class for each
 * test, so each test gets its own ServerFixture, which points http_proxy at that server. MainAs
 * picks the signed-in player through an environment variable before the main menu is built, and
 * Dispose clears it again. Some tests point http_proxy at a dead port to force request failures,
 * then restore it in a finally block.
 */
using System;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Tests
{
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// Created per test instance, so every test starts with its own server and its own proxy
        /// setting.
        /// </summary>
        readonly ServerFixture fixture = new ServerFixture();

        /// <summary>
        /// Runs after each test: the player id is cleared so no later MainMenu call inherits it,
        /// and disposing the fixture unsets http_proxy and stops the server.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            fixture.Dispose();
        }

        /// <summary>
        /// The player id goes into the environment before MainMenu runs, so the menu starts with
        /// that player; an empty id means no signed-in player.
        /// </summary>
        static player_mover MainAs(string playerId, params (string, object)[] prefs)
        {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", playerId);
            return Game.MainMenu(prefs);
        }

        [Fact]
        public void SignInSavesThePlayerReportsScoresRestoresThemAndSignsOut()
        {
            MainAs("gs-player");
            Assert.Equal("gs-player", PlayerPrefs.GetString("playerId"));
            Game.Run("click Settings");
            Assert.Equal("Signed in as Player", Game.Text("game services"));
            Game.Run("click Close settings");
            // One run: play, hold for 3 s, then wait 6 s for the run to end before opening
            // achievements and leaderboards, so the first-play achievement and the stored
            // highscore are both reported.
            Game.Run("click Play\nhold 3\nwait 6\nclick Achievements\nclick Leaderboards\nwait 0.1");
            Assert.True(Game.Logged("[achievements] " + GSC.AC_FIRSTPLAY + " 100%"));
            Assert.True(Game.Logged(GSC.SINELINE_LEADERBOARD + " " + PlayerPrefs.GetInt("highscore")));

            // The dash 500 board has no score of this player: it is passed over, and the boards
            // after it are still restored.
            PlayerPrefs.SetFloat("dash500_best", 1000);
            // Only the time-mode board gets a score here (640); after the restore that value lands
            // in "time attack highscore".
            NPBinding.GameServices.ReportScoreWithGlobalID(GSC.SINELINE_TIMEMODE_LEADERBOARD, 640, null);
            Game.Run("click Restart\nwait 0.1\nclick Restore scores");
            Assert.Equal(1000f, PlayerPrefs.GetFloat("dash500_best"));
            Assert.Equal(640, PlayerPrefs.GetInt("time attack highscore"));

            // The dash 500 board keeps the score scaled by 1000: 24500 reported comes back as 24.5
            // in dash500_best. Zeroing highscore first shows that the main board's value is
            // written back on restore.
            NPBinding.GameServices.ReportScoreWithGlobalID(GSC.SINELINE_DASH500_LEADERBOARD, 24500, null);
            int best = PlayerPrefs.GetInt("highscore");
            PlayerPrefs.SetInt("highscore", 0);
            Game.Run("click Restart\nwait 0.1\nclick Restore scores");
            Assert.Equal(best, PlayerPrefs.GetInt("highscore"));
            Assert.Equal(24.5f, PlayerPrefs.GetFloat("dash500_best"));

            Game.Run("click Settings\nclick Sign out\nwait 0.1");
            // Sign-out is checked both in the manager's state and in the settings label.
            Assert.False(GameServicesManager._instance.isPlayerLoggedIn());
            Assert.Equal("Not signed in", Game.Text("game services"));
        }

        [Fact]
        public void WithoutSignInOnlinePlayAndRestoreAskToLogIn()
        {
            MainAs("");
            // Passes whether playerId is missing or stored as an empty string.
            Assert.False(PlayerPrefs.HasKey("playerId") && PlayerPrefs.GetString("playerId") != "");
            Game.Run("click Online\nwait 1");
            Assert.True(Game.Logged("[dialog] Error!: Please login into Game Services to continue playing [Login | cancel]"));
            // The online button shows the login dialog and does not leave the main scene.
            Assert.Equal("main", Game.Scene);
            Game.Run("answer cancel\nclick Settings\nclick Restore");
            Assert.True(Game.Logged("Please login into Game Services to enable restore"));
        }

        [Fact]
        public void OnlineEntryFollowsEachServerReply()
        {
            MainAs("new-player");
            Game.Run("click Online\nwait 2.5");
            Assert.Equal("lobby", Game.Scene);
            Assert.Equal(1, PlayerPrefs.GetInt("show online panel"));

            // A second start with the same id must reach the lobby the same way as the first.
            MainAs("new-player");
            Game.Run("click Online\nwait 2.5");
            Assert.Equal("lobby", Game.Scene);
            Assert.Equal(1, PlayerPrefs.GetInt("show online panel"));

            // Once the server bans the id, online entry is refused and the game stays in main.
            fixture.Server.Ban("new-player");
            MainAs("new-player");
            Game.Run("click Online\nwait 2.5");
            Assert.Equal("main", Game.Scene);
            Assert.True(Game.Logged("You are banned."));

            MainAs("nobody");
            // checkForBAN is called directly for an id the server has never seen, giving the
            // verification error.
            GameModeManager._instance.checkForBAN();
            Game.Run("wait 1");
            Assert.True(Game.Logged("Error Verifying player"));

            MainAs("new-player");
            // Nothing listens on loopback port 1, so every request fails; the loading screen must
            // be hidden again after the error.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
            try { Game.Run("click Online\nwait 2.5"); }
            finally { Environment.SetEnvironmentVariable("http_proxy", fixture.Proxy); }
            Assert.True(Game.Logged("Server Error.Please try again"));
            Assert.False(Game.Object("loading screen").activeSelf);
        }

        [Fact]
        public void GifIsRecordedProcessedAndSharedAfterTheRun()
        {
            // With GIF recording off, sharing falls back to default_share_gif.gif, which must
            // exist on disk.
            Game.MainMenu();
            Game.Run("click Play\nhold 1\nwait 5\nclick Facebook\nclick Share");
            string blank = Path.Combine(Application.persistentDataPath, "default_share_gif.gif");
            Assert.True(File.Exists(blank) && Game.Logged("file://" + blank) && !Game.Logged("file doesnt exists"));
            // Clicking GIF turns recording on, stores 1 under "enable gif" and updates the setting
            // label.
            Game.Run("click Restart\nwait 0.5\nclick GIF");
            Assert.Equal(1, PlayerPrefs.GetInt("enable gif"));
            Assert.Equal("GIF Recording\nEnabled", Game.Object("gif setting").GetComponent<TMPro.TMP_Text>().text);
            Game.Run("click Play\nhold 1\nwait 5\nclick Restart\nwait 0.5\nclick Play\nhold 1\nwait 5");
            Assert.StartsWith("Generating GIF: ", Game.Text("gif progress"));
            // After 6 s the GIF is finished, written as slgr.gif and handed to an Android share
            // intent typed image/gif.
            Game.Run("click Share\nwait 6");
            Assert.Equal("Completed", Game.Text("gif progress"));
            string gif = Path.Combine(Application.persistentDataPath, "slgr.gif");
            Assert.True(File.Exists(gif));
            Assert.True(Game.Logged("[android] startActivity") && Game.Logged("file://" + gif) && Game.Logged("setType(image/gif)"));
        }

        [Fact]
        public void ScreenshotIsWrittenAsPngAndShared()
        {
            Game.MainMenu();
            // The screenshot is saved as screenshot.png and shared by its file URI through
            // EXTRA_STREAM.
            Game.Run("click Play\nhold 1\nwait 5\nclick Screenshot\nwait 0.1\nclick Share screenshot");
            string png = Path.Combine(Application.persistentDataPath, "screenshot.png");
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png)[..4]);
            Assert.True(Game.Logged("EXTRA_STREAM, android.net.Uri.parse(file://" + png + ")"));
        }

        [Fact]
        public void RateUsAsksEveryHundredGamesAndTheDialogFollowsTheTheme()
        {
            // At 100 games played the rate prompt appears on its own; the honeycomb theme picks
            // the dialog image checked below.
            Game.MainMenu(("gamesplayed", 100), ("current_theme", "honeycomb"));
            Assert.True(Game.Logged("[dialog] Rate us"));
            Game.Run("answer To the store");
            Assert.True(Game.Logged("OpenURL: "));
            Assert.IsType<RateMyAppAdvanced>(NPBinding.Utility.RateMyApp.Delegate);
            // The RateMyAppAdvanced delegate replaces the dialog message before it is shown.
            NPBinding.Utility.RateMyApp.Delegate.OnBeforeShowingRateMyAppDialog();
            Assert.Equal("My own localised message", NPSettings.Utility.RateMyApp.Message);

            Game.Run("click Rate us\nwait 0.4");
            var dialog = Game.Object("rate us");
            Assert.Equal("rate honeycomb", Game.Object("rate us image").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // After the 0.4 s fade, the dialog's alpha is compared to two decimal places.
            Assert.Equal(1f, dialog.GetComponent<CanvasGroup>().alpha, 2);
            Game.Run("click Cancel rating\nwait 0.4");
            Assert.Equal(0f, dialog.GetComponent<CanvasGroup>().alpha, 2);

            // With 101 games and "rated" set, there is no automatic prompt, and the Rate us button
            // leaves the dialog hidden.
            Game.MainMenu(("gamesplayed", 101), ("rated", 1));
            Assert.False(Game.Logged("[dialog] Rate us"));
            Game.Run("click Rate us\nwait 0.3");
            Assert.Equal(0f, Game.Object("rate us").GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void BackupUploadsRegisteredPrefsAndRestoreAppliesOnlyThoseThenQuits()
        {
            MainAs("backup-player", ("highscore", 777), ("tipnumber", 3));
            // With the server unreachable, restore reports a fetch failure; with the server
            // reachable but nothing stored, it reports that no backup exists.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
            try { Game.Run("click Settings\nclick Restore\nwait 1"); }
            finally { Environment.SetEnvironmentVariable("http_proxy", fixture.Proxy); }
            Assert.True(Game.Logged("[dialog] Info: Could not fetch backup"));
            Assert.False(Game.Object("loading screen").activeSelf);
            Game.Run("answer Cancel\nclick Restore\nwait 1");
            Assert.True(Game.Logged("[dialog] Info: No backup found"));
            Game.Run("answer Cancel\nclick Backup\nwait 1");
            Assert.True(Game.Logged("BackUp success"));

            // The stored backup is fetched and uploaded again with an extra PPCol entry setting
            // tipnumber to 9. Applying it must skip prefs the game does not register, so tipnumber
            // must not become 9.
            string blob = fixture.Post("/sineline/get_player_data.php", ("PLAYER_ID", "backup-player"), ("PASS", "YOUR_BACKUP_PASSWORD"));
            fixture.Post("/sineline/backupPlayerData.php", ("PLAYER_ID", "backup-player"), ("PASS", "YOUR_BACKUP_PASSWORD"),
                ("GAMEDATA", blob.Replace("\"PPCol\":[", "\"PPCol\":[{\"pName\":\"tipnumber\",\"value\":\"9\",\"type\":0},")));

            // A fresh install of the same player: the first sign-in finds the backup and offers it.
            MainAs("backup-player");
            Game.Run("wait 1");
            Assert.True(Game.Logged("Do you want to apply it?"));
            // Applying the backup restores highscore 777 and then asks the engine to quit.
            Game.Run("answer Apply\nwait 6");
            Assert.True(EngineHost.QuitRequested);
            Assert.Equal(777, PlayerPrefs.GetInt("highscore"));
            Assert.NotEqual(9, PlayerPrefs.GetInt("tipnumber"));
        }

        [Fact]
        public void RewardCenterOffersThemesInOrderThenTicketsAndSendsAPlayerWithoutRewardsToReferral()
        {
            // The referrer is registered directly on the server. With no rewards, the Rewards
            // button opens the refer-a-friend panel.
            fixture.Post("/slmp/init_player.php", ("PASS", "YOUR_SERVER_PASSWORD"), ("PLAYER_ID", "referrer"), ("NAME", "R"));
            MainAs("referrer");
            Game.Run("click Rewards\nwait 1");
            Assert.True(Game.Object("refer a friend").activeSelf);

            fixture.Post("/slmp/save_referral_code.php", ("PASS", "YOUR_SERVER_PASS"), ("RCODE", "ref1"), ("PLAYER_ID", "referrer"));
            // Three friends redeem code ref1, giving the referrer 3 rewards and the "!" badge.
            foreach (string friend in new[] { "f1", "f2", "f3" })
                Assert.Equal("SUCCESS", fixture.Post("/slmp/process_referral_code.php", ("PASS", "YOUR_SERVER_PASS"), ("RCODE", "ref1"), ("PLAYER_ID", friend)));
            MainAs("referrer");
            Game.Run("wait 1");
            Assert.Equal("!", Game.Text("rewards badge"));
            Game.Run("click Rewards\nwait 1");
            Assert.Equal("YAY! You've got 3 REWARDS", Game.Text("rewards heading"));
            // The first theme offered is PaddlePop, identified by its trail colour in the theme
            // box.
            Assert.Equal(GameHost.Assets.PaddlePop.trailColor, Game.Object("new theme box").GetComponent<UnityEngine.UI.Image>().color);

            // Themes unlock in a fixed order: after paddlepop the next key is tron, then falcon.
            // Two theme claims and one ticket claim use up all 3 rewards, leaving 0 and 10 tickets
            // on the server.
            Game.Run("click Claim theme\nwait 3");
            Assert.Equal(1, PlayerPrefs.GetInt("paddlepop"));
            Assert.Equal("You unlocked a new theme", Game.Text("reward news"));
            Assert.Equal("tron", RewardCenterManager._instance.currentThemekeyToUnlock);
            Game.Run("click Claim theme\nwait 3");
            Assert.Equal("falcon", RewardCenterManager._instance.currentThemekeyToUnlock);
            Game.Run("click Claim tickets\nwait 1");
            Assert.Equal("You earned 10 tickets", Game.Text("reward news"));
            Assert.Equal(10, fixture.Server.Tickets("referrer"));
            Assert.Equal("YAY! You've got 0 REWARDS", Game.Text("rewards heading"));
        }

        [Fact]
        public void AFriendsThemeCodeRegistersANewPlayerAndRewardsTheFriend()
        {
            fixture.Post("/slmp/init_player.php", ("PASS", "YOUR_SERVER_PASSWORD"), ("PLAYER_ID", "theme-friend"), ("NAME", "F"));
            fixture.Post("/slmp/save_referral_code.php", ("PASS", "YOUR_SERVER_PASS"), ("RCODE", "themecode"), ("PLAYER_ID", "theme-friend"));
            MainAs("theme-newcomer");
            // An unknown code shows the invalid-code message. A valid code credits the newcomer
            // with 5 tickets and counts one referral for the friend.
            Game.Run("click Refer a friend\ntype friend code nosuchcode\nwait 0.2");
            Assert.Equal("INVALID CODE!.Please make sure that you have entered the correct code", Game.Text("loading message"));
            Game.Run("wait 3\ntype friend code themecode\nwait 0.2");
            Assert.StartsWith("Code applied successfully.", Game.Text("loading message"));
            Assert.Equal(5, fixture.Server.Tickets("theme-newcomer"));
            Assert.Equal("1", fixture.Post("/slmp/get_refers.php", ("PASS", "REFERRAL_PASS_PLACEHOLDER"), ("PLAYER_ID", "theme-friend")));
            // Redeeming a second time is refused as coming from an existing player.
            Game.Run("wait 3\ntype friend code themecode\nwait 0.2");
            Assert.Equal("Sorry,You are an existing player", Game.Text("loading message"));

            // A player with a total of 600 is treated as existing: the code is refused and no
            // tickets are given.
            MainAs("theme-veteran", ("total", 600));
            Game.Run("click Refer a friend\ntype friend code themecode\nwait 0.2");
            Assert.Equal("Sorry,You are an existing player", Game.Text("loading message"));
            Assert.Equal(0, fixture.Server.Tickets("theme-veteran"));
        }
    }
}
