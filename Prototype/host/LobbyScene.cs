// Scene "lobby": the LAN and online lobby, the ticket store and referral codes. The network head
// (the lobby manager's object, with the lobby's helpers and panels) outlives the scene into the
// race; the camera, wave and LobbyLocalManager belong to the scene.
// Settings: DEDICATED_HOST=1 makes this lobby the dedicated host of an online room, and
// DEDICATED_HOST_IP (default 127.0.0.1) is the address the room is registered under.
using System;
using System.Collections.Generic;
using GartaTec;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// Builds the lobby scene in a fixed order. First come the scene-owned camera and
    /// LobbyLocalManager. Then comes the network head, with its components wired to each other.
    /// Last come the head's panels, with buttons bound to those components' methods.
    /// </summary>
    public static class LobbyScene
    {
        public static void Setup()
        {
            // The MainCamera tag is what Unity's Camera.main looks for, so code that reads
            // Camera.main finds this one.
            GameObject cam = Build.Go("main camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // Build.Add makes a new root object named after the manager and returns the component,
            // so the local manager sits on its own object, apart from the network head.
            var local = Build.Add<LobbyLocalManager>("lobby local manager");
            local.mainCamera = cam;
            // WaveKatta returns the prefab root, not the moving "wave" child, so the manager gets
            // the whole rig with both edges.
            local.waveKatta = WaveKatta();
            // Themes.Current is created once and cached. This is therefore the same asset that
            // lutils gets below and that the main scene's theme_manager writes.
            local.currentThemeData = Themes.Current;
            local.levelAlterParticleSystem = local.gameObject.AddComponent<ParticleSystem>();

            // The network head: the lobby manager and the helpers, panels and loading screen the lobby
            // and the race share.
            GameObject head = Build.Go("lobby manager");
            // Every component from here to the hook is added to the one head object, and the
            // fields set below link them to each other explicitly.
            var lm = head.AddComponent<LobbyManager>();
            var lutils = head.AddComponent<LobbyUtils>();
            var tsb = head.AddComponent<TSBroadcast>();
            var ntroy = head.AddComponent<NetworkDestroy>();
            var master = head.AddComponent<TSMasterServer>();
            var serverManager = head.AddComponent<TSMasterServerManager>();
            var online = head.AddComponent<OnlinePanelManager>();
            var store = head.AddComponent<TicketStoreManager>();
            var iap = head.AddComponent<IAP_Manager>();
            var options = head.AddComponent<RaceOptions>();
            var mainMenu = head.AddComponent<LobbyMainMenu>();
            head.AddComponent<SineLineLobbyHook>();

            lm.lobbyPlayerPrefab = LobbyPlayerPrefab();
            // The racer from RaceScene is handed to options.playerPrefab further down as well, so
            // both hold one and the same object.
            lm.gamePlayerPrefab = RaceScene.Racer();
            // "lobby" matches this scene's name from the file header, and "mul_main" names the
            // race scene.
            lm.lobbyScene = "lobby";
            lm.playScene = "mul_main";
            lm.lutils = lutils;
            lm.tsb = tsb;
            lm.ntroy = ntroy;
            lm.serverManager = serverManager;
            lm.oPManager = online;
            ntroy.networkHead = head;
            // The room list starts as an empty, non-null list with zero rooms.
            master.availableRooms = new TSRoomList { Rooms = new List<TSRoom>() };
            // Only the exact string "1" turns auto-hosting on. An unset variable, "0" or "true"
            // all leave it false.
            serverManager.autoHost = Environment.GetEnvironmentVariable("DEDICATED_HOST") == "1";
            serverManager.hostingServer = ScriptableObject.CreateInstance<ServerInfo>();
            // The ?? fallback applies only when the variable is not set at all.
            serverManager.hostingServer.serverIP = Environment.GetEnvironmentVariable("DEDICATED_HOST_IP") ?? "127.0.0.1";

            // multera is a child of the head. Clips gives it one Animation holding 0.3-second
            // "fade in" and "fade out" clips.
            lutils.multera = Build.Go("multera", head);
            Build.Clips(lutils.multera, 0.3f, "fade in", "fade out");
            lutils.currentThemeData = Themes.Current;
            lutils.lMainMenu = mainMenu;
            // The loading panel and the chat parent are built inactive, while their children are
            // active but stay hidden under them.
            lm.loadingPanel = Build.Go("loading", head, false);
            lm.loadingText = Build.Text("loading message", lm.loadingPanel);
            lm.chatParent = Build.Go("chat", head, false);
            // The lambda reads chatParent.activeSelf at click time and passes its negation. It
            // passes true when the chat is hidden and false when it is shown.
            lm.chatButton = Build.Button("chat button", head, () => lm.ToggleChatserver(!lm.chatParent.activeSelf)).gameObject;
            lm.chatTimeOutText = Build.Go("chat time out", head);
            // Calling Clips again on an object reuses its existing Animation, so a second call
            // only adds clips and never a second component.
            Build.Clips(lm.chatTimeOutText, 1f, "lower fade", "upper fade");

            // The lobby's panel: hidden in the race.
            GameObject panel = Build.Go("main panel", head, false);
            // The panel is inactive, so everything built under it stays hidden until the panel
            // itself is activated.
            lm.mainMenuPanel = panel;
            // A null onClick makes Build.Button add no listener, so the back, previous-host and
            // next-host buttons get no click behaviour here.
            lm.backButton = Build.Button("back", panel, null);
            lm.gamePlayerTitle = Build.Text("players title", panel, "PLAYERS", false).gameObject;
            lm.currentRaceModeInfo = Build.Text("race mode", panel);
            GameObject hostBox = Build.Go("host box", panel);
            Build.Clips(hostBox, 0.3f, "fade in");
            lm.hostButton = Build.Button("host", hostBox, mainMenu.OnClickHost);
            lutils.hostActivationBox = Build.Text("hosting", panel, "HOSTING").gameObject;
            // The host-name text is a child of the "HOSTING" text, so it shows and hides together
            // with it.
            lutils.hostNameIndicator = Build.Text("host name", lutils.hostActivationBox).gameObject;
            lutils.hostListtext = Build.Text("host list", panel);
            lutils.hPreviousbutton = Build.Button("previous host", panel, null);
            lutils.hNextButton = Build.Button("next host", panel, null);
            // The join button is not stored anywhere; it exists only for its listener.
            Build.Button("join", panel, mainMenu.OnClickJoin);
            lutils.tapToPlayText = Build.Text("tap to play", panel, "Finding hosts").gameObject;
            lutils.lobbySelfnameEditor = Build.Add<InputField>("name", panel, false).gameObject;
            Build.Add<LobbyPlayerList>("players", panel);
            // The button's label is a separate text child, added on the next line.
            lutils.localLobbyPlayerJoinButton = Build.Button("tap to continue", panel, lutils.proceedJoin).gameObject;
            Build.Text("label", lutils.localLobbyPlayerJoinButton, "TAP TO CONTINUE");

            Build.Button("race options", panel, options.fadeInRaceOptions);
            options.raceOptionsHead = Build.Go("race options panel", panel, false);
            Build.Clips(options.raceOptionsHead, 0.3f, "fade in", "fade out");
            // The slider runs from 1 to 5 with whole numbers, so it has five positions.
            var slider = Build.Add<Slider>("race length", options.raceOptionsHead);
            slider.minValue = 1;
            slider.maxValue = 5;
            slider.wholeNumbers = true;
            options.raceLengthSlider = slider.gameObject;
            options.raceLengthName = Build.Text("race length name", options.raceOptionsHead).gameObject;
            options.raceLengthDescription = Build.Text("race length description", options.raceOptionsHead).gameObject;
            options.backButton = Build.Button("close race options", options.raceOptionsHead, null).gameObject;
            // This is the same prefab assigned to lm.gamePlayerPrefab above.
            options.playerPrefab = lm.gamePlayerPrefab;

            online.panel = Build.Go("online panel", panel, false);
            Build.Button("find room", online.panel, online.findRoom);
            online.roomStatusText = Build.Text("room status", online.panel);
            online.ticketsText = Build.Text("tickets", online.panel);
            // ReferralManager._instance is looked up at click time, not during setup, so it only
            // has to exist when the button is pressed.
            Build.Button("refer friend", online.panel, () => ReferralManager._instance.ReferFriend());
            Build.Button("ticket store", online.panel, () => store.ToggleStore(true));
            online.referralEntry = Build.Go("referral entry", online.panel);
            GameObject entry = online.referralEntry;
            // onEndEdit hands the field's final text to verifyReferral.
            Build.Add<InputField>("referral code", entry).onEndEdit.AddListener(code => ReferralManager._instance.verifyReferral(code));
            Build.Button("no referral code", entry, () =>
            {
                // The entry is hidden first, so the code field and this button disappear before
                // the player is marked as referred.
                entry.SetActive(false);
                ReferralManager._instance.setSelfAsReferred();
            });

            store.storeParent = Build.Go("store", panel, false);
            Build.Clips(store.storeParent, 0.3f, "fade in", "fade out");
            store.ticketInfoText = Build.Text("store tickets", store.storeParent);
            GameObject timer = Build.Go("ad timer", store.storeParent);
            // The CanvasGroup sits on the timer's parent object, not on the timer text.
            timer.AddComponent<CanvasGroup>();
            store.timerText = Build.Text("ad timer text", timer);
            store.watchAdBox = Build.Go("watch ad box", store.storeParent);
            store.watchAdButton = Build.Button("watch ad", store.watchAdBox, store.watchVideoAd);
            Build.Button("buy pack 1", store.storeParent, store.buyTicketPack1);
            Build.Button("buy pack 2", store.storeParent, store.buyTicketPack2);
            Build.Button("buy pack 3", store.storeParent, store.buyTicketPack3);
            Build.Button("buy pack 4", store.storeParent, store.buyTicketPack4);
            Build.Button("close store", store.storeParent, () => store.ToggleStore(false));
            // The two arrays pair up by index: index 0, "ticket pack 1", goes with 10 tickets, and
            // index 3 goes with 150. The buy buttons above use the same 1 to 4 numbering.
            iap.productIds = new[] { "ticket pack 1", "ticket pack 2", "ticket pack 3", "ticket pack 4" };
            iap.productTickets = new[] { 10, 25, 60, 150 };
        }

        /// <summary>A player of a random theme crossing the screen, from edge to edge, again and again.</summary>
        static GameObject WaveKatta()
        {
            GameObject prefab = EngineHost.Prefab("wave katta");
            GameObject wave = Build.Go("wave", prefab);
            var mover = wave.AddComponent<WaveMover>();
            mover.allThemes = Themes.All;
            mover.leftEdge = Build.Go("left edge", prefab).transform;
            // The edges sit at x -4 and x 4 in the prefab's space, 8 units apart.
            mover.leftEdge.localPosition = new Vector3(-4, 0, 0);
            mover.rightEdge = Build.Go("right edge", prefab).transform;
            mover.rightEdge.localPosition = new Vector3(4, 0, 0);
            // The wave and both edges are siblings under the prefab, so copying the edge's local
            // position starts the wave exactly on the left edge at (-4, 0, 0).
            wave.transform.localPosition = mover.leftEdge.localPosition;
            // The body is a child of the wave, so its sprite and trail move with it.
            mover.selfBody = Build.Go("body", wave);
            mover.selfBody.AddComponent<SpriteRenderer>();
            mover.selfBody.AddComponent<TrailRenderer>();
            return prefab;
        }

        /// <summary>
        /// Builds the lobby player prefab: a name field, colour and ready buttons, a sprite image,
        /// a level text and the shared theme list.
        /// </summary>
        static LobbyPlayer LobbyPlayerPrefab()
        {
            GameObject p = EngineHost.Prefab("lobby player");
            var lp = p.AddComponent<LobbyPlayer>();
            lp.nameInput = Build.Add<InputField>("player name", p);
            lp.colorButton = Build.Button("player colour", p, null);
            // The colour and ready buttons start non-interactable and have no listeners set here.
            lp.colorButton.interactable = false;
            lp.readyButton = Build.Button("ready", p, null);
            lp.readyButton.interactable = false;
            // The "READY" tick is an inactive text under the ready button, with a single
            // 0.3-second "fade in" clip.
            Build.Clips(Build.Text("ready tick", lp.readyButton.gameObject, "READY", false).gameObject, 0.3f, "fade in");
            lp.playerSpriteImage = Build.Add<Image>("player sprite", p);
            lp.playerLeveltext = Build.Text("player level", p);
            // This is the same cached theme array that the wave mover gets.
            lp.themes = Themes.All;
            return lp;
        }
    }
}
