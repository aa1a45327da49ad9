/*
 * Runs the player in an upward run. While the first touch is held, the player speeds up and the
 * sub object moves up, and the score is the vertical gap between the player and base_point.
 * Holding long enough climbs a ladder of streak tiers, and each tier pushes base_point down to add
 * score. A collision with a kattay-tagged object recycles it and places the next pooled obstacle
 * higher up, while hole and goda tags end the run or, in dash500, respawn the player. Each frame,
 * Update calls move, then the idle warning, the streak thresholds and set_score. Every ending path
 * runs PostGameOver, which saves per-mode bests, shows the restart panel and checks achievements.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using Random = UnityEngine.Random;

public partial class player_mover : MonoBehaviour
{
	public GameObject restart, PauseHud, pause_btn;
	public GameObject sub, base_point, player, selfSprite, selfTrail;
	public GameObject streak_text, msg_board, blastParticleSystem, redFlash;
	public GameObject right, left;
	public GameObject[] obstacles;
	/// <summary>
	/// kattayCollider is switched off when a dash500 run reaches its goal; auxCamera takes over
	/// from the main camera at that point.
	/// </summary>
	public GameObject kattayCollider, auxCamera, obstacle_header;
	/// <summary>
	/// spawnposition is the running cursor for the next obstacle and is advanced on every kattay
	/// hit; init and init_last are only used while initial_lauda lays out the opening obstacles.
	/// </summary>
	public Vector3 init, init_last, spawnposition, cyl_spawnposition;
	#region variables

	/// <summary>
	/// Static, so it outlives a scene load; Awake sets it back to zero for each new run.
	/// </summary>
	public static int NumberOfObstacles;
	public float rtime;

	/// <summary>
	/// Per-run tallies of each streak tier, raised in Update and read by check_achievements; being
	/// static, they are zeroed in Awake.
	/// </summary>
	public static int c_nearmiss;
	public static int c_shortstreak;
	public static int c_streak;
	public static int c_lstreak;
	public static int c_superstreak;
	public static int c_megastreak;
	public static int c_ultrastreak;
	public static int c_masterstreak;
	public static int c_omg;

	public TextMesh ach_msg;
	public TextMeshProUGUI score_txt, Gmscore_txt, highscore_txt, total_txt, streakCounterText;
	public float Speed;
	public float velocity = 5.0f;
	public float MaxSpeed;
	public float Acceleration;
	public float Deceleration;
	public float score;
	/// <summary>
	/// start_pace holds Time.time of the last frame the touch was held, and the idle check in
	/// Update measures from it; track_press counts held frames, starting at 1 from Start.
	/// </summary>
	public float start_pace, end_pace, track_press;
	public float i;
	public int lastSpawnnedIndex;
	public int NUMBER_OF_SPROUTS;
	/// <summary>
	/// Set by initial_lauda, and required before Update runs the idle warning and auto-destruction
	/// check.
	/// </summary>
	bool start;

	public static bool spawn;

	public static bool show_interad;
	public static bool IsInPause;



	/// <summary>
	/// Static mirror of Speed, copied at the top of each Update, so OnTouchUp sees the value from
	/// the start of the frame.
	/// </summary>
	public static float speed;
	/// <summary>
	/// When false, holding no longer adds speed and the idle check in Update no longer fires.
	/// </summary>
	public bool controls;
	public  bool trig;
	public bool warning;
	public static bool gameover;
	/// <summary>
	/// Random size range for circle and cylinder obstacles; both bounds creep up on each spawn
	/// until ini_max passes 0.25.
	/// </summary>
	public float ini_min, ini_max;
	public float ini_min_cleft, ini_max_cleft;
	public float ini_min_cright, ini_max_cright;
	/// <summary>
	/// Score points per extra obstacle kind unlocked by SetIndexWRTScore.
	/// </summary>
	public int spawnScoreSlab = 100;
	/// <summary>
	/// Current tier of the streak ladder in Update, from 0 (none) up to 8 (repeating OMG).
	/// </summary>
	public int streak_check;
	public int localstreakcount;
	public int first_hit;
	public static int localnearmisscount;

	/// <summary>
	/// Seconds the touch has been held in the current streak; it is reset only when the player has
	/// come to a stop, on respawn or on release at zero speed.
	/// </summary>
	float streak_time;

	float down_time;
	float up_time;


	float dscore;
	/// <summary>
	/// Last score written to the text fields, so set_score skips redrawing when nothing changed.
	/// </summary>
	float OldScore;
	public ContactPoint2D contact;


	/// <summary>
	/// Static handle to this component, assigned in Awake for other scripts to reach.
	/// </summary>
	public static player_mover PlayerMover;
	public List<int> SpawnIndexRanges;
	public TrailRenderer speed_trail;

	public Sprite[] streakImages;

	#endregion
	/// <summary>
	/// Resets all static counters and flags, because statics keep their values across scene reloads
	/// and would otherwise carry over from the previous run. It also restores timeScale, which
	/// Pause may have left at 0.
	/// </summary>
	void Awake()
	{
		PlayerMover = GetComponent<player_mover>();

		first_hit = 0;
		show_interad = false;

		c_nearmiss = 0;
		c_streak = 0;
		c_shortstreak = 0;
		c_lstreak = 0;
		c_superstreak = 0;
		c_megastreak = 0;
		c_ultrastreak = 0;
		c_masterstreak = 0;
		c_omg = 0;
		NumberOfObstacles = 0;
		controls = true;
		trig = true;
		warning = false;
		streak_time = 0;
		localnearmisscount = 0;

		Time.timeScale = 1;

		restart.SetActive(false);
		score_txt.text = string.Empty;
		gameover = false;
	}

	public void initUnpause()
	{

		StartCoroutine(UnPause());
	}

	/// <summary>
	/// numObstacles counts obstacles placed or passed; lastNumObs and lastScore hold the values
	/// from the previous five-second sample.
	/// </summary>
	[HeaderAttribute("Anti hack vars")]
	public int numObstacles;
	public bool hacked;
	public int lastNumObs;
	public float lastScore;
	/// <summary>
	/// Samples every five seconds while the run is live. Once at least one obstacle is counted, if
	/// no new obstacle arrived since the last sample but the score grew by more than 100, it sets
	/// hacked and starts destruction_sequence. For example, lastNumObs 12 with numObstacles still
	/// 12 and a score going from 80 to 250 trips it. A tripped run skips check_achievements later.
	/// </summary>
	public System.Collections.IEnumerator hackDetector()
	{
		WaitForSeconds fiveSecs = new WaitForSeconds(5.0f);

		while (true)
		{
			if (!gameover)
			{
				if (numObstacles != 0)
				{
					if (numObstacles - lastNumObs == 0 && score - lastScore > 100)
					{
						hacked = true;
						StartCoroutine(destruction_sequence());

					}

					// The baseline is refreshed after each check, so every window is compared only
					// with the one just before it.
					lastNumObs = numObstacles;
					lastScore = score;
				}
			}

			yield return fiveSecs;
		}

	}

	/// <summary>
	/// Fades the pause HUD out in ten steps of 0.1 alpha, 0.025 s apart, about 0.25 s in all. It
	/// uses real-time waits because WaitForSeconds is scaled and would never finish at timeScale 0.
	/// Only once the fade is done does it restore timeScale and the pause button.
	/// </summary>
	IEnumerator UnPause()
	{

		for (int a = 0; a < 10; a++)
		{
			PauseHud.GetComponent<CanvasGroup>().alpha -= 0.1f;
			yield return CoroutineUtil.WaitForRealSeconds(0.025f);
		}
		PauseHud.SetActive(false);
		IsInPause = false;

		Time.timeScale = 1;

		start_game._instance.timeModePauseText.SetActive(false);
		pause_btn.SetActive(true);

		BackBinder._instance.setState(BackBinder.UIState.UNPAUSE);
	}

	/// <summary>
	/// Fills the pause card with the rules text for the time attack, streak and dash500 modes, or
	/// hides the card for any other mode. It then shows the HUD and freezes time.
	/// </summary>
	public void Pause()
	{
		if (PlayerPrefs.GetString("current mode") == "time attack")
		{
			start_game._instance.timeModePauseText.GetComponent<TextMeshProUGUI>().text = InstructionCardManager._instance.timeAttackRules;
			start_game._instance.timeModePauseText.SetActive(true);
		}
		else if (PlayerPrefs.GetString("current mode") == "streak")
		{
			start_game._instance.timeModePauseText.GetComponent<TextMeshProUGUI>().text = InstructionCardManager._instance.StreakModeRules;
			start_game._instance.timeModePauseText.SetActive(true);
		}
		else if (PlayerPrefs.GetString("current mode") == "dash500")
		{
			start_game._instance.timeModePauseText.GetComponent<TextMeshProUGUI>().text = InstructionCardManager._instance.DashModeRules;
			start_game._instance.timeModePauseText.SetActive(true);
		}
		else
		{
			start_game._instance.timeModePauseText.SetActive(false);
				
		}
		pause_btn.SetActive(false);
		PauseHud.SetActive(true);
		// The fade is started before timeScale drops to 0; its real-time waits let it finish while
		// the game is frozen.
		StartCoroutine(FadeInPause());
		IsInPause = true;
		BackBinder._instance.setState(BackBinder.UIState.PAUSE);

		Time.timeScale = 0;
        }

	IEnumerator FadeInPause()
	{
		for (int a = 0; a < 10; a++)
		{
			PauseHud.GetComponent<CanvasGroup>().alpha += 0.1f;
			yield return CoroutineUtil.WaitForRealSeconds(0.025f);
		}
	}

	/// <summary>
	/// Sets up the start of a run. base_point is put at the player so the score starts at 0,
	/// first_hit is raised so move begins moving sub, and five obstacles are laid out above sub.
	/// </summary>
	public void initial_lauda()
	{

		init = new Vector3(0, sub.transform.position.y + 2.0f, 0);
		spawnposition = new Vector3(0, sub.transform.position.y + 4.0f, 0);
		cyl_spawnposition = new Vector3(0, sub.transform.position.y + 8.0f, 0);
		
		base_point.transform.position = player.transform.position;
		start = true;
		spawn = true;
		first_hit++;
		MaxSpeed = 5f;

		// Only classic and hardcore show the running streak counter.
		if (PlayerPrefs.GetString("current mode") == "classic" || PlayerPrefs.GetString("current mode") == "hardcore")
		{
			streakCounterText.gameObject.SetActive(true);
			streakCounterText.text = "0 Streaks";
		}
		else
		{
			streakCounterText.gameObject.SetActive(false);
		}
		// Each opening obstacle sits about 2 units (±0.5) above the previous one, with x within
		// ±0.5; starting from sub y + 2, the first lands near sub y + 4.
		for (int i = 0; i < 5; i++)
		{
			init = new Vector3(0, init.y + 2.0f + UnityEngine.Random.Range(-0.5f, 0.5f), 0);
			init.x = Random.Range(-0.5f, 0.5f);
			GameObject o = null;
			if (PlayerPrefs.GetString("current mode") != "streak")
			{
				// Integer Random.Range excludes its upper bound, so this picks 0, 1 or 2 (a circle
				// or a cylinder); streak mode uses circles only.
				o = selectFromPool(UnityEngine.Random.Range(0, 3));
			}
			else
			{
				o = selectFromPool(0);
			}
			if (o != null)
			{
				numObstacles++;
				o.SetActive(true);
				o.transform.position = init;
				NumberOfObstacles++;
				init_last = o.transform.position;
			}
			// spawnposition ends up near the last opening obstacle, so the first kattay hit
			// continues the chain from there.
			spawnposition = new Vector3(0, (init_last.y + Random.Range(-0.5f, 0.5f)), 0);
		}
	}

    /// <summary>
    /// shareShot yields one frame and then ends.
    /// </summary>
    public void preshot()
    {
		StartCoroutine(shareShot());
    }

    IEnumerator shareShot()
    {
		yield return 0;
    }

    /// <summary>
    /// Starts the five-second sampler, hides the pause button until play, and sets the
    /// idle-tracking values to their starting state.
    /// </summary>
    void Start()
	{
		StartCoroutine(hackDetector());

		pause_btn.SetActive(false);

		IsInPause = false;

		localstreakcount = 0;
		rtime = 3;
		track_press = 1;
		start_pace = 0;
		end_pace = 0;
        speed_trail.time = 0f;

		// The rating prompt appears once every 100 games played (at 100, 200 and so on), and only
		// while the "rated" flag is 0.
		if ((PlayerPrefs.GetInt("gamesplayed") % 100) == 0 && PlayerPrefs.GetInt("gamesplayed") != 0 && PlayerPrefs.GetInt("rated") == 0)
		{
			string dialoguetext = "If you're having fun playing the game,could you please rate us?";
			NPBinding.UI.ShowAlertDialogWithMultipleButtons("Rate us", dialoguetext,
		   new string[]
			   {
					"To the store",
					"cancel"
			   },
				(string _buttonPressed) =>
				{
					if (_buttonPressed == "To the store")
					{
						Application.OpenURL("http://links.example/rate-game");
					}
					else if (_buttonPressed == "cancel")
					{

					}
				});
		}

		
		// An interstitial is preloaded only for players without the no-ads purchase and with at
		// least 3000 total; a failure is logged and does not stop Start.
		if (PlayerPrefs.GetInt("purchaseNOADS") == 0 && PlayerPrefs.GetInt("total") >= 3000)
		{
			try
			{
				AdManager._instance.RequestInterstitial();
			}
			catch(Exception e)
            {
				Debug.Log(e.StackTrace);
            }
			
		}

	}

	/// <summary>
	/// Called when play begins. Streak mode hides the counters and only raises first_hit, leaving
	/// obstacles to other code, while every other mode builds the opening layout through
	/// initial_lauda.
	/// </summary>
	public void playa()
	{
		if(PlayerPrefs.GetInt("enable gif") == 1)
        {
			GifManager._instance.startGIFRecord();
        }

		if (PlayerPrefs.GetString("current mode") == "streak")
        {
			first_hit++;
			streakCounterText.gameObject.SetActive(false);
			score_txt.gameObject.SetActive(false);
		}
        else
        {
			initial_lauda();
		}
	}

	/// <summary>
	/// Marks an ad as opening when the games-played count ends in 4 modulo 5. After a scaled
	/// one-second wait, it shows the interstitial if "ad counter" is a nonzero multiple of 5. Both
	/// checks also need no-ads not purchased and more than 3000 total.
	/// </summary>
	IEnumerator show_ad()
	{
		if (PlayerPrefs.GetInt("purchaseNOADS") == 0)
		{
			if ((PlayerPrefs.GetInt("gamesplayed") % 5 == 4) && PlayerPrefs.GetInt("gamesplayed") != 0 && PlayerPrefs.GetInt("total") > 3000)
			{
				AdManager._instance.isAdOpened = true;
			}

			yield return new WaitForSeconds(1f);
			// This class only raises "ad counter" while it is below 5, so once it reaches 5 this
			// test passes on every later call.
			if ((PlayerPrefs.GetInt("ad counter") % 5 == 0) && PlayerPrefs.GetInt("ad counter") != 0 && PlayerPrefs.GetInt("total") > 3000)
			{
				try
				{
					AdManager._instance.ShowInterstitial();
				}
				catch(Exception e)
                {
					Debug.Log(e.StackTrace);
					// The opened flag is cleared again if showing fails, so it does not stay set.
					AdManager._instance.isAdOpened = false;
				}
			}
		}
	}

	/// <summary>
	/// Returns the pools, records the previous scene and reloads scene index 1. It counts toward
	/// the ad counter but does not show an ad here.
	/// </summary>
	public void Restart()
	{
		AudioManager._instance.playMainMenuMusic();
		SpawnManager._instance.ResetPools();
		streakCounterText.gameObject.SetActive(false);

		PlayerPrefs.SetInt("previousscene", 1);
		if (PlayerPrefs.GetInt("ad counter") < 5)
		{
			PlayerPrefs.SetInt("ad counter", PlayerPrefs.GetInt("ad counter") + 1);

		}

		SceneManager.LoadScene(1);
	}

	public void RestartFromPauseHome()
	{
		if (PlayerPrefs.GetInt("ad counter") < 5)
		{
			PlayerPrefs.SetInt("ad counter", PlayerPrefs.GetInt("ad counter") + 1);

		}
		// The scene load destroys this object at once, so the ad waits on the kept AdManager.
		AdManager._instance.StartCoroutine(show_ad());

		SceneManager.LoadScene("main");
	}



	/// <summary>
	/// Runs after each game, unless the run was flagged by hackDetector. It stores the per-mode
	/// best streak and near-miss counts, then the theme unlocks, then the one-time time-attack
	/// unlock, then platform achievements and leaderboards.
	/// </summary>
	void check_achievements()
	{
		int count_achmts = 0;

        #region Leaderboard
        // Each mode keeps its own best-streak and best-near-miss keys; only a larger value
        // replaces the stored one.
        if (PlayerPrefs.GetString("current mode") == "classic")
		{
			if (localstreakcount > PlayerPrefs.GetInt("higheststreak"))
				PlayerPrefs.SetInt("higheststreak", localstreakcount);


			if (localnearmisscount > PlayerPrefs.GetInt("highestnearmiss"))
				PlayerPrefs.SetInt("highestnearmiss", localnearmisscount);
		}
		else if (PlayerPrefs.GetString("current mode") == "time attack")
		{
			if (localstreakcount > PlayerPrefs.GetInt("higheststreak_TA"))
				PlayerPrefs.SetInt("higheststreak_TA", localstreakcount);


			if (localnearmisscount > PlayerPrefs.GetInt("highestnearmiss_TA"))
				PlayerPrefs.SetInt("highestnearmiss_TA", localnearmisscount);
		}
		else if (PlayerPrefs.GetString("current mode") == "dash500")
		{
			if (localstreakcount > PlayerPrefs.GetInt("higheststreak_D500"))
				PlayerPrefs.SetInt("higheststreak_D500", localstreakcount);


			if (localnearmisscount > PlayerPrefs.GetInt("highestnearmiss_D500"))
				PlayerPrefs.SetInt("highestnearmiss_D500", localnearmisscount);
		}
		else if(PlayerPrefs.GetString("current mode") == "hardcore")
        {
			if (localstreakcount > PlayerPrefs.GetInt("hardcore_higheststreak"))
				PlayerPrefs.SetInt("hardcore_higheststreak", localstreakcount);


			if (localnearmisscount > PlayerPrefs.GetInt("hardcore_highestnearmiss"))
				PlayerPrefs.SetInt("hardcore_highestnearmiss", localnearmisscount);
		}
        #endregion

        #region themeUnlock
        // Each theme block runs every game its condition holds, so its counter and
        // unlocked_themes_number go up each time. The banner and "theme unlock" flag appear only
        // on the game the counter first reaches 1.
        if (PlayerPrefs.GetInt("highscore") >= 300)
        {
			count_achmts++;
			PlayerPrefs.SetInt("popoye_achmt", PlayerPrefs.GetInt("popoye_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("popoye_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		// gamesplayed is raised in PostGameOver before this method runs, so this matches the tenth
		// finished game only.
		if (PlayerPrefs.GetInt("gamesplayed") == 10)
        {
			count_achmts++;
			PlayerPrefs.SetInt("honey_achmt", PlayerPrefs.GetInt("honey_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("honey_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		if (PlayerPrefs.GetInt("streakcount") >= 300)
		{
			count_achmts++;
			PlayerPrefs.SetInt("daisy_achmt", PlayerPrefs.GetInt("daisy_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("daisy_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		if (PlayerPrefs.GetInt("total") >= 10000)
		{
			count_achmts++;
			PlayerPrefs.SetInt("space_achmt", PlayerPrefs.GetInt("space_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("space_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		if (PlayerPrefs.GetInt("highscore") >= 1000 || PlayerPrefs.GetInt("time attack highscore") >= 1000)
		{
			count_achmts++;
			PlayerPrefs.SetInt("red_achmt", PlayerPrefs.GetInt("red_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("red_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		if (PlayerPrefs.GetInt("total") >= 25000)
		{
			count_achmts++;
			PlayerPrefs.SetInt("chuck_achmt", PlayerPrefs.GetInt("chuck_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("chuck_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		if (PlayerPrefs.GetInt("total") >= 50000)
		{
			count_achmts++;
			PlayerPrefs.SetInt("deep_achmt", PlayerPrefs.GetInt("deep_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("deep_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}

		if (PlayerPrefs.GetInt("higheststreak") >= 50)
		{
			count_achmts++;
			PlayerPrefs.SetInt("mordor_achmt", PlayerPrefs.GetInt("mordor_achmt") + 1);
			PlayerPrefs.SetInt("unlocked_themes_number", PlayerPrefs.GetInt("unlocked_themes_number") + 1);
			if (PlayerPrefs.GetInt("mordor_achmt") == 1)
			{
				sfx_controller.sfx.playboardrise();
				ach_msg.text = "NEW THEME UNLOCKED";
				PlayerPrefs.SetInt("theme unlock", 1);
				msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			}
		}
        #endregion 

		// Needs a classic run, a 500 highscore and the unlock flag still 0; setting the flag keeps
		// the banner from showing again.
		if (PlayerPrefs.GetInt("highscore") >= 500 && PlayerPrefs.GetString("current mode") == "classic" && PlayerPrefs.GetInt("time mode unlocked") == 0)
		{
			ach_msg.text = "TIME ATTACK UNLOCKED";
			msg_board.GetComponent<Animator>().SetBool("MOVEBOARD", true);
			PlayerPrefs.SetInt("mode unlock", 1);
			sfx_controller.sfx.playboardrise();
			PlayerPrefs.SetInt("time mode unlocked", 1);
		}

		if (PlayerPrefs.GetInt("gamesplayed") >= 1)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_FIRSTPLAY, 100);
		}

		if (PlayerPrefs.GetInt("unlocked_themes_number") >= 1)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_FIRST_LOCK_OPENED, 100);
		}

		// count_achmts counts the theme conditions true this game, not new unlocks, so four or
		// more met thresholds grant this even if all were unlocked before.
		if (count_achmts >= 4)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_UNLOCKER, 100);
		}
		if (PlayerPrefs.GetInt("longstreakcount") >= 3)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_STREAK_NOVICE, 100);
		}
		if (c_nearmiss == 0 && score >= 200)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_SAFE_AND_STEADY, 100);
		}
		if (PlayerPrefs.GetInt("total") >= 5000)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_HOOKED, 100);
		}
		if (score >= 500 || PlayerPrefs.GetInt("highscore") >= 500)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_THE_500_CLUB, 100);
		}
		if (PlayerPrefs.GetInt("total") >= 30000)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_ADDICTED, 100);
		}
		if (PlayerPrefs.GetInt("total") >= 50000)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_VETERAN, 100);
		}
		if (PlayerPrefs.GetInt("total") >= 75000)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_MASTER, 100);
		}
		if (PlayerPrefs.GetInt("total") >= 100000)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_GOD, 100);
		}
		if (c_nearmiss >= 5)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_RISKY_STREAKER, 100);
		}
		if (c_nearmiss >= 10)
		{
			GameServicesManager._instance.unlockAchievement(GSC.AC_STREAKS_ON_THE_EDGE, 100);
		}

		// Both leaderboards read the classic-mode keys, whatever mode was played.
		GameServicesManager._instance.reportScore(GSC.SINELINE_MOST_NEARMISSES_LEADERBOARD, PlayerPrefs.GetInt("highestnearmiss"));
		GameServicesManager._instance.reportScore(GSC.SINELINE_MOST_STREAKS_LEADERBOARD, PlayerPrefs.GetInt("higheststreak"));
	}

	#region GameOver
	/// <summary>
	/// Shared ending for every mode. It saves the mode's best, waits 0.6 s, queues the ad and GIF,
	/// waits again, then clears obstacles and shows the restart panel. The panel stays
	/// non-interactable until the text fields and highscores are set.
	/// </summary>
	IEnumerator PostGameOver()
	{
		{
			
				if (PlayerPrefs.GetString("current mode") == "dash500")
				{
					// In dash500 a lower time is better, so a run replaces the stored best only
					// when it is shorter.
					if (DashModeManager._instance.time < PlayerPrefs.GetFloat("dash500_best"))
						PlayerPrefs.SetFloat("dash500_best", DashModeManager._instance.time);

					// The float best time is sent in milliseconds; for example, 12.345 s becomes
					// 12345.
					GameServicesManager._instance.reportScore(GSC.SINELINE_DASH500_LEADERBOARD, Convert.ToInt64(PlayerPrefs.GetFloat("dash500_best") * 1000));
				}

				if (PlayerPrefs.GetString("current mode") == "streak")
				{
					if (Mathf.RoundToInt(StreakModeManager._instance.time) > PlayerPrefs.GetInt("streak_best"))
						PlayerPrefs.SetInt("streak_best", Mathf.RoundToInt(StreakModeManager._instance.time));

					GameServicesManager._instance.reportScore(GSC.SINELINE_STREAK_LEADERBOARD, PlayerPrefs.GetInt("streak_best"));

				}

				if (PlayerPrefs.GetString("current mode") == "hardcore")
				{
					{
						if (Mathf.RoundToInt(score) > PlayerPrefs.GetInt("hardcore_best"))
							PlayerPrefs.SetInt("hardcore_best", Mathf.RoundToInt(score));

						GameServicesManager._instance.reportScore(GSC.HARDCORE_LEADERBOARD, PlayerPrefs.GetInt("hardcore_best"));
					}
				}
				if(PlayerPrefs.GetString("current mode") != "dash500")
					AudioManager._instance.playMainGameOverMusic();

				// These waits are scaled, so they run at whatever timeScale DashModeManager has
				// set.
				yield return new WaitForSeconds(0.6f);
			
			StartCoroutine(show_ad());

			if (PlayerPrefs.GetInt("enable gif") == 1)
			{
				GifManager._instance.initGIFScreenColor();
				GifManager._instance.stopRecordingAndProcess();
			}

			yield return new WaitForSeconds(0.6f);

			SpawnManager._instance.fadeOutActiveObstacles();

			score_txt.text = string.Empty;

			if (localstreakcount >= 5)
			{
				try
				{
					GameServicesManager._instance.unlockAchievement(GSC.AC_STREAK_TYRO, 100);
				}
				catch (Exception e)
				{
					Debug.Log(e.StackTrace);
				}
			}

			restart.GetComponent<CanvasGroup>().interactable = false;
			restart.SetActive(true);
			restart.GetComponentInChildren<Animator>().SetBool("GAMEOVER", true);

			// Fades the pause button out over ten 0.03 s steps while the restart panel animates
			// in.
			for (int a = 0; a < 10; a++)
			{
				pause_btn.GetComponent<CanvasGroup>().alpha -= 0.1f;
				yield return new WaitForSeconds(0.03f);
			}
			// Totals of 1000 or more are shown in whole thousands by integer division; for
			// example, 12345 shows as "TOTAL  12K".
			if (PlayerPrefs.GetInt("total") <= 999)
			{
				total_txt.text = "TOTAL  " + PlayerPrefs.GetInt("total") + "";
			}
			else
			{
				total_txt.text = "TOTAL  " + ((PlayerPrefs.GetInt("total")) / 1000).ToString() + "K";
			}

			// Classic and time attack highscores are saved and reported only when beaten; the
			// other modes were handled above.
			if (PlayerPrefs.GetString("current mode") == "classic")
			{
				if (score > PlayerPrefs.GetInt("highscore"))
				{
					PlayerPrefs.SetInt("highscore", Mathf.RoundToInt(score));
					GameServicesManager._instance.reportScore(GSC.SINELINE_LEADERBOARD, PlayerPrefs.GetInt("highscore"));
				}
			}
			else if(PlayerPrefs.GetString("current mode") == "time attack")
            {
				if (score > PlayerPrefs.GetInt("time attack highscore"))
				{
					PlayerPrefs.SetInt("time attack highscore", Mathf.RoundToInt(score));
					GameServicesManager._instance.reportScore(GSC.SINELINE_TIMEMODE_LEADERBOARD, PlayerPrefs.GetInt("time attack highscore"));
				}
			}

			if (PlayerPrefs.GetString("current mode") == "classic")
			{
				highscore_txt.text = "BEST " + PlayerPrefs.GetInt("highscore");
			}
			else if (PlayerPrefs.GetString("current mode") == "time attack")
			{
				highscore_txt.text = "BEST " + PlayerPrefs.GetInt("time attack highscore");
			}
			else if (PlayerPrefs.GetString("current mode") == "dash500")
			{
				highscore_txt.text = "BEST " + PlayerPrefs.GetFloat("dash500_best").ToString("F1");
			}
			else if (PlayerPrefs.GetString("current mode") == "streak")
			{
				highscore_txt.text = "BEST " + PlayerPrefs.GetInt("streak_best").ToString();
			}
			else if (PlayerPrefs.GetString("current mode") == "hardcore")
			{
				highscore_txt.text = "BEST " + PlayerPrefs.GetInt("hardcore_best").ToString();
			}

			restart.GetComponent<CanvasGroup>().interactable = true;

			// Raised before check_achievements so its games-played checks include this game.
			PlayerPrefs.SetInt("gamesplayed", PlayerPrefs.GetInt("gamesplayed") + 1);

			// An exception inside the achievement checks is only printed, and the finally block
			// still updates stats, so the panel state is set either way.
			try
			{
				if (!hacked)
				{
					check_achievements();

				}
			}
			catch (System.Exception e)
			{
				MonoBehaviour.print(e.StackTrace);
			}
			finally
			{
				stat_manager.Statistics.UpdateStats();
			}
			BackBinder._instance.setState(BackBinder.UIState.GAMEOVER);

			// The pools are reset last, after fadeOutActiveObstacles has been started.
			SpawnManager._instance.ResetPools();
		}
	}
	#endregion


	/// <summary>
	/// Restarts the blast effect by stopping it and toggling its object off and on before moving it
	/// to the player. It also shakes and flashes the screen and snaps the main camera to z -23.5.
	/// Vibration follows the setting, except in dash500.
	/// </summary>
	public void PlayParticleSystems()
	{
		blastParticleSystem.GetComponent<ParticleSystem>().Stop();
		blastParticleSystem.SetActive(false);
		blastParticleSystem.SetActive(true);
		Camera.main.GetComponent<camshake>().Shake();
		blastParticleSystem.transform.position = player.transform.position;
		blastParticleSystem.GetComponent<ParticleSystem>().Play();
		redFlash.GetComponent<Animation>().Play("red flash");
		Camera.main.transform.localPosition = new Vector3(0, 0, -23.5f);

		if (PlayerPrefs.GetInt("vibration") == 1 && PlayerPrefs.GetString("current mode") != "dash500")
			Handheld.Vibrate();
	}

	/// <summary>
	/// The gameover guard makes this run once per life, even if several collisions or
	/// destruction_sequence call it. It hides and disables the player, adds the rounded score to
	/// the lifetime "total", and hands the rest to PostGameOver.
	/// </summary>
	public void OnGameOver()
	{
		if (!gameover)
		{
			Speed = 0;
			if (controls)
			{
				controls = false;
			}
			pause_btn.GetComponent<CanvasGroup>().interactable = false;
			gameover = true;
			player.GetComponent<Animator>().enabled = false;

			selfSprite.GetComponent<SpriteRenderer>().enabled = false;
			player.GetComponent<PolygonCollider2D>().enabled = false;
			selfTrail.GetComponent<TrailRenderer>().enabled = false;


			// In time attack the blast plays only if time remains, which suggests another path
			// ends the run when the timer runs out.
			if (PlayerPrefs.GetString("current mode") == "time attack")
			{
				if (TimeMode._instance.timer > 0)
				{
					PlayParticleSystems();
				}
			}
			else
			{
				PlayParticleSystems();
			}

			sfx_controller.sfx.play_death();

			// The rounded score is added here, before PostGameOver saves bests, so
			// check_achievements sees the updated total.
			PlayerPrefs.SetInt("total", PlayerPrefs.GetInt("total") + Mathf.RoundToInt(score));

			WindGenerator_cartoon.WindManager.UpdateOpacity(0f);

			StartCoroutine(PostGameOver());
		}
	}

    /// <summary>
    /// dash500 respawn. It clears the streak and kills the player like OnGameOver but keeps the run
    /// going. The temporary gameover = true stops input and scoring during the 2 s pause.
    /// </summary>
    public void reSpawn()
    {
		streak_time = 0;
		streak_check = 0;
		Speed = 0;
		if (controls)
		{
			controls = false;
		}

		gameover = true;
		player.GetComponent<Animator>().enabled = false;
		selfSprite.GetComponent<SpriteRenderer>().enabled = false;
		player.GetComponent<PolygonCollider2D>().enabled = false;
		selfTrail.GetComponent<TrailRenderer>().enabled = false;
		// Clearing the trail keeps it from drawing a line between the death point and the respawn.
		selfTrail.GetComponent<TrailRenderer>().Clear();
		PlayParticleSystems();
		sfx_controller.sfx.play_death();

		WindGenerator_cartoon.WindManager.UpdateOpacity(0);

		// Invoke finds the method by name, so renaming enableRespawnPlayer or
		// enableRespawnCollider breaks the respawn.
		Invoke("enableRespawnPlayer", 2.0f);
	}

	/// <summary>
	/// Brings the player back and restores input. The collider comes back a second later, giving a
	/// window where the selfSprite animator plays and nothing can be hit.
	/// </summary>
	public void enableRespawnPlayer()
    {
		streak_time = 0;
		streak_check = 0;
		controls = true;
		gameover = false;
		player.GetComponent<Animator>().enabled = true;
		selfSprite.GetComponent<SpriteRenderer>().enabled = true;
		selfSprite.GetComponent<Animator>().enabled = true;
		selfTrail.GetComponent<TrailRenderer>().enabled = true;

		Invoke("enableRespawnCollider", 1f);
	}

	/// <summary>
	/// Stops the sprite animation, sets its color back to white and enables collisions again.
	/// </summary>
	public void enableRespawnCollider()
    {
		selfSprite.GetComponent<Animator>().enabled = false;
		selfSprite.GetComponent<SpriteRenderer>().color = Color.white;

		player.GetComponent<PolygonCollider2D>().enabled = true;
    }


	#region collision_detection

	/// <summary>
	/// Obstacles tagged hole, right_goda or left_goda kill the player. Obstacles tagged kattay move
	/// the spawn chain on by one obstacle.
	/// </summary>
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "hole" || col.gameObject.tag == "right_goda" || col.gameObject.tag == "left_goda")
		{
			BackBinder._instance.setState(BackBinder.UIState.NONE);
			if (PlayerPrefs.GetString("current mode") != "dash500")
			{
				OnGameOver();
			}

			// In dash500 a hit respawns the player only before the goal is reached; once the score
			// reaches dashLength, set_score has already ended the run.
			if (PlayerPrefs.GetString("current mode") == "dash500" && Mathf.RoundToInt(score) < GameModeManager._instance.dashLength)
            {
				reSpawn();
            }

			// Streak mode also lets its own manager know, after OnGameOver has already run.
			if (PlayerPrefs.GetString("current mode") == "streak")
            {
				StreakModeManager._instance.KillPlayer();
            }
		}
		// Deactivating the kattay object returns it to its pool, then one new obstacle is placed
		// above the current spawnposition cursor.
		if (col.gameObject.tag == "kattay")
		{
			numObstacles++;
			col.gameObject.SetActive(false);
			float size;
			int index = 0;
			if (PlayerPrefs.GetString("current mode") != "streak")
			{
				// Gaps are 2 units (±0.5) in most modes and 3 units (±0.5) in streak mode.
				spawnposition = new Vector3(0, spawnposition.y + 2.0f + UnityEngine.Random.Range(-0.5f, 0.5f), 0);
			}
			else
			{
				spawnposition = new Vector3(0, spawnposition.y + 3.0f + UnityEngine.Random.Range(-0.5f, 0.5f), 0);
			}
			spawnposition.x = Random.Range(-0.5f, 0.5f);
			size = Random.Range(ini_min, ini_max);
			// Obstacles of size 0.25 or more get a narrower x range of ±0.4.
			if (size >= 0.25f)
			{
				spawnposition.x = Random.Range(-0.4f, 0.4f);
			}

			if (PlayerPrefs.GetString("current mode") != "streak")
			{
				// In streak mode Range(0, 1) always yields 0, so only circles are placed.
				index = UnityEngine.Random.Range(0, SetIndexWRTScore());
			}
			else
			{
				index = UnityEngine.Random.Range(0, 1);
			}

			// After a tall obstacle kind (index above 6, except 9), the next one is raised one
			// more unit.
			if (lastSpawnnedIndex > 6 && lastSpawnnedIndex != 9)
			{
				spawnposition.y++;
			}
			// Index 6 and higher are centred horizontally; 8, 10 and 11 get small extra height
			// offsets.
			if (index >= 6)
			{
				spawnposition.x = 0;
			}
			if (index == 11)
			{
				spawnposition.y += 0.3f;
			}
			if (index == 8)
			{
				spawnposition.y += 0.1f;
			}
			if (index == 10)
			{
				spawnposition.y += 0.2f;
			}

			GameObject o = selectFromPool(index);

			if (o != null)
			{
				o.transform.position = spawnposition;
				o.SetActive(true);
				NumberOfObstacles++;
				set_size(o, size, index);
				// Larger kinds take more vertical room, so classifyMovablePositions moves the
				// cursor past them before the next spawn.
				spawnposition = classifyMovablePositions(index, spawnposition);
				// Index 6 is either left as is or turned upside down, with even odds.
				if (index == 6)
				{
					if (Random.Range(1, 3) == 1)
					{
						o.transform.rotation = Quaternion.identity;
					}
					else
					{
						o.transform.rotation = new Quaternion(0, 0, 180, 0);
					}
				}
				// Kinds 8, 10 and 11 are mirrored on x half the time by negating their scale.
				if (index == 10 || index == 8 || index == 11)
				{
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						o.transform.localScale = new Vector3(o.transform.localScale.x * -1, o.transform.localScale.y, o.transform.localScale.z);
					}
				}

				lastSpawnnedIndex = index;
				// Difficulty ramp: each spawn widens obstacle sizes by about 0.0027 (min) and
				// 0.002 (max) until ini_max goes above 0.25.
				if (ini_max <= 0.25f)
				{
					ini_min += 0.0026666669f;
					ini_max += 0.002f;
				}
			}
			else
			{
				Debug.Log("getting null " + index);
			}
		}
	}

	/// <summary>
	/// Maps a spawn index to a pool: 0–1 circle, 2–5 cylinder, 6 piston, 7 capsule, 8 fan, 9 gate,
	/// 10 triarc, 11 sprout. Any other index falls back to a circle.
	/// </summary>
	public GameObject selectFromPool(int index)
	{
		if (index == 0 || index == 1)
		{
			return SpawnManager._instance.pickupCircle();
		}
		else if (index == 2 || index == 3 || index == 4 || index == 5)
		{
			GameObject o = SpawnManager._instance.pickupCylinder();
			if (UnityEngine.Random.Range(0, 1) == 0)
			{
				o.transform.Rotate(new Vector3 (0,0,180));
			}
			else
			{
				o.transform.Rotate(new Vector3(0, 0, 0));
			}
			return o;
		}
		else
		{
			if (index == 6)
			{
				return SpawnManager._instance.pickupPiston();
			}
			else if (index == 7)//pickupCapsule
			{
				return SpawnManager._instance.pickupCapsule();
			}
			else if (index == 8)//fan
			{
				return SpawnManager._instance.pickupFan();
			}
			else if (index == 9)//pickupGate
			{
				return SpawnManager._instance.pickupGate();
			}
			else if (index == 10)//pickupTriArc
			{
				return SpawnManager._instance.pickupTriArc();
			}
			else if (index == 11)
			{
				return SpawnManager._instance.pickupSprout();
			}
		}

		return SpawnManager._instance.pickupCircle();
	}

	/// <summary>
	/// Returns the exclusive upper bound for the random spawn index, so more kinds become possible
	/// as the score grows. It starts at 6 (circles and cylinders only) and adds one per
	/// spawnScoreSlab points. With the default slab of 100, a score of 250 gives 8, allowing
	/// indices 0–7. Once score reaches obstacles.Length × spawnScoreSlab, it returns
	/// obstacles.Length + 1.
	/// </summary>
	int SetIndexWRTScore()
	{
		int index = 6;
		if (score < (obstacles.Length) * spawnScoreSlab)
		{
			index += (int)(score / spawnScoreSlab);
		}
		else
		{
			index = obstacles.Length + 1;
		}

		return index;
	}

	/// <summary>
	/// Moves the spawn cursor above the obstacle just placed. Indices 0–5 leave it unchanged. For 6
	/// and higher it is centred and raised about 0.3, then replaced rather than added to: 7 is
	/// lowered 0.1–0.3, 8 and 10 are raised 0.5–0.7, and 11 is raised 8–8.3.
	/// </summary>
	Vector3 classifyMovablePositions(int index, Vector3 spawnPos)
	{
		Vector3 spawnPosition = spawnPos;

		if (index >= 5)
		{
			if (index >= 6)
			{
				spawnPosition = new Vector3(0, spawnPos.y + 0.3f + Random.Range(-0.1f, 0.1f), spawnPos.z);
			}
			if (index == 7)
			{
				spawnPosition = new Vector3(0, spawnPos.y + Random.Range(-0.3f, -0.1f), spawnPos.z);
			}
			if (index == 8 || index == 10)
			{
				spawnPosition = new Vector3(0, spawnPos.y + 0.5f + Random.Range(0.0f, 0.2f), spawnPos.z);
			}
			if (index == 11)
			{
				spawnPosition = new Vector3(0, spawnPos.y + 8 + Random.Range(0.0f, 0.3f), spawnPos.z);
			}
		}
		else
		{
			spawnPosition = spawnPos;
		}

		return spawnPosition;
	}

    /// <summary>
    /// Only circles and cylinders (0–5) are resized; the other kinds keep their prefab scale.
    /// </summary>
    private void set_size(GameObject k, float size, int refIndex)
    {
        if (0 <= refIndex && refIndex <= 5)
        {
            k.transform.localScale = new Vector3(size, size, 0);
        }
    }
	#endregion

	#region Death

	/// <summary>
	/// Slides right and left 1.25 units toward each other over 0.5 s, kills the player just after
	/// they arrive, and then slides them back. Clearing gameover first lets OnGameOver pass its
	/// guard. Setting trig to false makes this run at most once per instance.
	/// </summary>
	IEnumerator destruction_sequence()
	{
		{
			gameover = false;
			if (trig)
			{
				iTween.MoveTo(right, right.transform.position - new Vector3(1.25f, 0, 0), 0.5f);
				iTween.MoveTo(left, left.transform.position + new Vector3(1.25f, 0, 0), 0.5f);
				yield return new WaitForSeconds(0.52f);

				OnGameOver();


				iTween.MoveTo(right, right.transform.position + new Vector3(1.25f, 0, 0), 0.5f);
				iTween.MoveTo(left, left.transform.position - new Vector3(1.25f, 0, 0), 0.5f);
				trig = false;
			}
		}
	}
	#endregion

	#region move_player
	/// <summary>
	/// Moves sub upward on the menu screen, before first_hit is set, if start_game allows it; speed
	/// builds up to MaxSpeed.
	/// </summary>
	public void start_move()
	{
		if (start_game._instance.moveInMenuScene)
		{
			Speed += Acceleration * Time.deltaTime;
			if (Speed >= MaxSpeed)
			{
				Speed = MaxSpeed;
			}
			else if (Speed <= 0)
			{
				Speed = 0;
			}
			sub.transform.position = new Vector3(0, sub.transform.position.y + (Speed * Time.deltaTime), 0);
		}


	}

	/// <summary>
	/// Same step as OnTouchUp's slowdown, but it also clamps Speed and moves sub.
	/// </summary>
	public void simulateDece()
	{
		Speed -= Deceleration * Time.deltaTime;
		if (Speed >= MaxSpeed)
		{
			Speed = MaxSpeed;
		}
		else if (Speed <= 0)
		{
			Speed = 0;
		}
		sub.transform.position = new Vector3(0, sub.transform.position.y + (Speed * Time.deltaTime), 0);

	}

	/// <summary>
	/// Same step as a held touch's speedup, with no controls check; Speed stays in 0..MaxSpeed.
	/// </summary>
	public void simulateMove()
	{
		Speed += Acceleration * Time.deltaTime;
		if (Speed >= MaxSpeed)
		{
			Speed = MaxSpeed;
		}
		else if (Speed <= 0)
		{
			Speed = 0;
		}
		sub.transform.position = new Vector3(0, sub.transform.position.y + (Speed * Time.deltaTime), 0);
	}

	/// <summary>
	/// Per-frame input and motion. Only the first touch counts. While it is Stationary or Moved the
	/// player accelerates; with no touches at all the player decelerates. In a touch's Began or
	/// Ended frame neither runs.
	/// </summary>
	public void move()
	{
		if (!gameover)
		{
			// While alive, the camera's local x and y are set back to 0 each frame, keeping the z
			// set by PlayParticleSystems.
			Camera.main.transform.localPosition = new Vector3(0, 0, Camera.main.transform.localPosition.z);
		}
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				if (!gameover && player != null)
				{
					OnTouchDownHold();
				}
			}
		}
		else
		{
			if (!gameover && player != null)
			{
				OnTouchUp();
			}
		}

		if (Speed >= MaxSpeed)
		{
			Speed = MaxSpeed;
		}
		if (Speed <= 0)
		{
			Speed = 0;
		}
		// sub only moves once a run has started, so input before that changes Speed but not
		// position.
		if (first_hit > 0)
		{
			sub.transform.position = new Vector3(0, sub.transform.position.y + (Speed * Time.deltaTime), 0);
		}



	}

	bool isTouching;

	public float timeWhenTouchUp;

	/// <summary>
	/// Holding adds speed (up to MaxSpeed, only while controls are on) and recomputes the score. It
	/// also adds to streak_time and marks this frame as the latest hold, which clears the idle
	/// warning.
	/// </summary>
	public void OnTouchDownHold()
	{
		isTouching = true;

		if (Speed < MaxSpeed && controls && player != null)
		{
			Speed += Acceleration * Time.deltaTime;
		}
		if (!gameover && player != null)
		{
			if (first_hit > 0)
			{
				// The score is the vertical distance between player and base_point; for example,
				// player y 40 and base y 5 give 35. A streak that lowers base_point by 10 makes
				// the next hold compute 45.
				score = Vector3.Distance(new Vector3(0, player.transform.position.y, 0), new Vector3(0, base_point.transform.position.y, 0));
			}
		}
		streak_time += Time.deltaTime;
		start_pace = Time.time;
		track_press++;
		warning = false;

		if (selfTrail.GetComponent<TrailRenderer>().time != 5.0f)
		{
			selfTrail.GetComponent<TrailRenderer>().time = 5.0f;
			selfTrail.GetComponent<TrailRenderer>().endWidth = Mathf.Lerp(0, 0.03f, Time.deltaTime);
		}
	}

    /// <summary>
    /// Stamps timeWhenTouchUp once per release (only after at least one streak), shortens the trail
    /// and slows down.
    /// </summary>
    public void OnTouchUp()
	{
		if (localstreakcount>0 && isTouching)
        {
        timeWhenTouchUp = Time.time;
			isTouching = false;
		}

		// Streak progress resets only when speed has dropped to 0, so a short lift while still
		// moving keeps the streak going.
		if (speed == 0)
		{
			streak_time = 0;
			speed_trail.time = Mathf.Lerp(speed_trail.time, 0f, Time.time);
			streak_check = 0;
		}

		if (selfTrail.GetComponent<TrailRenderer>().time != 0.5f && selfTrail.GetComponent<TrailRenderer>().enabled)
		{
			selfTrail.GetComponent<TrailRenderer>().time = 0.5f;
			selfTrail.GetComponent<TrailRenderer>().endWidth = 0;
		}
		Speed -= Deceleration * Time.deltaTime;
	}
	#endregion
	/// <summary>
	/// Order each frame: mirror Speed, handle a tap to unpause, run menu motion or in-game motion,
	/// check idle time, climb the streak ladder, then refresh the score text.
	/// </summary>
	void Update()
	{
		speed = Speed;

		if (IsInPause)
        {
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				StartCoroutine(UnPause());
			}
		}
		if (first_hit < 1)
		{
			start_move();
		}
		else
		{
			move();
			if (start && first_hit >= 1 && !gameover && start_game._instance.primetap)
			{
				// Classic and hardcore warn once, with shake and vibration, when 2.1–2.9 s pass
				// without a held touch.
				if (Time.time - start_pace >= 2.1f && Time.time - start_pace <= 2.9f)
				{
					if (PlayerPrefs.GetString("current mode") == "classic" || PlayerPrefs.GetString("current mode") == "hardcore")
					{
						if (!warning)
						{
							Camera.main.GetComponent<camshake>().Shake();
							if (PlayerPrefs.GetInt("vibration") == 1)
								Handheld.Vibrate();
							warning = true;
						}
					}
				}
				// After 3 s without holding, once at least one hold has been counted, input is cut
				// and destruction_sequence ends the run.
				if (Time.time - start_pace >= 3.0f && controls && track_press >= 2)
				{
					if (PlayerPrefs.GetString("current mode") == "classic" || PlayerPrefs.GetString("current mode") == "hardcore")
					{

						controls = false;

						StartCoroutine(destruction_sequence());
					}
				}
			}

			// The wind effect stays hidden until a streak passes one second.
			if (streak_time < 1.0f)
			{
				WindGenerator_cartoon.WindManager.UpdateOpacity(0);
			}


			// Each tier fires once, when streak_time passes its threshold and streak_check equals
			// the tier before it. Thresholds run 1 s to 8 s, and base_point drops 10, 15, 20 up to
			// 45, which the next hold turns into score. Every tier also raises localstreakcount
			// and the stored streak counters, and adds time in time attack.
			if (streak_time > 1.0f && streak_check == 0)
			{
				WindGenerator_cartoon.WindManager.UpdateOpacity(0);
				localstreakcount++;
				updateStreaktext();
				sfx_controller.sfx.playshortstreak();
				base_point.transform.position -= new Vector3(0, 10, 0);
				streak_check = 1;
				dscore += 10;

				
				set_score();
				streak_text.GetComponent<TextMeshProUGUI>().text = "SHORT STREAK +10";

				c_shortstreak++;
				TimeMode._instance.incrementTimer(1);
				streak_text.GetComponent<Animation>().Play("streak in out");


				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("shortstreakcount", PlayerPrefs.GetInt("shortstreakcount") + 1);

			}

			// Because streak_check must match, one long frame can raise it by only one tier; the
			// next tier waits for the following frame.
			if (streak_time > 2f && streak_check == 1)
			{
				streak_check = 2;
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("nstreakcount", PlayerPrefs.GetInt("nstreakcount") + 1);
				WindGenerator_cartoon.WindManager.UpdateOpacity(50);
				localstreakcount++;
				updateStreaktext();
				base_point.transform.position -= new Vector3(0, 15, 0);
				set_score();
				sfx_controller.sfx.playstreak();
				TimeMode._instance.incrementTimer(1.2f);
				streak_text.GetComponent<TextMeshProUGUI>().text = "STREAK +15";
				c_streak++;
				streak_text.GetComponent<Animation>().Play("streak in out");
			}

			if (streak_time > 3f && streak_check == 2)
			{
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("longstreakcount", PlayerPrefs.GetInt("longstreakcount") + 1);
				WindGenerator_cartoon.WindManager.UpdateOpacity(100);
				localstreakcount++;
				updateStreaktext();
				if (streak_check == 2)
				{
					sfx_controller.sfx.playlongstreak();
					base_point.transform.position -= new Vector3(0, 20, 0);
					streak_check = 3;
					TimeMode._instance.incrementTimer(1.4f);
					streak_text.GetComponent<TextMeshProUGUI>().text = "LONG STREAK +20";
					c_lstreak++;
					streak_text.GetComponent<Animation>().Play("streak in out");
				}
			}

			if (streak_time > 4f && streak_check == 3)
			{
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("superstreakcount", PlayerPrefs.GetInt("superstreakcount") + 1);
				WindGenerator_cartoon.WindManager.UpdateOpacity(150);
				localstreakcount++;
				updateStreaktext();
				if (streak_check == 3)
				{
					sfx_controller.sfx.playsuperstreak();
					base_point.transform.position -= new Vector3(0, 25, 0);
					set_score();
					streak_check = 4;
					streak_text.GetComponent<TextMeshProUGUI>().text = "SUPER STREAK +25";
					speed_trail.time = 0.3f;
					c_superstreak++;
					TimeMode._instance.incrementTimer(1.6f);
					streak_text.GetComponent<Animation>().Play("streak in out");
					GameServicesManager._instance.unlockAchievement(GSC.AC_STREAK_SAIYAN, 100);
				}

			}

			if (streak_time > 5f && streak_check == 4)
			{
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("megastreakcount", PlayerPrefs.GetInt("megastreakcount") + 1);
				localstreakcount++;
				updateStreaktext();
				if (streak_check == 4)
				{
					sfx_controller.sfx.playmegastreak();
					base_point.transform.position -= new Vector3(0, 30, 0);
					set_score();
					streak_check = 5;
					TimeMode._instance.incrementTimer(1.8f);
					streak_text.GetComponent<TextMeshProUGUI>().text = "SUPER STREAK +30";
					c_megastreak++;
					streak_text.GetComponent<Animation>().Play("streak in out");
				}
			}


			if (streak_time > 6f && streak_check == 5)
			{
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("ultrastreakcount", PlayerPrefs.GetInt("ultrastreakcount") + 1);
				localstreakcount++;
				updateStreaktext();
				if (streak_check == 5)
				{
					sfx_controller.sfx.playultrastreak();
					base_point.transform.position -= new Vector3(0, 35, 0);
					set_score();
					TimeMode._instance.incrementTimer(2f);
					streak_check = 6;
					streak_text.GetComponent<TextMeshProUGUI>().text = "ULTRA STREAK +35";
					c_ultrastreak++;
					streak_text.GetComponent<Animation>().Play("streak in out");
				}
			}

			if (streak_time > 7f && streak_check == 6)
			{
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("masterstreakcount", PlayerPrefs.GetInt("masterstreakcount") + 1);
				localstreakcount++;
				updateStreaktext();
				if (streak_check == 6)
				{
					sfx_controller.sfx.playmasterstreak();
					base_point.transform.position -= new Vector3(0, 40, 0);
					set_score();
					TimeMode._instance.incrementTimer(2.2f);
					streak_check = 7;
					streak_text.GetComponent<TextMeshProUGUI>().text = "MASTER STREAK +40";
					c_masterstreak++;
					streak_text.GetComponent<Animation>().Play("streak in out");
					GameServicesManager._instance.unlockAchievement(GSC.AC_STREAK_MASTER, 100);
				}
			}

			// The top tier hands over to postomg, which keeps paying out every second.
			if (streak_time > 8f && streak_check == 7)
			{
				PlayerPrefs.SetInt("streakcount", PlayerPrefs.GetInt("streakcount") + 1);
				PlayerPrefs.SetInt("omgstreakcount", PlayerPrefs.GetInt("omgstreakcount") + 1);
				localstreakcount++;
				updateStreaktext();
				sfx_controller.sfx.playomgstreak();
				base_point.transform.position -= new Vector3(0, 45, 0);
				set_score();
				TimeMode._instance.incrementTimer(2.4f);
				streak_check = 8;
				StartCoroutine(postomg());
				streak_text.GetComponent<TextMeshProUGUI>().text = "OMG! +45";
				streak_text.GetComponent<Animation>().Play("streak in out");
				c_omg++;
			}

			// Runs every in-game frame so the display follows any score change, including after
			// streak bonuses.
			set_score();
		}
	}

	public void updateStreaktext()
	{
		streakCounterText.text = string.Format("{0} Streaks", localstreakcount);
	}

	/// <summary>
	/// Repeats the OMG reward once a second, lowering base_point by 50 each time. It stops once
	/// streak_check leaves 8 (on a stop, a respawn or a new run) or the game is over; the loop is
	/// checked only between one-second waits.
	/// </summary>
	IEnumerator postomg()
	{
		while (streak_check == 8 && !gameover)
		{
			yield return new WaitForSeconds(1.0f);
			sfx_controller.sfx.playomgstreak();
			base_point.transform.position -= new Vector3(0, 50, 0);
			streak_text.GetComponent<TextMeshProUGUI>().text = "OMG! +50";
			TimeMode._instance.incrementTimer(2.4f);
			streak_text.GetComponent<Animation>().Play("streak in out");
			GameServicesManager._instance.unlockAchievement(GSC.AC_STREAK_GOD, 100);
		}
	}

	private static string shownScoreText = "ABCD";


	/// <summary>
	/// Redraws the score only when it has changed and the run is live. dash500 shows the distance
	/// left instead, and ends the run when the goal is reached.
	/// </summary>
	private void set_score()
	{

		if (!gameover)
		{
			if (score != OldScore)
			{
				if (PlayerPrefs.GetString("current mode") == "dash500")
				{
					// Reaching dashLength finishes dash500 right here. Obstacles fade, the timer
					// stops, the player's collider is switched off, and the view moves to
					// auxCamera at the main camera's height. PostGameOver is then started
					// directly, without OnGameOver.
					if (score >= GameModeManager._instance.dashLength && !gameover)
					{
						SpawnManager._instance.fadeOutActiveObstacles();
						kattayCollider.SetActive(false);
						sfx_controller.sfx.playDashModeWin();
						DashModeManager._instance.initTimeScaleLerp();
						score_txt.text = "0";
						controls = false;
						gameover = true;
						Speed = 5;
						selfTrail.GetComponent<TrailRenderer>().time = 0.5f;
						selfTrail.GetComponent<TrailRenderer>().endWidth = 0;
						auxCamera.transform.position = new Vector3(0, Camera.main.transform.position.y, -10f);
						auxCamera.SetActive(true);
						Camera.main.gameObject.GetComponent<Camera>().enabled = false;
						Debug.Log("DASH MODE ENDS");
						DashModeManager._instance.toggleTimer(false);
						player.GetComponent<PolygonCollider2D>().enabled = false;
						StartCoroutine(PostGameOver());
					}
					else
					{
						// Shows the distance remaining; for example, with dashLength 500 and a
						// score of 123.6 (rounded to 124) it shows 376. OldScore is not updated on
						// this path, so it redraws every call.
						shownScoreText = string.Format("{0}", (GameModeManager._instance.dashLength - Mathf.RoundToInt(score)));
						score_txt.text = shownScoreText;
						Gmscore_txt.text = DashModeManager._instance.time.ToString("F1");
					}
				}
				else
				{
					shownScoreText = string.Format("{0}", (Mathf.RoundToInt(score)));
					score_txt.text = shownScoreText;
					Gmscore_txt.text = shownScoreText;
					OldScore = score;
				}
			}
		}
	}
}
