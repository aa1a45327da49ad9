/*
 * Plays single-player runs in every mode from the main menu, scripted with click, hold and wait.
 * The tests check score and streak text, saved bests and totals, BackBinder state, ads and the
 * achievements file. Achievements rereads gameservices.json from the persistent data path on every
 * access, so it shows what the game has written up to that point. CapsuleAhead takes a pooled
 * capsule from SpawnManager and places it straight above the player, so the next hold runs into
 * its hole.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RunTests
    {
        static string Achievements => File.ReadAllText(Path.Combine(Application.persistentDataPath, "gameservices.json"));

        /// <summary>Puts a capsule, whose hole lies in the player's path, just ahead of the player.</summary>
        static void CapsuleAhead(player_mover pm, float distance)
        {
            // The capsule is positioned before it is activated, so it never appears at its pooled
            // position.
            GameObject capsule = SpawnManager._instance.pickupCapsule();
            capsule.transform.position = pm.player.transform.position + new Vector3(0, distance, 0);
            capsule.SetActive(true);
        }

        [Fact]
        public void ClassicRunStreaksIdlesAndEndsWithTheBestAndTotalSaved()
        {
            player_mover pm = Game.MainMenu();
            Game.Run("click Play\nhold 9");
            // A 9 s hold counts 8 streaks and reaches the OMG tier.
            Assert.Equal("8 Streaks", Game.Text("streaks"));
            Assert.StartsWith("OMG!", Game.Text("streak"));
            Assert.True(pm.numObstacles > 5);
            int score = Mathf.RoundToInt(pm.score);
            // The score label shows the score rounded to the nearest integer.
            Assert.Equal(score.ToString(), Game.Text("score"));

            // Six idle seconds without a hold end the run.
            Game.Run("wait 6");
            Assert.True(player_mover.gameover);
            // On a first game, highscore and total both equal the run's score, and one game is
            // counted.
            Assert.Equal(score, PlayerPrefs.GetInt("highscore"));
            Assert.Equal(score, PlayerPrefs.GetInt("total"));
            Assert.Equal(1, PlayerPrefs.GetInt("gamesplayed"));
            Assert.Equal("BEST " + score, Game.Text("best"));
            Assert.Equal("TOTAL  " + score, Game.Text("total"));
            Assert.Equal(BackBinder.UIState.GAMEOVER, BackBinder._instance.state);
            // The first-play and streak-master achievements are written to the file.
            Assert.Contains(GSC.AC_FIRSTPLAY, Achievements);
            Assert.Contains(GSC.AC_STREAK_MASTER, Achievements);
        }

        [Fact]
        public void StreakTiersAddTheirBonusWhileHeldAndStartOverAfterAStop()
        {
            player_mover pm = Game.MainMenu();
            Game.Run("click Play\nhold 1.1");
            // A 1.1 s hold reaches the short tier (+10), and a further 1 s reaches the next tier
            // (+15).
            Assert.Equal("SHORT STREAK +10", Game.Text("streak"));
            Game.Run("hold 1");
            Assert.Equal("STREAK +15", Game.Text("streak"));
            // The gap from the base point is the score to within 0.1 and exceeds the 25 bonus
            // points by 5 to 9, so the bonuses count as distance.
            float gap = pm.player.transform.position.y - pm.base_point.transform.position.y;
            Assert.InRange(gap - pm.score, 0f, 0.1f);
            Assert.InRange(gap - 25, 5f, 9f);
            Assert.Equal(2, PlayerPrefs.GetInt("streakcount"));

            // A 1.5 s pause breaks the streak, and the next 1.1 s hold starts over at the short
            // tier, making 3 streaks in all.
            Game.Run("wait 1.5\nhold 1.1");
            Assert.Equal(2, player_mover.c_shortstreak);
            Assert.Equal("SHORT STREAK +10", Game.Text("streak"));
            Assert.Equal("3 Streaks", Game.Text("streaks"));
        }

        [Fact]
        public void AHoleInThePathEndsTheRun()
        {
            player_mover pm = Game.MainMenu();
            Game.Run("click Play");
            // A capsule 1.5 units ahead is reached within the 1.5 s hold.
            CapsuleAhead(pm, 1.5f);
            Game.Run("hold 1.5");
            Assert.True(player_mover.gameover);
            // Death hides the player sprite at once; the game counter is saved after the 2 s wait.
            Assert.False(pm.selfSprite.GetComponent<SpriteRenderer>().enabled);
            Game.Run("wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("gamesplayed"));
            // Game over frees every pooled obstacle, the capsules too.
            Assert.All(SpawnManager._instance.capsules, c => Assert.False(c.activeSelf));
        }

        [Fact]
        public void TimeAttackExpiryOffersOneRevivalThenEnds()
        {
            // A highscore of 500 opens Time Attack, and the first play shows its rules card.
            Game.MainMenu(("highscore", 500), ("current mode", "time attack"));
            Game.Run("click Play");
            Assert.Equal(InstructionCardManager._instance.timeAttackRules, Game.Text("rules"));
            Game.Run("click OK\nhold 2.1");
            // The timer must exceed 60 − 2.1 + 2 = 59.9 s, so 2.1 s of holding earned back more
            // than 2 s.
            Assert.True(TimeMode._instance.timer > 60f - 2.1f + 2f);
            Game.Run("wait 62");
            // When time runs out, the game is over but a revive is offered.
            Assert.True(Game.Object("revive").activeSelf);
            Assert.True(player_mover.gameover);

            Game.Run("click Watch\nwait 1.5");
            Assert.False(player_mover.gameover);
            // Watching revives the run with 14 to 15 s on the clock.
            Assert.InRange(TimeMode._instance.timer, 14f, 15f);
            Game.Run("hold 2\nwait 16");
            Assert.True(player_mover.gameover);
            Assert.True(PlayerPrefs.GetInt("time attack highscore") > 0);
            Assert.Equal("BEST " + PlayerPrefs.GetInt("time attack highscore"), Game.Text("best"));

            // The first-time flag of 1 skips the rules card here, and skipping the revive ends and
            // counts the game.
            Game.MainMenu(("highscore", 500), ("current mode", "time attack"), ("time mode first time", 1));
            Game.Run("click Play\nwait 61\nclick Skip\nwait 3");
            Assert.Equal(1, PlayerPrefs.GetInt("gamesplayed"));
        }

        [Fact]
        public void DashRespawnsAfterAHitAndKeepsTheLowestTime()
        {
            player_mover pm = Game.MainMenu(("time attack highscore", 500), ("current mode", "dash500"), ("dash500 mode first time", 1));
            Game.Run("click Play");
            CapsuleAhead(pm, 1.5f);
            Game.Run("hold 1.5");
            // In dash mode a hit hides the player without ending the run, and 2.5 s later the
            // player is back.
            Assert.False(pm.selfSprite.GetComponent<SpriteRenderer>().enabled);
            Game.Run("hold 2.5");
            Assert.True(pm.selfSprite.GetComponent<SpriteRenderer>().enabled);
            Assert.False(player_mover.gameover);

            // A 40 s hold finishes the 500-unit dash.
            Game.Run("hold 40\nwait 3");
            Assert.True(player_mover.gameover);
            float best = PlayerPrefs.GetFloat("dash500_best");
            Assert.InRange(best, 20f, 40f);
            // The saved best is this run's time, shown to one decimal.
            Assert.Equal(DashModeManager._instance.time, best);
            Assert.Equal("BEST " + best.ToString("F1"), Game.Text("best"));
        }

        [Fact]
        public void StreakModeKillsWithoutAStreakOrWhenTooSlow()
        {
            Game.MainMenu(("current mode", "streak"), ("streak mode first time", 1));
            // Going 3.2 s without a streak ends a streak-mode run.
            Game.Run("click Play\nwait 3.2");
            Assert.True(StreakModeManager._instance.calledGameOver);
            Assert.True(player_mover.gameover);

            Game.MainMenu(("current mode", "streak"), ("streak mode first time", 1));
            // A 2.5 s hold keeps the run alive, but the following 0.7 s of idling ends it.
            Game.Run("click Play\nhold 2.5");
            Assert.False(player_mover.gameover);
            Game.Run("wait 0.7");
            Assert.True(player_mover.gameover);
            Game.Run("wait 2");
            int time = Mathf.RoundToInt(StreakModeManager._instance.time);
            // The streak best is saved as the run time rounded to an integer.
            Assert.Equal(time, PlayerPrefs.GetInt("streak_best"));
            Assert.Equal("BEST " + time, Game.Text("best"));
        }

        [Fact]
        public void HardcoreRunsFasterAndSavesItsBest()
        {
            // A streak best of 200 opens Hardcore, which runs at a MaxSpeed of 7.
            player_mover pm = Game.MainMenu(("streak_best", 200), ("current mode", "hardcore"));
            Game.Run("click Play");
            Assert.Equal(7f, pm.MaxSpeed);
            Game.Run("hold 3\nwait 6");
            Assert.True(player_mover.gameover);
            Assert.Equal(Mathf.RoundToInt(pm.score), PlayerPrefs.GetInt("hardcore_best"));
            // A Hardcore score goes to hardcore_best and its leaderboard only, leaving highscore
            // and the streak leaderboard untouched.
            Assert.Equal(0, PlayerPrefs.GetInt("highscore"));
            Assert.Contains($"\"{GSC.HARDCORE_LEADERBOARD}\":{PlayerPrefs.GetInt("hardcore_best")}", Achievements);
            Assert.DoesNotContain(GSC.SINELINE_STREAK_LEADERBOARD, Achievements);
        }

        [Fact]
        public void PauseStopsTimeShowsTheRulesAndATapResumes()
        {
            Game.MainMenu(("highscore", 500), ("current mode", "time attack"), ("time mode first time", 1));
            Game.Run("click Play\nhold 1\nclick Pause");
            // Pausing sets timeScale to 0 and shows the mode's rules.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(BackBinder.UIState.PAUSE, BackBinder._instance.state);
            Assert.Equal(InstructionCardManager._instance.timeAttackRules, Game.Text("mode rules"));
            float timer = TimeMode._instance.timer;
            Game.Run("wait 2");
            // The timer does not move during 2 s of pause.
            Assert.Equal(timer, TimeMode._instance.timer);

            // A short tap resumes at normal speed and hides the pause menu, and back pauses again.
            Game.Run("hold 0.1\nwait 0.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Game.Object("pause menu").activeSelf);
            Game.Run("back");
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void RestartAndHomeReloadTheMenuAndInterstitialsFollowTheCounters()
        {
            // With these counters, the run's game over shows an interstitial.
            player_mover pm = Game.MainMenu(("total", 4000), ("gamesplayed", 4), ("ad counter", 5));
            Game.Run("click Play\nhold 1\nwait 6");
            Assert.True(Game.Logged("[ad] interstitial"));
            Game.Run("click Restart\nwait 0.1");
            // Restart keeps the ad counter at 5, marks previousscene 1 and starts a new
            // player_mover.
            Assert.Equal(5, PlayerPrefs.GetInt("ad counter"));
            Assert.Equal(1, PlayerPrefs.GetInt("previousscene"));
            Assert.False(player_mover.gameover);
            Assert.NotSame(pm, player_mover.PlayerMover);

            // With purchaseNOADS set, the same counters show no interstitial.
            pm = Game.MainMenu(("total", 4000), ("gamesplayed", 4), ("ad counter", 5), ("purchaseNOADS", 1));
            Game.Run("click Play\nhold 1\nwait 6");
            Assert.False(Game.Logged("[ad] interstitial"));

            pm = Game.MainMenu();
            Game.Run("click Play\nhold 1\nclick Pause\nclick Home\nwait 0.1");
            // Going home from pause with fresh prefs leaves the ad counter at 1 and reloads the
            // Classic menu.
            Assert.Equal(1, PlayerPrefs.GetInt("ad counter"));
            Assert.NotSame(pm, player_mover.PlayerMover);
            Assert.Equal("Classic", Game.Text("mode"));
        }

        [Fact]
        public void AScoreJumpWithoutObstaclesEndsTheRunUnrewarded()
        {
            player_mover pm = Game.MainMenu();
            Game.Run("click Play\nhold 4");
            // Disabling the obstacle collider and dropping the base point by 150 inflates the
            // score without passing obstacles. The run is flagged hacked, ends, and earns no
            // popoye achievement.
            pm.kattayCollider.SetActive(false);
            pm.base_point.transform.position -= new Vector3(0, 150, 0);
            Game.Run("hold 4\nwait 3");
            Assert.True(pm.hacked);
            Assert.True(player_mover.gameover);
            Assert.Equal(0, PlayerPrefs.GetInt("popoye_achmt"));
        }
    }
}
