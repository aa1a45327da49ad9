/*
 * Runs the countdown for the timed mode and turns its expiry into a lose-or-revive choice. Update
 * drains timer while runTimer is set, shows it on two ring images and a one-decimal text, and
 * flashes red in the last seconds. At zero it starts delayBalst, which after half a second kills
 * the player through the static player_mover state and calls showWatchAdHud. That either ends the
 * game or raises the ad panel, where a completed video revives with 15 seconds and a skip ends the
 * game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AutoTextScripter;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class TimeMode : MonoBehaviour
{
    public GameObject redFlash, timerCircle, otherTimerCircle, timerText;
    public GameObject pauseButton, adHUD, reverseParticleSystem, questionMarkSet, timeModeText;
    public float TIME_LIMIT = 60f;
    public static TimeMode _instance;
    public float timer;
    public bool runTimer;

    /// <summary>
    /// Set when a video completes and cleared only in Awake, so showWatchAdHud offers at most one
    /// revive per load of this component.
    /// </summary>
    public bool AD_WATCHED;

    private void Awake()
    {
        _instance = GetComponent<TimeMode>();
        AD_WATCHED = false;
    }

    private void Update()
    {
        if (timer > 0 && runTimer)
        {
            timer -= Time.deltaTime;

            // Flash only in the window between 0.1 and 3 seconds; the IsPlaying check keeps the
            // clip from restarting every frame.
            if (timer < 3 && timer > .1 && !redFlash.GetComponent<Animation>().IsPlaying("uccha"))
            {
                redFlash.GetComponent<Animation>().Play("uccha");
            }

            else if (redFlash.GetComponent<Animation>().IsPlaying("uccha"))
            {
                // Stops the flash if time was added back above 3 seconds, for example 2.5 + 1 =
                // 3.5 through incrementTimer, or the player has already died.
                if (timer > 3 || player_mover.gameover)
                {
                    redFlash.GetComponent<Animation>().Stop();
                }
            }

            timerCircle.GetComponent<Image>().fillAmount = timer / TIME_LIMIT;
            // The second ring eases toward the first by a Time.deltaTime share of the gap each
            // frame, about 1/60 at 60 fps, so it trails behind as a lagging bar.
            otherTimerCircle.GetComponent<Image>().fillAmount =
                Mathf.Lerp(otherTimerCircle.GetComponent<Image>().fillAmount,
                    timerCircle.GetComponent<Image>().fillAmount, Time.deltaTime);
        }
        else if (timer <= 0 && runTimer)
        {
            // Clearing runTimer makes this branch run once and keeps the text update below from
            // overwriting the 0 shown here; a negative timer from decrementTimer also lands here.
            runTimer = false;
            timerCircle.GetComponent<Image>().fillAmount = 0f;
            timerText.GetComponent<TextMeshProUGUI>().text = String.Format("{0}", 0);
            StartCoroutine(delayBalst());
        }

        if (runTimer)
        {
            timerText.GetComponent<TextMeshProUGUI>().text = String.Format("{0}", timer.ToString("F1"));
        }
    }

    IEnumerator delayBalst()
    {
        yield return new WaitForSeconds(.5f);
        // If player_mover.gameover is already set after the wait, none of the death effects or the
        // ad offer below run.
        if (!player_mover.gameover)
        {
            pauseButton.SetActive(false);
            iTween.FadeTo(player_mover.PlayerMover.obstacle_header, 0, .5f);
            player_mover.PlayerMover.selfTrail.GetComponent<TrailRenderer>().time = .5f;
            player_mover.PlayerMover.player.GetComponent<PolygonCollider2D>().enabled = false;
            player_mover.PlayerMover.selfSprite.GetComponent<SpriteRenderer>().enabled = false;
            player_mover.PlayerMover.PlayParticleSystems();
            player_mover.PlayerMover.player.GetComponent<Animator>().enabled = false;
            player_mover.gameover = true;
            player_mover.PlayerMover.Speed = 0;
            showWatchAdHud();
        }
    }


    public void showWatchAdHud()
    {
        BackBinder._instance.setState(BackBinder.UIState.NONE);
        // Ends at once when no video is ready or the one revive was already used; otherwise slides
        // the ad panel in.
        if (!AdManager._instance.isVideoAdAvailable() || AD_WATCHED)
        {
            callGameOver();
        }
        else
        {
            watchadToggle(1);
        }
    }

    public void showVideoAd()
    {
       Debug.Log("showing ad");
        // Only Android shows a real ad; every other platform counts as a completed video and
        // revives at once.
        if (Application.platform == RuntimePlatform.Android)
        {
            AdManager._instance.showUnityAd();
        }else
        {
            onVideoCompleted();
        }
        
    }

    public void onVideoCompleted()
    {
        AD_WATCHED = true;
        // AD_WATCHED is set even if the player is not dead, but the revive runs only while
        // gameover is true.
        if (player_mover.gameover)
        {
            Debug.Log("Video ad seen allow player to move");
            StartCoroutine(RevivePlayer());
            watchadToggle(0);
            pauseButton.SetActive(true);
        }
    }

    /// <summary>
    /// Adds 15 × 0.033333 ≈ 0.5 to the ring over about 0.3 s, for show only: once the timer runs
    /// again, Update sets the ring to timer / TIME_LIMIT.
    /// </summary>
    IEnumerator fillBar()
    {
        for (int i = 0; i < 15; i++)
        {
            timerCircle.GetComponent<Image>().fillAmount += .033333f;
            yield return new WaitForSeconds(.02f);
        }
    }
    
    IEnumerator RevivePlayer()
    {
        StartCoroutine(fillBar());
        player_mover.PlayerMover.selfTrail.GetComponent<TrailRenderer>().enabled = false;
        player_mover.PlayerMover.sub.transform.position -= new Vector3(0, 10, 0);
        iTween.FadeTo(player_mover.PlayerMover.obstacle_header, 1, .5f);
        player_mover.PlayerMover.player.GetComponent<PolygonCollider2D>().enabled = true;
        reverseParticleSystem.SetActive(true);
        reverseParticleSystem.transform.position = player_mover.PlayerMover.selfSprite.transform.position;
        reverseParticleSystem.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1f);
        player_mover.PlayerMover.selfSprite.GetComponent<SpriteRenderer>().enabled = true;
        player_mover.PlayerMover.selfTrail.GetComponent<TrailRenderer>().enabled = true;
        player_mover.PlayerMover.player.GetComponent<Animator>().enabled = true;
        player_mover.gameover = false;
        setTimer(15f);
        runTimer = true;
        BackBinder._instance.setState(BackBinder.UIState.UNPAUSE);
    }

    public void onVideoSkip()
    {
        watchadToggle(0);
        callGameOver();
    }

    public void watchadToggle(int val)
    {
        // Any value other than 0 plays the up clip, but only 1 activates adHUD; the down clip
        // leaves it active.
        String animationName = val == 0 ? "watch ad down" : "watch ad up";
        if (val == 1)
        {
            
            adHUD.SetActive(true);
        }

        adHUD.GetComponent<Animation>().Play(animationName);
    }

    public void callGameOver()
    {
        Time.timeScale = 1f;
        // Resets timeScale and clears the static gameover flag before handing over to OnGameOver.
        player_mover.gameover = false;
        player_mover.PlayerMover.OnGameOver();    
    }

    public void setTimeModeText()
    {
        // PlayerPrefs.GetInt returns 0 when the key is absent, so a new player sees the question
        // marks until a 500 high score or the manager's unlock flag.
        if (PlayerPrefs.GetInt("highscore") >= 500 || GameModeManager._instance.timeModeunlock)
        {
            questionMarkSet.SetActive(false);
            timeModeText.SetActive(true);
        }
        else
        {
            questionMarkSet.SetActive(true);
            timeModeText.SetActive(false);
        }
    }

    public void DisableTimerMode()
    {
        timerText.SetActive(false);
        runTimer = false;
    }

    public void activateTimeattack()
    {
        setTimer(TIME_LIMIT);
        timerText.SetActive(true);
        runTimer = true;
    }

    public void incrementTimer(float k)
    {
        // The check is made before adding, so one call can overshoot: with TIME_LIMIT 60, 58 + 5
        // gives 63, after which further calls do nothing until the timer drops below 60.
        if (timer < TIME_LIMIT)
        {
            timer += k;
        }
    }

    public void decrementTimer(float k)
    {
        // No floor at zero; a negative result is caught by Update's expiry branch while runTimer
        // is set.
        timer -= k;
    }

    public void setTimer(float val)
    {
        timer = val;
    }
}
