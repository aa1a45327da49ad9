// Scene "mul_main": the multiplayer race. The lobby manager spawns a racer (Racer below) per lobby
// player once the scene has loaded. Obstacles are placeholder boxes in pools; each has a kattay line
// whose crossing recycles it.
using TMPro;
using UnityEngine;

namespace GameHost
{
    public static class RaceScene
    {
        public static readonly string[] Tips =
        {
            "Hold to speed up, release to slow down",
            "The first to touch the finish wins",
            "Online races win tickets",
        };

        /// <summary>
        /// The camera is made first because the legend's mainCamera needs it; the MainCamera tag is
        /// what Unity's Camera.main looks up.
        /// </summary>
        public static void Setup()
        {
            GameObject cam = Build.Go("main camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            // Seven pools of seven obstacles each give 49 pooled objects. sprouts gets an empty
            // array rather than null.
            var pools = Build.Add<SpawnManager>("obstacles");
            pools.circles = Pool("circle", pools.gameObject);
            pools.cylinders = Pool("cylinder", pools.gameObject);
            pools.pistons = Pool("piston", pools.gameObject);
            pools.capsules = Pool("capsule", pools.gameObject);
            pools.fans = Pool("fan", pools.gameObject);
            pools.gates = Pool("gate", pools.gameObject);
            pools.triArcs = Pool("tri arc", pools.gameObject);
            pools.sprouts = new GameObject[0];
            // These four are added bare, with no fields set here.
            Build.Add<LocalSpawnner>("local spawnner");
            Build.Add<RaceRegistry>("race registry");
            Build.Add<SeverManager>("server manager");
            Build.Add<WinCalculator>("win calculator");

            var tip = Build.Text("tip", null);
            Build.Clips(tip.gameObject, 1f, "caution");
            // The tips go to the tip manager on this text in the order of the Tips array.
            tip.gameObject.AddComponent<MultiplayerTipManager>().tips = Tips;

            var sticks = Build.Add<RBStickManager>("sticks");
            // This builds four sticks, named "stick 1" to "stick 4" from i + 1, each with a
            // RectTransform, an Image and a disabled Animator.
            sticks.sticks = new GameObject[4];
            for (int i = 0; i < sticks.sticks.Length; i++)
            {
                GameObject s = Build.Go("stick " + (i + 1), sticks.gameObject);
                s.AddComponent<RectTransform>();
                s.AddComponent<UnityEngine.UI.Image>();
                s.AddComponent<Animator>().enabled = false;
                sticks.sticks[i] = s;
            }
            // The stick manager is given a horizontal range from -300 to 300.
            sticks.minPosX = -300;
            sticks.maxPosX = 300;

            var legend = Build.Add<Legend>("legend");
            legend.mainCamera = cam;
            legend.allThemes = Themes.All;
            legend.currentThemeData = Themes.Current;
            // The jenda comes from a prefab, so its tag, its 10 by 0.5 scale, the NetCorrector and
            // the box collider are all set here.
            legend.jenda = EngineHost.Prefab("jenda");
            legend.jenda.tag = "jenda";
            legend.jenda.transform.localScale = new Vector3(10, 0.5f, 1);
            legend.jenda.AddComponent<NetCorrector>();
            legend.jenda.AddComponent<BoxCollider2D>();
            legend.tera = Build.Go("tera", null, false);
            Build.Clips(legend.tera, 0.3f, "fade in");
            legend.countDownText = Build.Text("countdown", null);
            legend.debugText = Build.Text("debug", null);
            legend.gameOverMessage = Build.Text("game over message", null);
            legend.winnerText = Build.Text("winner", null);
            // The pause button calls the same pauseGame method that BackBinder calls in
            // MULUNPAUSE, and resume calls UnPause as MULPAUSE does.
            Build.Button("pause", null, legend.pauseGame);

            legend.pauseMenu = Build.Go("pause menu", null, false);
            Build.Clips(legend.pauseMenu, 0.3f, "fade in", "fade out");
            Build.Button("resume", legend.pauseMenu, legend.UnPause);
            // The pause menu and the leaderboard both have buttons named "lobby" and "main menu".
            // The host's click command takes the first active object with the name, so these names
            // only point to one button while just one of the two panels is active.
            Build.Button("lobby", legend.pauseMenu, legend.gotoLobby);
            Build.Button("main menu", legend.pauseMenu, legend.initGameMainMenu);

            // The leaderboard: shown when the local racer finishes.
            GameObject board = Build.Go("leaderboard", null, false);
            legend.leaderBoardText = Build.Text("leaderboard title", board, "LEADERBOARD");
            legend.playerFinalRankText = Build.Text("rank", board).gameObject;
            legend.statsNumberColumn = Build.Text("ranks", board);
            legend.statsNameColumn = Build.Text("names", board);
            legend.statsTimeColoumn = Build.Text("times", board);
            Build.Button("lobby", board, legend.gotoLobby);
            Build.Button("quick restart", board, legend.quickRestart);
            Build.Button("main menu", board, legend.initGameMainMenu);
            legend.feedBackButton = Build.Button("feedback", board, null).gameObject;
        }

        /// <summary>
        /// The seven copies all share one name, so a lookup by name cannot tell them apart.
        /// </summary>
        static GameObject[] Pool(string name, GameObject parent)
        {
            var pool = new GameObject[7];
            for (int i = 0; i < pool.Length; i++)
            {
                GameObject o = Build.Go(name, parent, false);
                GameObject kattay = Build.Go("kattay", o, false);
                kattay.tag = "kattay";
                // The kattay line is 40 wide and 0.2 high, and each obstacle's KattayManager holds
                // a reference to its own line.
                kattay.AddComponent<BoxCollider2D>().size = new Vector2(40, 0.2f);
                o.AddComponent<KattayManager>().kattay = kattay;
                pool[i] = o;
            }
            return pool;
        }

        /// <summary>The racer the lobby manager spawns per lobby player.</summary>
        public static GameObject Racer()
        {
            GameObject p = EngineHost.Prefab("racer");
            // The Player tag is set on the prefab so every spawned racer carries it.
            p.tag = "Player";
            p.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            p.AddComponent<Rigidbody2D>();
            p.AddComponent<PolygonCollider2D>();
            var player = p.AddComponent<MUL_Player>();
            p.AddComponent<MUL_PlayerMover>();
            var spawnner = p.AddComponent<NetworkSpawnner>();
            // The NetworkSpawnner's ini_min and ini_max are set to 0.1 and 0.2.
            spawnner.ini_min = 0.1f;
            spawnner.ini_max = 0.2f;
            p.AddComponent<MulLeaderBoardManager>();
            // These children of the racer are handed to MUL_Player as objects: the name text, the
            // trail, the sprite and a camera.
            player.selftext = Build.Add<TextMeshPro>("racer name", p).gameObject;
            player.selfTrail = Build.Add<TrailRenderer>("trail", p).gameObject;
            player.selfSprite = Build.Add<SpriteRenderer>("sprite", p).gameObject;
            player.selfCam = Build.Add<Camera>("racer camera", p, false).gameObject;
            return p;
        }
    }
}
