// Scene "main": the menu, the five single-player modes, pause, game over and the menu panels. The
// player rig (sub) moves up the track; the obstacle pools hold placeholder boxes: a kattay line
// across the track, and holes out of the player's path on circles, cylinders, pistons, fans, gates,
// arcs and sprouts, in its path on capsules.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// Builds the single-player scene in dependency order: rig, obstacle pools, screens,
    /// player_mover wiring, menus, then Modes and Services, which read what the earlier steps
    /// stored.
    /// </summary>
    public static class MainScene
    {
        public static void Setup()
        {
            // The root "game" object carries the EventSystem that the UI buttons need to receive
            // clicks, and it hosts most of the manager components added below.
            GameObject game = Build.Go("game");
            game.AddComponent<EventSystem>();

            // ---- the player rig: sub carries the player, the camera and the walls up the track ----
            GameObject sub = Build.Go("sub");
            sub.AddComponent<Rigidbody2D>();
            // The camera is a child of sub, so it moves with the rig. Its z of -10 places it in
            // front of sprites at z 0 along the default +z view direction.
            GameObject cam = Build.Go("Main Camera", sub);
            cam.tag = "MainCamera";
            cam.transform.localPosition = new Vector3(0, 0, -10);
            var camera = cam.AddComponent<Camera>();
            camera.orthographicSize = 5f;
            // camshake sits on the camera object itself.
            cam.AddComponent<camshake>();
            // The auxiliary camera is a root object, built inactive, and is handed to
            // player_mover.
            GameObject auxCamera = Build.Go("aux camera", null, false);
            auxCamera.AddComponent<Camera>();

            GameObject player = Build.Go("player", sub);
            player.tag = "Player";
            // The player stays at sub's origin, so the kattay collider below ends up six units
            // under it.
            player.layer = Program.PlayerLayer;
            player.AddComponent<PolygonCollider2D>().size = new Vector2(0.2f, 0.2f);
            player.AddComponent<Animator>();
            GameObject selfSprite = Build.Go("self sprite", player);
            // The sprite and the trail are separate children of the player, each passed to
            // player_mover.
            selfSprite.AddComponent<SpriteRenderer>();
            selfSprite.AddComponent<Animator>();
            GameObject selfTrail = Build.Go("self trail", player);
            selfTrail.AddComponent<TrailRenderer>();
            // The detector hangs from sub, not from the player, at y -6, on its own layer. Its box
            // is 0.2 by 0.2.
            GameObject kattayCollider = Build.Go("kattay collider", sub);
            kattayCollider.layer = Program.KattayDetectorLayer;
            kattayCollider.transform.localPosition = new Vector3(0, -6f, 0);
            kattayCollider.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
            // SLAI goes on the player, with sub as its reference; the scanner is a child of the
            // player.
            var slai = player.AddComponent<SLAI>();
            slai.sub = sub.transform;
            Build.Go("scanner", player).AddComponent<SLAIScanner>();

            // The walls sit at x ±1.5 with boxes 1 unit wide, so their inner faces are at ±1.0 and
            // leave a 2-unit track between them.
            GameObject right = Wall("right wall", sub, 1.5f, "right_goda");
            GameObject left = Wall("left wall", sub, -1.5f, "left_goda");
            // Base point, blast, reverse particles and death point are root objects. The last two
            // start inactive and are passed into Modes.
            GameObject basePoint = Build.Go("base point");
            GameObject blast = Build.Go("blast");
            blast.AddComponent<ParticleSystem>();
            GameObject reverse = Build.Go("reverse particles", null, false);
            reverse.AddComponent<ParticleSystem>();
            GameObject deathPoint = Build.Go("streak death point", null, false);
            var wind = Build.Add<WindGenerator_cartoon>("wind");
            // The wind gets one line sprite, a child of its own object.
            wind.windLines = new[] { Build.Add<SpriteRenderer>("wind line", wind.gameObject) };

            // ---- obstacle pools ----
            GameObject header = Build.Go("obstacles");
            var spawn = game.AddComponent<SpawnManager>();
            // There are eight circles, eight cylinders and four of each other type, and only
            // capsules block the path. pm.obstacles takes circles 0 to 1 and cylinders 0 to 3, so
            // those pools need at least 2 and 4 entries.
            spawn.circles = Pool(header, "circle", 8, false);
            spawn.cylinders = Pool(header, "cylinder", 8, false);
            spawn.pistons = Pool(header, "piston", 4, false);
            spawn.capsules = Pool(header, "capsule", 4, true);
            spawn.fans = Pool(header, "fan", 4, false);
            spawn.gates = Pool(header, "gate", 4, false);
            spawn.triArcs = Pool(header, "tri arc", 4, false);
            spawn.sprouts = Pool(header, "sprout", 4, false);
            var helper = header.AddComponent<obstacleHelper>();
            // This must run after every pool exists. includeInactive is true because each pooled
            // obstacle starts inactive, and with false none would be found. Objects added to the
            // header later are not in the array.
            helper.sprites = header.GetComponentsInChildren<SpriteRenderer>(true);
            // The colliders list is an empty array rather than null.
            helper.colliders = new Collider[0];
            foreach (GameObject sprout in spawn.sprouts)
            {
                // Each sprout gets a TriggerNextSprout with two empty children. Its Animation has
                // 0.5-second "sprout grow" and "sprout loop" clips.
                var grow = sprout.AddComponent<TriggerNextSprout>();
                grow.innerZeroOne = Build.Go("inner", sprout);
                grow.trailIn = Build.Go("trail in", sprout);
                Build.Clips(sprout, 0.5f, "sprout grow", "sprout loop");
            }

            // ---- screens ----
            GameObject ui = Build.Go("ui");
            // The board text is a TextMesh that both player_mover (ach_msg) and theme_manager
            // (msg) receive.
            GameObject board = Build.Go("board", ui);
            board.AddComponent<Animator>();
            var boardText = Build.Add<TextMesh>("board message", board);

            // The menu object is the parent of most menu buttons built later. Its CanvasGroup and
            // fade clips act on all of them at once.
            GameObject menuHUD = Build.Go("menu", ui);
            menuHUD.AddComponent<CanvasGroup>();
            Build.Clips(menuHUD, 0.5f, "menu hud fade out", "menu hud fade in");
            GameObject movingSine = Build.Go("title sine", ui);
            Build.Clips(movingSine, 1f, "title sine", "menu sine fade");
            GameObject multera = Build.Go("multera", ui);
            multera.AddComponent<CanvasGroup>();
            Build.Clips(multera, 0.3f, "fade in", "fade out");

            // The in-game HUD starts inactive. The score text must stay its direct child, because
            // Modes finds this object through the score's parent.
            GameObject inGame = Build.Go("in game", ui, false);
            Build.Clips(inGame, 0.5f, "in game hud fade in");
            var score = Build.Text("score", inGame);
            // The streak counter starts hidden, while the streak text next to it is active and has
            // a 1-second "streak in out" clip.
            var streakCounter = Build.Text("streaks", inGame, "", false);
            var streakText = Build.Text("streak", inGame);
            Build.Clips(streakText.gameObject, 1f, "streak in out");
            GameObject redFlash = Build.Go("red flash", inGame);
            Build.Clips(redFlash, 0.5f, "red flash", "uccha");

            GameObject pauseHud = Build.Go("pause menu", ui, false);
            // The pause menu is both inactive and at alpha 0.
            pauseHud.AddComponent<CanvasGroup>().alpha = 0;
            var pauseRules = Build.Text("mode rules", pauseHud, "", false);

            // The game-over object is active and collects the Restart, Achievements, share and GIF
            // children added later.
            GameObject restart = Build.Go("game over", ui);
            restart.AddComponent<CanvasGroup>();
            Build.Add<Animator>("game over panel", restart);
            var gmScore = Build.Text("game score", restart);
            var best = Build.Text("best", restart);
            var total = Build.Text("total", restart);

            // ---- the game's components ----
            var pm = sub.AddComponent<player_mover>();
            // player_mover lives on sub and receives every piece built so far.
            pm.sub = sub;
            pm.player = player;
            pm.selfSprite = selfSprite;
            pm.selfTrail = selfTrail;
            // speed_trail is the same TrailRenderer that was added to selfTrail above, fetched
            // back with GetComponent.
            pm.speed_trail = selfTrail.GetComponent<TrailRenderer>();
            pm.kattayCollider = kattayCollider;
            pm.auxCamera = auxCamera;
            pm.base_point = basePoint;
            pm.right = right;
            pm.left = left;
            // The pools' parent is passed too, not just the chosen obstacles.
            pm.obstacle_header = header;
            // One entry per obstacle index the spawner picks from (0 to 11).
            pm.obstacles = new[] { spawn.circles[0], spawn.circles[1], spawn.cylinders[0], spawn.cylinders[1], spawn.cylinders[2], spawn.cylinders[3],
                spawn.pistons[0], spawn.capsules[0], spawn.fans[0], spawn.gates[0], spawn.triArcs[0], spawn.sprouts[0] };
            // The blast is a GameObject holding a ParticleSystem, not the ParticleSystem component
            // itself.
            pm.blastParticleSystem = blast;
            pm.redFlash = redFlash;
            pm.msg_board = board;
            pm.ach_msg = boardText;
            pm.score_txt = score;
            pm.streakCounterText = streakCounter;
            pm.streak_text = streakText.gameObject;
            pm.restart = restart;
            pm.PauseHud = pauseHud;
            pm.Gmscore_txt = gmScore;
            pm.highscore_txt = best;
            pm.total_txt = total;
            // These tuning numbers only feed player_mover's fields; what they mean is decided in
            // that class.
            pm.Acceleration = 4f;
            pm.Deceleration = 6f;
            pm.MaxSpeed = 5f;
            pm.ini_min = 0.1f;
            pm.ini_max = 0.2f;
            pm.spawnScoreSlab = 100;
            // The pause button sits under the in-game HUD and gets a CanvasGroup. Modes later
            // hands its object to TimeMode as well.
            pm.pause_btn = Build.Button("Pause", inGame, pm.Pause).gameObject;
            pm.pause_btn.AddComponent<CanvasGroup>();
            // Home belongs to the pause menu, and Restart belongs to the game-over object.
            Build.Button("Home", pauseHud, pm.RestartFromPauseHome);
            Build.Button("Restart", restart, pm.Restart);

            // start_game gets player_mover and the three HUD objects it switches between.
            var sg = game.AddComponent<start_game>();
            sg.pm = pm;
            sg.movingSine = movingSine;
            sg.menuHUD = menuHUD;
            sg.inGameHUD = inGame;
            sg.timeModePauseText = pauseRules.gameObject;
            // The Play button's object is also given to theme_manager further down.
            sg.tapButton = Build.Button("Play", menuHUD, sg.Imitate).gameObject;
            sg.newTutorial = Build.Text("tutorial", menuHUD, "Tap and hold to move").gameObject;
            sg.newTutorial.AddComponent<Animator>();
            sg.tapToPlayText = Build.Text("tap to play", menuHUD, "TAP TO PLAY").gameObject;
            // TutorialEvents is added with no fields set here.
            game.AddComponent<TutorialEvents>();

            var sfx = game.AddComponent<sfx_controller>();
            // The sound source is a child object of game. Every clip and sprite that follows is
            // created empty, known only by its name.
            sfx.sfxsource = Build.Add<AudioSource>("sfx", game);
            sfx.sfx_ON = new Sprite("sound on");
            sfx.sfx_OFF = new Sprite("sound off");
            sfx.death = new AudioClip("death");
            sfx.buttonclick = new AudioClip("click");
            sfx.board_raise = new AudioClip("board");
            sfx.dashModeWin = new AudioClip("dash win");
            sfx.sstreak = new AudioClip("short streak");
            sfx.streak = new AudioClip("streak");
            sfx.lstreak = new AudioClip("long streak");
            sfx.sustreak = new AudioClip("super streak");
            sfx.mstreak = new AudioClip("mega streak");
            sfx.ustreak = new AudioClip("ultra streak");
            sfx.mastreak = new AudioClip("master streak");
            sfx.omg = new AudioClip("omg");
            // The Image stored here is the one Build.Button added to the Sound button.
            sfx.sfx_Diasplay = Build.Button("Sound", menuHUD, sfx.SetSfxStatus).GetComponent<Image>();

            // Themes: the menu paints with the current theme; the panel holds a button per theme.
            var colors = game.AddComponent<color_manager>();
            // theme_manager paints through these two wall renderers and the single camera. accents
            // is empty, not null.
            colors.walls = new[] { right.GetComponent<SpriteRenderer>(), left.GetComponent<SpriteRenderer>() };
            colors.cameras = new[] { camera };
            colors.accents = new Graphic[0];
            var tm = game.AddComponent<theme_manager>();
            tm.colmanager = colors;
            tm.themes = Themes.All;
            // Both theme assets are the cached shared ones, the same instances the lobby scene
            // uses.
            tm.currentThemeData = Themes.Current;
            tm.msg = boardText;
            tm.mboard = board;
            tm.menuHUD = menuHUD;
            tm.multera = multera;
            tm.tapButton = sg.tapButton;
            GameObject themesHUD = Build.Go("themes", ui, false);
            Build.Clips(themesHUD, 0.5f, "theme icons up", "theme icons down");
            // The chained assignment gives theme_manager and start_game the same themes HUD
            // object.
            tm.themesHUD = sg.themesHUD = themesHUD;
            // The order matches Themes.All, so button i is named after Themes.All[i] and calls
            // setTheme[i]; for example, i = 8 gives "mordor" and setMordor. Both have nine
            // entries, and a longer Themes.All would make setTheme[i] throw
            // IndexOutOfRangeException.
            UnityAction[] setTheme = { tm.setTheBlues, tm.setHoneyComb, tm.setPopoye, tm.setDaisy, tm.setSpace, tm.setRed, tm.setChuck, tm.setDeep, tm.setMordor };
            // All three arrays are sized by theme count and filled in the loop below.
            tm.themeButtons = new GameObject[Themes.All.Length];
            tm.enabledthemes = new Sprite[Themes.All.Length];
            tm.disabledthemes = new Sprite[Themes.All.Length];
            for (int i = 0; i < Themes.All.Length; i++)
            {
                tm.themeButtons[i] = Build.Button(Themes.All[i].name, themesHUD, setTheme[i]).gameObject;
                Build.Clips(tm.themeButtons[i], 1f, "theme_button_idle");
                // Each theme gets two empty sprites, named for example "daisy on" and "daisy
                // locked".
                tm.enabledthemes[i] = new Sprite(Themes.All[i].name + " on");
                tm.disabledthemes[i] = new Sprite(Themes.All[i].name + " locked");
            }
            Build.Button("Close themes", themesHUD, tm.Collapse);
            // The button is built with a null listener. InflateThemes is attached after
            // theme_displayer exists on that same object, which GetComponent<Button> then finds.
            var displayer = Build.Button("Themes", menuHUD, null).gameObject.AddComponent<theme_displayer>();
            displayer.themer = tm;
            displayer.GetComponent<Button>().onClick.AddListener(displayer.InflateThemes);
            // The referral screen starts inactive and is closed by its own button calling
            // SetActive(false) directly.
            tm.referalScreen = Build.Go("refer a friend", ui, false);
            Build.Text("refer text", tm.referalScreen, "Invite a friend to earn a reward");
            Build.Button("Refer a friend", menuHUD, tm.showReferalScreen);
            Build.Button("Refer", tm.referalScreen, () => ReferralManager._instance.ReferFriend());
            // The typed code goes to tryRegisterPlayerAndStart when editing ends, with the manager
            // looked up at that moment.
            Build.Add<InputField>("friend code", tm.referalScreen).onEndEdit.AddListener(code => ReferralManager._instance.tryRegisterPlayerAndStart(code));
            Build.Button("Close refer", tm.referalScreen, () => tm.referalScreen.SetActive(false));

            // Modes reads pm.score_txt, pm.redFlash and pm.pause_btn, so it must follow the
            // player_mover wiring. It adds the GameModeManager that Services fetches, so it must
            // precede Services.
            Modes(game, ui, menuHUD, pm, sub, deathPoint, reverse);

            // Statistics.
            var stats = game.AddComponent<stat_manager>();
            GameObject statsHUD = Build.Go("statistics", ui);
            statsHUD.AddComponent<CanvasGroup>();
            stats.currentModeText = Build.Text("stats mode", statsHUD);
            // The arrays follow the listed order, and their lengths are the number of names: 9, 5
            // and 8. The group word only prefixes object names and is not an entry.
            stats.current_stats = Rows(statsHUD, "this run", "near misses", "short streaks", "streaks", "long streaks", "super streaks", "mega streaks", "ultra streaks", "master streaks", "omg streaks");
            stats.Totals_recents = Rows(statsHUD, "all time", "games played", "streaks made", "near misses made", "best streaks", "best near misses");
            stats.streaks = Rows(statsHUD, "all time", "short streaks", "streaks", "long streaks", "super streaks", "mega streaks", "ultra streaks", "master streaks", "omg streaks");
            var invoker = game.AddComponent<stats_invoker>();
            invoker.StatsHUD = statsHUD;
            // Each ScrollRect sits on its own child of the statistics HUD.
            invoker.statScroll1 = Build.Add<ScrollRect>("stats scroll", statsHUD);
            invoker.statScroll2 = Build.Add<ScrollRect>("totals scroll", statsHUD);
            Build.Button("Stats", menuHUD, invoker.InitiateInflateStats);
            Build.Button("Close stats", statsHUD, invoker.deflateStatistics);

            // This comes last because Services looks up the GameModeManager that Modes added.
            Services(game, ui, menuHUD, restart);
        }

        /// <summary>
        /// Builds one wall as a child of sub, with a tag, a sprite, a 1 by 20 box and a
        /// Rigidbody2D.
        /// </summary>
        static GameObject Wall(string name, GameObject sub, float x, string tag)
        {
            GameObject w = Build.Go(name, sub);
            w.tag = tag;
            w.transform.localPosition = new Vector3(x, 0, 0);
            w.AddComponent<SpriteRenderer>();
            w.AddComponent<BoxCollider2D>().size = new Vector2(1f, 20f);
            w.AddComponent<Rigidbody2D>();
            return w;
        }

        /// <summary>
        /// Inactive obstacles under the header. Each is its own kattay: a line at its foot that the
        /// player's kattay collider, trailing below the player, crosses once the player is past, which
        /// recycles the obstacle. Circles and cylinders are resized to about 0.1-0.25 by the game, so
        /// their boxes are in those small units; the other types keep scale 1.
        /// </summary>
        static GameObject[] Pool(GameObject header, string name, int count, bool blocksPath)
        {
            var pool = new GameObject[count];
            // Only the exact names "circle" and "cylinder" count as small.
            bool small = name == "circle" || name == "cylinder";
            // For example, a circle's line box is 30 by 0.5 at offset y -5. At a scale of 0.1 that
            // becomes 3 by 0.05 at -0.5, matching a scale-1 obstacle.
            float unit = small ? 10f : 1f;
            for (int i = 0; i < count; i++)
            {
                GameObject o = Build.Go(name, header, false);
                // Every pooled obstacle carries the "kattay" tag and KattayLayer, while its hole
                // children use the "hole" tag and ObstacleLayer.
                o.tag = "kattay";
                o.layer = Program.KattayLayer;
                o.AddComponent<SpriteRenderer>();
                var line = o.AddComponent<BoxCollider2D>();
                line.size = new Vector2(3f * unit, 0.05f * unit);
                line.offset = new Vector2(0, -0.5f * unit);
                // The KattayManager's kattay field points back at its own obstacle.
                o.AddComponent<KattayManager>().kattay = o;
                // A blocking obstacle gets one centred hole, 0.6 units wide, covering x -0.3 to
                // 0.3 at scale 1. Otherwise there are two 0.3-wide holes at x ±0.8 (0.65 to 0.95
                // on each side), leaving the centre clear.
                if (blocksPath)
                {
                    Hole(o, new Vector2(0, 0.3f * unit), new Vector2(0.6f * unit, 0.2f * unit));
                }
                else
                {
                    Hole(o, new Vector2(-0.8f * unit, 0.3f * unit), new Vector2(0.3f * unit, 0.2f * unit));
                    Hole(o, new Vector2(0.8f * unit, 0.3f * unit), new Vector2(0.3f * unit, 0.2f * unit));
                }
                pool[i] = o;
            }
            return pool;
        }

        /// <summary>
        /// Adds one hole: a child box at a local position.
        /// </summary>
        static void Hole(GameObject obstacle, Vector2 at, Vector2 size)
        {
            GameObject h = Build.Go("hole", obstacle);
            h.tag = "hole";
            h.layer = Program.ObstacleLayer;
            h.transform.localPosition = at;
            h.AddComponent<BoxCollider2D>().size = size;
        }

        /// <summary>
        /// Builds one text per name. Each text sits inside its own row object under parent, named
        /// for example "all time games played row".
        /// </summary>
        static TextMeshProUGUI[] Rows(GameObject parent, string group, params string[] names)
        {
            var texts = new TextMeshProUGUI[names.Length];
            for (int i = 0; i < names.Length; i++)
                texts[i] = Build.Text(group + " " + names[i], Build.Go(group + " " + names[i] + " row", parent));
            return texts;
        }

        /// <summary>The modes panel, and the managers of time attack, dash 500, streak and hardcore.</summary>
        static void Modes(GameObject game, GameObject ui, GameObject menuHUD, player_mover pm, GameObject sub, GameObject deathPoint, GameObject reverse)
        {
            // The GameModeManager goes on the game object, which is where Services later finds it
            // with GetComponent.
            var gm = game.AddComponent<GameModeManager>();
            // The modes panel starts inactive, with "game modes up" and "game modes down" clips.
            // Most of the locked and unlocked markers for each mode are built inside it.
            GameObject panel = Build.Go("modes", ui, false);
            Build.Clips(panel, 0.5f, "game modes up", "game modes down");
            gm.timeModeHud = panel;
            // The mode text and both unlock badges sit on the menu HUD, not on the panel.
            gm.gameModeText = Build.Text("mode", menuHUD).gameObject;
            gm.modeUnlockNotify = Build.Text("mode unlock badge", menuHUD, "NEW MODE").gameObject;
            gm.themeUnlockNotify = Build.Text("theme unlock badge", menuHUD, "NEW THEME").gameObject;
            Build.Button("Modes", menuHUD, gm.ExpandModeHud);
            Build.Button("Close modes", panel, gm.CollapseModeHud);
            gm.classicButton = Build.Button("Classic", panel, gm.setClassicMode).gameObject;
            gm.timeAttackButton = Build.Button("Time Attack", panel, gm.setTimeAttackMode).gameObject;
            gm.dash500Button = Build.Button("Dash 500", panel, gm.setDash500Mode).gameObject;
            gm.streakModeButton = Build.Button("Streak", panel, gm.setStreakMode).gameObject;
            // The Hardcore button is not stored, unlike the other four mode buttons.
            Build.Button("Hardcore", panel, gm.setHardcoreMode);
            gm.classicModeBackDabba = Build.Add<Image>("classic back", panel).gameObject;
            gm.timeModebackDabba = Build.Add<Image>("time attack back", panel).gameObject;
            gm.dash500BbackDabba = Build.Add<Image>("dash 500 back", panel).gameObject;
            gm.streakModeBackDabba = Build.Add<Image>("streak back", panel).gameObject;

            // The in-game HUD is recovered as the score text's parent, the same object built in
            // Setup.
            GameObject inGame = pm.score_txt.transform.parent.gameObject;
            // TimeMode shares player_mover's red flash and pause button objects instead of getting
            // its own.
            var time = game.AddComponent<TimeMode>();
            time.redFlash = pm.redFlash;
            time.pauseButton = pm.pause_btn;
            // The timer text starts hidden, while both timer circles are active images.
            time.timerText = Build.Text("timer", inGame, "", false).gameObject;
            time.timerCircle = Build.Add<Image>("timer circle", inGame).gameObject;
            time.otherTimerCircle = Build.Add<Image>("timer circle behind", inGame).gameObject;
            time.reverseParticleSystem = reverse;
            time.questionMarkSet = Build.Text("time attack locked", panel, "?").gameObject;
            time.timeModeText = Build.Text("time attack unlocked", panel, "TIME ATTACK").gameObject;
            // The revive offer is an inactive root-UI child with up and down clips. Its Watch and
            // Skip buttons call TimeMode.
            time.adHUD = Build.Go("revive", ui, false);
            Build.Clips(time.adHUD, 0.5f, "watch ad up", "watch ad down");
            Build.Text("revive offer", time.adHUD, "Watch a video for 15 more seconds?");
            Build.Button("Watch", time.adHUD, time.showVideoAd);
            Build.Button("Skip", time.adHUD, time.onVideoSkip);

            var dash = game.AddComponent<DashModeManager>();
            dash.timerText = Build.Text("dash time", inGame, "", false);
            dash.lockedSprite = Build.Go("dash 500 locked", panel);
            dash.dashModeText = Build.Text("dash 500 unlocked", panel, "DASH 500").gameObject;

            // The streak manager gets the sub's transform and the inactive death point passed in
            // from Setup.
            var streak = game.AddComponent<StreakModeManager>();
            streak.pm = pm;
            streak.SubHolder = sub.transform;
            streak.timerText = Build.Text("streak time", inGame, "", false);
            streak.StreakModeDeathPoint = deathPoint;
            streak.lockedSprite = Build.Go("streak locked", panel);
            streak.streakModetext = Build.Text("streak unlocked", panel, "STREAK").gameObject;

            var hard = game.AddComponent<HardCoreModeManager>();
            hard.pm = pm;
            hard.lockedSprite = Build.Go("hardcore locked", panel);
            hard.hardcoreModeText = Build.Text("hardcore unlocked", panel, "HARDCORE").gameObject;

            // The rules are plain strings set here. The instructions screen starts inactive, and
            // OK hides it directly.
            var cards = game.AddComponent<InstructionCardManager>();
            cards.timeAttackRules = "Streaks add time. Finish before the clock runs out.";
            cards.DashModeRules = "Reach 500 as fast as you can. A hit costs you time.";
            cards.StreakModeRules = "Keep streaking: stop or slow down and you are out.";
            cards.instructionsScreen = Build.Go("instructions", ui, false);
            cards.instructionsText = Build.Text("rules", cards.instructionsScreen);
            Build.Button("OK", cards.instructionsScreen, () => cards.instructionsScreen.SetActive(false));
        }

        /// <summary>Game services, sharing, GIF, rate us, backup, reward center, online entry and settings.</summary>
        static void Services(GameObject game, GameObject ui, GameObject menuHUD, GameObject restart)
        {
            var loading = game.AddComponent<LoadingScreen>();
            // The loading panel starts inactive, with its message text as a child.
            loading.loadingPanel = Build.Go("loading screen", ui, false);
            loading.messageText = Build.Text("loading message", loading.loadingPanel);

            var gameOver = game.AddComponent<GameOver_String_Data>();
            // Achievements and Leaderboards go on the game-over object, while Restore scores goes
            // on the menu.
            Build.Button("Achievements", restart, gameOver.showAchievementsBoard);
            Build.Button("Leaderboards", restart, gameOver.showLeaderBoard);
            Build.Button("Restore scores", menuHUD, () => GameServicesManager._instance.RestoreScores());

            // This returns the component that Modes added, which is why Services must run after
            // Modes.
            var modes = game.GetComponent<GameModeManager>();
            Build.Button("Multiplayer", menuHUD, modes.loadMultiplayerMode);
            Build.Button("Online", menuHUD, modes.loadOnlineMultiplayerMode);

            // GIF recording of a run, and sharing it or a screenshot from the game over screen.
            game.AddComponent<AppAdvisory.VSGIF.Record>();
            // The GIF components are added to game with no fields set here.
            game.AddComponent<AppAdvisory.VSGIF.GIFElement>();
            var gif = game.AddComponent<GifManager>();
            gif.GifShareMessage = "Look at my run!";
            gif.NoGifShareMessage = "Come and play!";
            // The GIF and no-GIF views are both children of the game-over object, each with its
            // own screen and border.
            gif.gifParent = Build.Go("gif", restart);
            gif.NogifParent = Build.Go("no gif", restart);
            gif.gifScreen = Build.Add<RectTransform>("gif screen", gif.gifParent).gameObject;
            gif.GIFBorder = Build.Add<RectTransform>("gif border", gif.gifParent).gameObject;
            gif.NoGifScreen = Build.Add<RectTransform>("no gif screen", gif.NogifParent).gameObject;
            gif.NOGifBorder = Build.Add<RectTransform>("no gif border", gif.NogifParent).gameObject;
            gif.progressText = Build.Text("gif progress", gif.gifParent).gameObject;
            gif.processingMask = Build.Add<Image>("gif mask", gif.gifParent).gameObject;
            gif.processingMaskText = Build.Text("gif mask text", gif.gifParent).gameObject;
            gif.camOff = Build.Go("gif on icon", menuHUD);
            gif.canOn = Build.Go("gif off icon", menuHUD);
            gif.gifScreenText = Build.Text("gif setting", menuHUD).gameObject;
            Build.Button("GIF", menuHUD, gif.ToggleGif);
            Build.Button("Facebook", restart, gif.shareOnFacebook);
            Build.Button("Twitter", restart, gif.shareOnTwitter);
            Build.Button("Share", restart, gif.shareOnNative);
            var share = game.AddComponent<Share>();
            // Both screenshot buttons pass the same "screenshot" name.
            Build.Button("Screenshot", restart, () => share.pre_capture("screenshot"));
            Build.Button("Share screenshot", restart, () => share.ShareScreenshot("screenshot", "My score", "A run"));
            GameObject preview = Build.Go("screenshot preview", restart);
            // The preview carries a box collider, an Animator and sshot_manager, with nothing else
            // set.
            preview.AddComponent<BoxCollider2D>();
            preview.AddComponent<Animator>();
            preview.AddComponent<sshot_manager>();

            // Rate us: the in-game dialog and the plug-in's delegate.
            GameObject ratePanel = Build.Go("rate us", ui);
            ratePanel.AddComponent<CanvasGroup>();
            // The rate dialog lives on its own active panel with a CanvasGroup. Only five themes
            // have a rate-us sprite.
            var rate = ratePanel.AddComponent<rate_dialog_manager>();
            rate.RateUs = Build.Add<Image>("rate us image", ratePanel);
            rate.blues_ru = new Sprite("rate theblues");
            rate.honey_ru = new Sprite("rate honeycomb");
            rate.popoye_ru = new Sprite("rate popoye");
            rate.daisy_ru = new Sprite("rate daisy");
            rate.space_ru = new Sprite("rate space");
            Button rateButton = Build.Button("Rate us", menuHUD, rate.setRateUsImage);
            // One click runs both listeners: setRateUsImage first, then show_RateUs, in the order
            // they were added.
            rateButton.onClick.AddListener(rate.show_RateUs);
            Build.Button("Cancel rating", ratePanel, rate.OnCancel);
            // The RateMyAppAdvanced component is added with no fields set.
            game.AddComponent<RateMyAppAdvanced>();

            // The reward center for referrals.
            var rewards = game.AddComponent<RewardCenterManager>();
            // Each Assets property creates its asset on first use and then returns the same
            // instance.
            rewards.currentGameData = Assets.GameData;
            rewards.paddlePopTheme = Assets.PaddlePop;
            rewards.tronTheme = Assets.Tron;
            rewards.falconTheme = Assets.Falcon;
            rewards.paddlePopUnlockSprite = new Sprite("paddlepop unlocked");
            rewards.tronUnlockSprite = new Sprite("tron unlocked");
            rewards.falconUnlockSprite = new Sprite("falcon unlocked");
            // The rewards badge starts hidden on the menu.
            rewards.rewardAlertExclaimation = Build.Text("rewards badge", menuHUD, "!", false).gameObject;
            // The reward center starts inactive, with circle intro and outro clips.
            GameObject center = Build.Go("reward center", ui, false);
            Build.Clips(center, 0.5f, "circle-intro", "circle-outro");
            rewards.rewardCenterHUD = center;
            rewards.RewardCenterHeading = Build.Text("rewards heading", center, "YAY! You've got X REWARDS");
            rewards.orText = Build.Text("rewards or", center, "OR");
            rewards.choiceText = Build.Text("rewards choice", center, "Pick a new theme or 10 tickets.");
            rewards.newthemeRewardTailImage = Build.Add<Image>("new theme tail", center);
            rewards.newThemeBox = Build.Add<Image>("new theme box", center);
            rewards.getThemeButton = Build.Button("Claim theme", center, rewards.claimTheme).gameObject;
            Build.Button("Claim tickets", center, rewards.claimTickets);
            // The reward message parent is another inactive root-UI object, holding the news text,
            // the unlocked image and the tickets object.
            rewards.godsMessageParent = Build.Go("reward message", ui, false);
            rewards.godsMainMessage = Build.Text("reward news", rewards.godsMessageParent);
            rewards.unlockedThemeImage = Build.Add<Image>("unlocked theme", rewards.godsMessageParent).gameObject;
            rewards.ticketsWinKatta = Build.Go("tickets won", rewards.godsMessageParent);
            // One method opens and closes the center, with the flag choosing which.
            Build.Button("Rewards", menuHUD, () => rewards.toggleRewardCenter(true));
            Build.Button("Close rewards", center, () => rewards.toggleRewardCenter(false));

            // Settings: game services, backup, and the rings in the theme colours.
            GameObject settings = Build.Go("settings", ui, false);
            // The settings object starts inactive and is shown and hidden only by direct SetActive
            // calls from the two buttons at the end.
            var dev = game.AddComponent<DevManager>();
            dev.gameServicesStatusText = Build.Text("game services", settings);
            // Sign-in and sign-out look up GameServicesManager._instance at click time.
            dev.signInButton = Build.Button("Sign in", settings, () => GameServicesManager._instance.gameServicesLogin()).gameObject;
            dev.signOutButton = Build.Button("Sign out", settings, () => GameServicesManager._instance.gameServicesLogOut()).gameObject;
            Build.Button("Backup", settings, () => PlayerPrefSaver._instance.initBackup());
            Build.Button("Restore", settings, () => PlayerPrefSaver._instance.initApplyBackup(false));
            var rings = settings.AddComponent<RandomRingColor>();
            // There are seven rings, named "ring 1" to "ring 7" through i + 1.
            rings.SettingsRings = new GameObject[7];
            for (int i = 0; i < rings.SettingsRings.Length; i++) rings.SettingsRings[i] = Build.Add<Image>("ring " + (i + 1), settings).gameObject;
            Build.Button("Settings", menuHUD, () => settings.SetActive(true));
            Build.Button("Close settings", settings, () => settings.SetActive(false));
        }
    }
}
