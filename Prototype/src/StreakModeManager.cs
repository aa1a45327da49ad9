/*
 * Runs the streak game mode on top of player_mover. It shows the mode's button as unlocked when a
 * Dash 500 best is saved at or under 30 or an unlock flag is set. Once activateStreakMode starts
 * the timer, the score counts up each frame and a death marker follows below SubHolder. KillPlayer
 * ends the run when no streak is made within three seconds, or when speed drops to fatalTolerance
 * after a touch-up; calledGameOver stops it firing twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public partial class StreakModeManager : MonoBehaviour
{
    public GameObject lockedSprite, streakModetext, StreakModeDeathPoint;
    public Vector3 deathPointTarget;
    /// <summary>
    /// Set in Awake so other scripts reach this component without a lookup.
    /// </summary>
    public static StreakModeManager _instance;
    public Transform SubHolder;
    public TextMeshProUGUI timerText;
    public float time;
    public bool runTimer = false;
    /// <summary>
    /// In Update, a speed at or below this ends the run once pm.timeWhenTouchUp is nonzero.
    /// </summary>
    public float fatalTolerance = 2f;
    public bool EnableDeathPoint = false;
    /// <summary>
    /// Set by KillPlayer; both kill checks test it, so OnGameOver is not called again.
    /// </summary>
    public bool calledGameOver = false;
    /// <summary>
    /// Flips after the first streak, so pm.initial_lauda runs only once for this instance.
    /// </summary>
    public bool isInitialSpawnDone = false;
    public player_mover pm;
    
    private void Awake()
    {
        _instance = GetComponent<StreakModeManager>();
    }

    /// <summary>
    /// PlayerPrefs.GetFloat returns 0 for an absent key, so with no saved best the first test
    /// already passes.
    /// </summary>
    public void setStreakButtonStuff()
    {
        // Unlocked by a stored Dash 500 best of 30 or less, or by the unlock flag.
        if (PlayerPrefs.GetFloat("dash500_best") <= 30f || GameModeManager._instance.streakModeunlock)
        {
            lockedSprite.SetActive(false);
            streakModetext.SetActive(true);   
        }
        else
        {
            lockedSprite.SetActive(true);
            streakModetext.SetActive(false);
        } 
    }

    public void activateStreakMode()
    {
        timerText.gameObject.SetActive(true);
        runTimer = true;

        // The player has three seconds from activation to make a first streak.
        StartCoroutine(KillWhenNotMakingStreak());
    }

    IEnumerator KillWhenNotMakingStreak()
    {
        yield return new WaitForSeconds(3);

        if (pm.localstreakcount <= 0 && !calledGameOver)
        {
            KillPlayer();
        }

        // This stops every coroutine on this component, not only this one.
        StopAllCoroutines();
    }

    public void disableStreakMode()
    {
        timerText.gameObject.SetActive(false);
        runTimer = false;
    }

    void Update()
    {
        if (PlayerPrefs.GetString("current mode") == "streak")
        {
            pm.streak_text.SetActive(false);
        }
        else
        {
            pm.streak_text.SetActive(true);
        }

        if (PlayerPrefs.GetString("current mode") != "streak")
            return;

        if (pm.localstreakcount > 0 && isInitialSpawnDone == false)
        {
            pm.initial_lauda();
            isInitialSpawnDone = true;
        }

        if (runTimer)
        {
            if (pm.localstreakcount > 0 && EnableDeathPoint)
            {
                // The marker sits 0.18 units per unit of speed under SubHolder; at Speed 10 that
                // is 1.8 units below.
                deathPointTarget = new Vector3(0f, SubHolder.transform.position.y - 0.18f * pm.Speed, 0f);
                StreakModeDeathPoint.SetActive(true);
                StreakModeDeathPoint.transform.position = deathPointTarget;
            }

            // The score rises ten per second of game time; after 2.5 s, F0 shows 25.
            time += Time.deltaTime * 10;
            timerText.text = time.ToString("F0");

            //For Game Completed Signal
            pm.Gmscore_txt.text = timerText.text;
        }
        else
        {
            StreakModeDeathPoint.SetActive(false);
        }

        if (pm.Speed <= fatalTolerance && calledGameOver == false)
        {
            // A zero timeWhenTouchUp skips the kill, so low speed alone does not end the run.
            if (pm.timeWhenTouchUp != 0)
            {
                KillPlayer();
            }          
        }

    }

    public void KillPlayer()
    {
        pm.OnGameOver();
        // With runTimer false, Update stops adding to time and the shown score stays fixed.
        toggleTimer(false);
        calledGameOver = true;
        timerText.text = time.ToString("F0");
        
        //For Game Completed Signal
        pm.Gmscore_txt.text = timerText.text;
    }

    public void toggleTimer(bool val)
    {
        runTimer = val;
    }


}
