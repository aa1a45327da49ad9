/*
 * Plays LAN races end to end on top of the LobbyTests helpers. HostRace opens a LAN lobby, picks
 * the shortest race length, hosts, and optionally lets a named player join and ready, until
 * mul_main loads. Remote spawns an extra networked racer on the server with a chosen pid, name and
 * theme trail colour. Tests advance time with wait and hold, then read the rendered screen and the
 * Legend, RaceRegistry, RBStickManager and WinCalculator singletons. The ticket test runs against
 * a ServerFixture that is disposed when it ends.
 */
using System.Linq;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RaceTests
    {
        /// <summary>Hosts a LAN game of the shortest length (50 obstacles) and readies: the race loads.</summary>
        internal static void HostRace(string other = null)
        {
            LobbyTests.LanLobby();
            Game.Run("wait 0.4\nclick race options\nslide race length 1\nclick host\nwait 0.5");
            if (other != null)
                LobbyTests.Joins(other, 1, 3).SendReadyToBeginMessage();
            Game.Run("click tap to continue\nwait 0.1");
            Assert.Equal("mul_main", Game.Scene);
        }

        static MUL_Player Remote(string pid, string name, int theme)
        {
            // The racer is built from the lobby's game player prefab and spawned on the server
            // first, and its identity fields are set afterwards.
            GameObject racer = Object.Instantiate(LobbyManager.s_Singleton.gamePlayerPrefab);
            NetworkServer.Spawn(racer);
            var p = racer.GetComponent<MUL_Player>();
            p.pid = pid;
            p.playerName = name;
            // The theme index picks the trail colour from GameHost.Themes.All.
            p.trailColor = GameHost.Themes.All[theme].trailColor;
            return p;
        }

        [Fact]
        public void HostedRaceCountsDownRunsToTheJendaShowsTheRankAndGoesBackToTheLobby()
        {
            HostRace();
            Game.Run("wait 1");
            // One second in, the countdown shows 2, and the pause button has no effect yet.
            Assert.Contains("text countdown: 2", Game.Screen());
            Game.Run("click pause");
            Assert.False(Legend._instance.isPaused);
            // The back key pauses and resumes once the race is on.
            Game.Run("wait 2.5\nback");
            Assert.Contains("button resume", Game.Screen());
            Game.Run("back\nwait 0.7");
            Assert.DoesNotContain("button resume", Game.Screen());
            // The time limit outlasts the longest race, which takes about 500 s held to the finish.
            Game.Run("wait 500");
            // After 500 s of waiting without a hold, the race has not timed out.
            Assert.Equal("mul_main", Game.Scene);
            // Holding for 40 s carries the only racer over the finish.
            Game.Run("hold 40\nwait 0.2");
            var mover = Legend._instance.localPlayer.GetComponent<MUL_PlayerMover>();
            Assert.True(mover.finishedRace);
            string screen = Game.Screen();
            Assert.Contains("text rank: YOU FINISHED 1st", screen);
            Assert.Contains("text ranks: 1", screen);
            Assert.Contains("text names: PLAYER_ANDROID", screen);
            // The race time is stored in milliseconds and shown as seconds to two places. For
            // example, 4321 is shown as 4.32.
            Assert.Contains($"text times: {mover.raceTime / 1000:F2}", screen);
            // Only the one local racer is counted.
            Assert.Equal(1, WinCalculator._instance.playersTouched);
            // Four seconds after clicking lobby, the lobby scene is back with its host button.
            Game.Run("click lobby\nwait 4");
            Assert.Equal("lobby", Game.Scene);
            Assert.Contains("button host", Game.Screen());
        }

        [Fact]
        public void TheHostLaysOutObstaclesThatSyncAndArePlacedInTurn()
        {
            HostRace();
            Game.Run("wait 1.2");
            NetworkSpawnner host = Legend._instance.hostSpawnner;
            // The shortest race lays out 50 obstacles.
            Assert.Equal(50, host.olist.Count);
            // A type unlocks at 10, 20, 30 and 40 laid out: 6 becomes 10.
            Assert.Equal(10, Legend._instance.initialSpawnIndex);
            // The race distance ends 6 units past the spawn position's y.
            Assert.Equal(host.spawnPosition.y + 6f, Legend._instance.totalRaceDistance, 3);

            var whole = new NetworkWriter();
            // Full serialization (initial state true) writes data, and a fresh spawner rebuilds
            // the same list from it.
            Assert.True(host.OnSerialize(whole, true));
            var copy = new GameObject("copy").AddComponent<NetworkSpawnner>();
            copy.OnDeserialize(new NetworkReader(whole.ToArray()), true);
            Assert.Equal(host.olist.ToList(), copy.olist.ToList());
            var changed = new NetworkWriter();
            // The changes-only form also carries the whole list, so a copy with no prior state
            // still rebuilds it.
            Assert.True(host.OnSerialize(changed, false));
            var copy2 = new GameObject("copy 2").AddComponent<NetworkSpawnner>();
            copy2.OnDeserialize(new NetworkReader(changed.ToArray()), false);
            Assert.Equal(host.olist.ToList(), copy2.olist.ToList());
            // On a client the host racer's copy, whose list changes arrive, places the obstacles.
            Assert.Same(copy2, Legend._instance.hostSpawnner);

            // At "go" the first seven are placed; crossing one recycles it and places the next.
            Game.Run("wait 2");
            // Positions are compared sorted by y because the child order under SpawnManager need
            // not match the list order.
            var placed = Object.FindObjectOfType<SpawnManager>().GetComponentsInChildren<KattayManager>().Select(k => k.transform.position).ToList();
            Assert.Equal(host.olist.Take(7).Select(o => o.position).OrderBy(p => p.y), placed.OrderBy(p => p.y));
            Game.Run("hold 3");
            // Holding for 3 s crosses obstacles, so the placement index moves past the first
            // seven.
            Assert.True(Object.FindObjectOfType<LocalSpawnner>().currentSpawnIndex > 7);
        }

        [Fact]
        public void RemoteRacersGetSticksALeaverGraysOutAndTheBoardRanksByTime()
        {
            HostRace("Rita");
            Game.Run("wait 0.6");
            // Rita came from the lobby: her racer carries her lobby name and colour.
            MUL_Player rita = EngineHost.Objects().Select(g => g.GetComponent<MUL_Player>()).Single(p => p != null && !p.isLocalPlayer);
            // Rita's racer carries the name and theme trail colour she had in the lobby.
            Assert.Equal(("Rita", GameHost.Themes.All[1].trailColor), (rita.playerName, rita.trailColor));
            Assert.Equal("Rita", rita.selftext.GetComponent<TMPro.TextMeshPro>().text);
            // Rita is given a pid so she can be told apart from Rob, whom Remote spawns as r2.
            rita.pid = "r1";
            MUL_Player rob = Remote("r2", "Rob", 2);
            Game.Run("wait 3.1");
            GameObject[] sticks = RBStickManager._instance.sticks;
            // Four stick slots exist; one is shown for each remote racer and the rest stay hidden.
            Assert.Equal(new[] { true, true, false, false }, sticks.Select(s => s.activeSelf));
            // A stick's colour is the racer's trail colour with 1 subtracted from its alpha.
            Assert.Equal(rita.trailColor - new Color(0, 0, 0, 1), sticks[0].GetComponent<Image>().color);

            rita.GetComponent<MUL_PlayerMover>().barFilled = 0.75f;
            Game.Run("wait 0.1");
            // A bar fill of 0.75 puts the stick at x 150.
            Assert.Equal(150f, sticks[0].GetComponent<RectTransform>().anchoredPosition.x, 3);

            Object.Destroy(rob.gameObject);
            Game.Run("wait 0.1");
            // Destroying a racer grays its stick and shows a tip naming the leaver.
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), sticks[1].GetComponent<Image>().color);
            Assert.Contains("text tip: Rob left game", Game.Screen());

            var ritaMover = rita.GetComponent<MUL_PlayerMover>();
            // Rita is marked finished in 4321 ms, so she outranks the local player, who finishes
            // later.
            ritaMover.finishedRace = true;
            ritaMover.raceTime = 4321f;
            Game.Run("hold 40\nwait 1.5");
            // A finished racer's stick sits at x 300.
            Assert.Equal(300f, sticks[0].GetComponent<RectTransform>().anchoredPosition.x, 3);
            string screen = Game.Screen();
            Assert.Contains("text rank: YOU FINISHED 2nd", screen);
            // Rob, who left, gets "-" for a rank, is listed last, and his time entry reads "left".
            Assert.Contains("text ranks: 1 / 2 / - /", screen);
            Assert.Contains("text names: Rita / PLAYER_ANDROID / Rob /", screen);
            Assert.Contains("text times: 4.32 / ", screen);
            Assert.EndsWith("left", screen.Split('\n').First(l => l.StartsWith("text times:")).TrimEnd(' ', '/'));

            // A quick restart hosts again and the next race starts at once.
            Game.Run("click quick restart\nwait 4");
            Assert.Equal("mul_main", Game.Scene);
            // The quick_restart flag is read back as 0 once the new race has loaded.
            Assert.Equal(0, PlayerPrefs.GetInt("quick_restart"));
        }

        [Fact]
        public void OnlineRaceTicketsGoToTheWinnerAndInABigRaceToTheRunnerUpToo()
        {
            using var fixture = new ServerFixture();
            GameServer.Server server = fixture.Server;
            HostRace();
            Game.Run("wait 3.5");
            RaceRegistry registry = RaceRegistry._instance;
            // Without the dedicated-server-client flag, a first place records no tickets.
            registry.setLocalRank(1);
            Game.Run("wait 2.5");
            Assert.Empty(server.TicketLog());

            // With the flag on, isTicketChangePlayed is cleared before each rank call, and each
            // call then adds one ticket log entry.
            LobbyManager.isDedicatedServerClient = true;
            registry.isTicketChangePlayed = false;
            registry.setLocalRank(1);
            // Until polls, because the server records the award asynchronously.
            LobbyTests.Until(() => server.TicketLog().Count == 1);
            Assert.Equal(1, server.Tickets(PlayerPrefs.GetString("playerId")));

            // Five more profiles make a big race. Here the winner gains 2 tickets (1 to 3) and the
            // runner-up 1 (3 to 4).
            for (int i = 0; i < 5; i++) registry.players.Add(new RacePlayerProfile { pid = "p" + i });
            registry.isTicketChangePlayed = false;
            registry.setLocalRank(1);
            LobbyTests.Until(() => server.TicketLog().Count == 2);
            Assert.Equal(3, server.Tickets(PlayerPrefs.GetString("playerId")));
            registry.isTicketChangePlayed = false;
            registry.setLocalRank(2);
            LobbyTests.Until(() => server.TicketLog().Count == 3);
            Assert.Equal(4, server.Tickets(PlayerPrefs.GetString("playerId")));
        }
    }
}
