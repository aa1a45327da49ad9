using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using PelbeVik;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class LobbyTests
    {
        /// <summary>Runs frames until the condition holds; replies from the server take real time.</summary>
        internal static void Until(Func<bool> condition, float seconds = 10)
        {
            // The condition is checked before each frame, so a condition that already holds runs
            // no frame; once the given seconds of wall time have passed, the assertion fails the
            // test with timed out.
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                EngineHost.Frame();
                // The 1 ms sleep makes each turn of the loop take real time, which broadcasts and
                // server replies need.
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>The lobby as the main menu opens it after the online checks, for the player the
        /// base request form names.</summary>
        internal static void OnlineLobby(int quickRestart = 0)
        {
            Game.MainMenu();
            // The player id comes from the base request form, so the lobby's requests and the
            // server's records name the same player.
            PlayerPrefs.SetString("playerId", SLUtils.mulRequestBase["PLAYER_ID"]);
            PlayerPrefs.SetInt("show online panel", 1);
            PlayerPrefs.SetInt("quick_restart", quickRestart);
            EngineHost.LoadScene("lobby");
            Game.Run("wait 0.6");
        }

        /// <summary>The LAN lobby from the main menu, with every broadcast kept on loopback.</summary>
        internal static void LanLobby()
        {
            // This is set before the game starts, so every broadcast in the test goes to loopback
            // and the lobby hears hosts on the same machine.
            Broadcaster.BroadcastAddress = IPAddress.Loopback;
            Game.MainMenu();
            Game.Run("click Multiplayer\nwait 0.5");
        }

        /// <summary>Another player's lobby player on this server, made as a player joins; its own game
        /// sends its name, colour and level.</summary>
        internal static LobbyPlayer Joins(string name, int theme, int level)
        {
            LobbyManager lm = LobbyManager.s_Singleton;
            // The steps follow a join in this order: the lobby player is made from the prefab,
            // spawned on the server and given a slot, then enters the lobby, and only then gets
            // the name, theme colour and level.
            var player = UnityEngine.Object.Instantiate(lm.lobbyPlayerPrefab.gameObject).GetComponent<LobbyPlayer>();
            NetworkServer.Spawn(player.gameObject);
            lm.lobbySlots.Add(player);
            player.OnClientEnterLobby();
            player.CmdSetPlayer(name, GameHost.Themes.All[theme].trailColor, level);
            return player;
        }

        static Broadcaster Host(string name)
        {
            // The broadcaster uses the lobby's own TSBroadcast port, so the lobby hears it.
            var b = new Broadcaster(name, 1f, Game.Find<TSBroadcast>().port);
            Game.Find<TSBroadcast>().StartCoroutine(b.startBroadCaster());
            return b;
        }

        [Fact]
        public void LanLobbyListsAHostItHearsJoinsItSetsNameAndLengthAndGoesBackToMain()
        {
            LanLobby();
            Broadcaster alice = Host("Alice");
            // The lobby lists the host at its loopback address, and clicking join makes one client
            // attempt at port 7777. Once the host stops broadcasting, its entry leaves the list.
            Until(() => Game.Screen().Contains("text host list: Alice 127.0.0.1"));
            Game.Run("click join");
            Assert.Equal(new[] { "127.0.0.1:7777" }, NetworkManager.ClientAttempts);
            alice.stopBroadCaster();
            Until(() => !Game.Screen().Contains("text host list"));

            // The name editor waits for the player's own lobby player.
            Assert.False(Game.Object("name").activeSelf);
            // Hosting makes the player's own lobby player. The typed name then reaches both the
            // mulPlayerName pref and that lobby player, and race length 3 must show SPRINT with a
            // spawn count of 200.
            Game.Run("click host\nwait 0.5\ntype name Bob\nclick race options\nslide race length 3");
            Assert.Equal("Bob", PlayerPrefs.GetString("mulPlayerName"));
            Assert.Equal("Bob", LobbyManager.s_Singleton.lutils.selfLobbyPlayer.playerName);
            // A ready player who is gone still holds a slot ahead of her; the lobby passes over it.
            var gone = UnityEngine.Object.Instantiate(LobbyManager.s_Singleton.lobbyPlayerPrefab.gameObject).GetComponent<LobbyPlayer>();
            gone.readyFlag = true;
            UnityEngine.Object.Destroy(gone.gameObject);
            // The wait lets the destroy take effect before the destroyed player, still marked
            // ready, is put first in the list.
            Game.Run("wait 0.1");
            LobbyPlayerList._instance._players.Insert(0, gone);
            // The joining player's name, theme 1 sprite and level 3 must reach her row, and
            // readying her must show the tick on her ready button.
            LobbyPlayer rita = Joins("Rita", 1, 3);
            Assert.Equal("Rita", rita.nameInput.text);
            Assert.Equal(GameHost.Themes.All[1].playerSprite, rita.playerSpriteImage.sprite);
            Assert.Equal("3", rita.playerLeveltext.text);
            GameObject tick = rita.readyButton.transform.GetChild(0).gameObject;
            Assert.False(tick.activeSelf);
            rita.SendReadyToBeginMessage();
            Assert.True(tick.activeSelf);
            Assert.Contains("text race mode: SPRINT", Game.Screen());
            Assert.Equal(200, LobbyManager.s_Singleton.gamePlayerPrefab.GetComponent<NetworkSpawnner>().spawnCount);
            // Going back must return to the main scene and log the legacy disconnect.
            Game.Run("back\nwait 0.1");
            Assert.Equal("main", Game.Scene);
            Assert.True(Game.Logged("[network] legacy disconnect"));
        }

        [Fact]
        public void HostListStepsThroughTheHostsItHeard()
        {
            LanLobby();
            Broadcaster alice = Host("Alice");
            Until(() => Game.Screen().Contains("text host list: Alice"));
            // The next button appears only once a second host is heard, and the previous button
            // only after stepping forward; the first host starts selected.
            Assert.DoesNotContain("button next host", Game.Screen());
            Broadcaster bea = Host("Bea");
            Until(() => Game.Screen().Contains("button next host"));
            Assert.DoesNotContain("button previous host", Game.Screen());
            Game.Run("click next host");
            Assert.Contains("text host list: Bea", Game.Screen());
            Assert.DoesNotContain("button next host", Game.Screen());
            Game.Run("click previous host");
            Assert.Contains("text host list: Alice", Game.Screen());
            bea.stopBroadCaster();
            Until(() => !Game.Screen().Contains("button next host"));
            alice.stopBroadCaster();
            Until(() => !Game.Screen().Contains("text host list"));
        }

        [Fact]
        public void OnlineLobbyRetriesAnEmptyRoomListThenJoinsTheRoomADedicatedHostRegistered()
        {
            using var fixture = new ServerFixture();
            GameServer.Server server = fixture.Server;
            int fetches = 0;
            server.Log = line => { if (line.Contains("get_rooms")) fetches++; };
            // Back from an online race by quick restart: the lobby finds a room at once.
            OnlineLobby(1);
            // An empty room list is fetched again until the lobby gives up after exactly six
            // requests, within 20 seconds, and the finding flag clears.
            Until(() => Game.Screen().Contains("text room status: No rooms found. Please try again"), 20);
            Assert.Equal(6, fetches);
            Assert.False(OnlinePanelManager._instance.isFindingRoom);

            TSMasterServerManager host = LobbyManager.s_Singleton.serverManager;
            host.gamePort = 7790;
            host.startDedicatedhost();
            Until(() => server.Rooms().Count == 1);
            Assert.Equal(("Room 7790", "127.0.0.1", 7790), (server.Rooms()[0].Name, server.Rooms()[0].Ip, server.Rooms()[0].Port));

            Game.Run("click find room");
            // Finding a room makes one client attempt at the registered address and marks the
            // client as a dedicated-server client.
            Until(() => NetworkManager.ClientAttempts.Count == 1);
            Assert.Equal("127.0.0.1:7790", NetworkManager.ClientAttempts[0]);
            Assert.True(LobbyManager.isDedicatedServerClient);
            Assert.Contains("text loading message: Joining room.", Game.Screen());
        }

        [Fact]
        public void ADedicatedHostCountsItsPlayersLaysOutTheTrackAndUnlistsItsRoomWhenItStops()
        {
            using var fixture = new ServerFixture();
            GameServer.Server server = fixture.Server;
            OnlineLobby();
            LobbyManager lm = LobbyManager.s_Singleton;
            lm.serverManager.gamePort = 7791;
            lm.serverManager.startDedicatedhost();
            Until(() => server.Rooms().Count == 1);
            // A connection made by hand stands for a player reaching the dedicated host. The
            // room's player count must follow it to 1 and, after the disconnect, back to 0.
            lm.OnLobbyServerConnect(new NetworkConnection());
            Until(() => server.Rooms()[0].NumPlayers == 1);

            Joins("Rita", 1, 3).SendReadyToBeginMessage();
            // With the joined player ready, 1.5 seconds of frames must reach mul_main. There the
            // dedicated spawner is the host spawner, and its list holds spawnCount objects.
            Game.Run("wait 1.5");
            Assert.Equal("mul_main", Game.Scene);
            Assert.Same(Legend._instance.dsSpawnner, Legend._instance.hostSpawnner);
            Assert.Equal(lm.gamePlayerPrefab.GetComponent<NetworkSpawnner>().spawnCount, Legend._instance.hostSpawnner.olist.Count);
            Assert.NotNull(GameObject.FindGameObjectWithTag("jenda"));

            lm.OnLobbyServerDisconnect(new NetworkConnection());
            Until(() => server.Rooms()[0].NumPlayers == 0);
            Legend._instance.gotoLobby();
            Until(() => server.Rooms().Count == 0);
        }

        [Fact]
        public void TicketStoreShowsTicketsRewardsAVideoAndRefusesAnUnpaidPurchase()
        {
            using var fixture = new ServerFixture();
            GameServer.Server server = fixture.Server;
            OnlineLobby();
            string pid = PlayerPrefs.GetString("playerId");
            Assert.Equal("YOU HAVE 0 x", Game.Text("tickets"));
            Game.Run("click ticket store");
            Until(() => Game.Screen().Contains("button watch ad"));
            Assert.Contains("text store tickets: YOU HAVE 0 x", Game.Screen());

            Game.Run("click watch ad");
            // Watching the ad gives one ticket on the server and starts the timer just under two
            // minutes, at 01:5x; the lobby's own count follows in a later reply.
            Until(() => server.Tickets(pid) == 1 && Game.Screen().Contains("text ad timer text: 01:5"));
            Until(() => Game.Text("tickets") == "YOU HAVE 1 x");
            Assert.Contains(pid + " 1 1", server.TicketLog());
            Assert.DoesNotContain("button watch ad", Game.Screen());

            // An unpaid purchase must fail and be logged. Once StoreController.Paying is set, pack
            // 2 takes the server total from 1 to 26, so that pack gives 25 tickets.
            Game.Run("click buy pack 1\nwait 0.1");
            Assert.True(Game.Logged("[billing] ticket pack 1: unpaid"));
            Assert.True(Game.Logged("Purchase failed"));
            StoreController.Paying = true;
            Game.Run("click buy pack 2");
            Until(() => server.Tickets(pid) == 26);
            Until(() => Game.Screen().Contains("text store tickets: YOU HAVE 26 x"), 20);
            Game.Run("back\nwait 0.4");
            Assert.DoesNotContain("button close store", Game.Screen());
        }

        [Fact]
        public void AdTimerCountsDownTheServersWaitThenOffersTheAd()
        {
            using var fixture = new ServerFixture();
            GameServer.Server server = fixture.Server;
            OnlineLobby();
            // With the last ad 100 seconds ago the timer reads 00:1x, and later, with one 10
            // seconds ago, it reads 01:4x; both mean a wait of just under two minutes. 21 seconds
            // of frames runs the first wait out and offers the ad.
            server.SetLastAd(PlayerPrefs.GetString("playerId"), DateTime.UtcNow.AddSeconds(-100));
            Game.Run("click ticket store");
            Until(() => Game.Screen().Contains("text ad timer text: 00:1"));
            Assert.DoesNotContain("button watch ad", Game.Screen());
            Game.Run("wait 21");
            Assert.Contains("button watch ad", Game.Screen());
            Assert.DoesNotContain("ad timer text", Game.Screen());

            // The server has had an ad since (on another device): the wait starts again, and the
            // loading screen goes.
            server.SetLastAd(PlayerPrefs.GetString("playerId"), DateTime.UtcNow.AddSeconds(-10));
            Game.Run("click watch ad");
            Until(() => Game.Screen().Contains("text ad timer text: 01:4"));
            Assert.DoesNotContain("text loading message", Game.Screen());
        }

        [Fact]
        public void AFriendsReferralCodeGivesFiveTickets()
        {
            using var fixture = new ServerFixture();
            GameServer.Server server = fixture.Server;
            OnlineLobby();
            // Not signed in: no code is made and nothing is shared.
            PlayerPrefs.SetString("playerId", "");
            Game.Run("wait 0.1\nclick refer friend");
            Assert.True(Game.Logged("Please Login into google play games"));
            Assert.False(Game.Logged("[share]"));
            PlayerPrefs.SetString("playerId", "alice-pid-1234");
            Game.Run("answer OK\nclick refer friend");
            Until(() => Game.Logged("referral code updated"));
            Assert.Equal("playeralice", PlayerPrefs.GetString("ReferralCode"));
            Assert.True(Game.Logged("playeralice"));

            PlayerPrefs.SetString("playerId", "bob-pid-5678");
            // Another player typing that code must get five tickets on the server and see the
            // success message.
            Game.Run("type referral code playeralice");
            Until(() => server.Tickets("bob-pid-5678") == 5);
            Assert.Contains("Code applied successfully.You have received +5 tickets", Game.Screen());
        }

        [Fact]
        public void ReferralRepliesAndMistakesAreShown()
        {
            using var fixture = new ServerFixture();
            OnlineLobby();
            PlayerPrefs.SetString("playerId", "carl-pid-0001");
            // An empty code shows the hint about the friend's whole message, and 3.1 seconds later
            // no loading message is left.
            Game.Run("type referral code ");
            Assert.Contains("entered entire message from your friend", Game.Screen());
            Game.Run("wait 3.1");
            Assert.DoesNotContain("text loading message", Game.Screen());

            // Marking needs a player the server knows.
            Game.Run("click no referral code");
            Until(() => Game.Logged("Could not mark referral"));
            Assert.DoesNotContain("no referral code", Game.Screen());
            // A wrong code shows the correct-code hint, and 3.5 seconds later the no referral code
            // button is back.
            ReferralManager._instance.verifyReferral("nosuchcode");
            Until(() => Game.Screen().Contains("make sure that you have entered the correct code"));
            Game.Run("wait 3.5");
            Assert.Contains("no referral code", Game.Screen());

            // Once the player is registered on the server, marking succeeds, and from then on any
            // code is refused with the existing-player reply.
            fixture.Post("/slmp/init_player.php", ("PASS", "YOUR_SERVER_PASSWORD"), ("PLAYER_ID", "carl-pid-0001"), ("NAME", "Carl"));
            ReferralManager._instance.setSelfAsReferred();
            Until(() => Game.Logged("referral marked"));
            Game.Run("type referral code anything");
            Until(() => Game.Screen().Contains("Sorry,You are an existing player"));
        }
    }
}
