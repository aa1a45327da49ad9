/*
 * Drives the tutorial from the player object: Start fades the HUD in, writes prompts, and waits
 * first for a held press to fill the ring, then for a release, before activating the obstacles.
 * Update and the collision handler feed the ring; each tagged hit adds 0.2 and advances the step
 * counter, while a hole resets the player and rewinds the obstacles. The final hit fades the
 * music, unlocks an achievement and calls Inflate, which covers the screen and loads the main
 * scene. Other scripts reach it through the static tutorialManager.
 */
using System.Collections;
using System.Collections.Generic;
using AutoTextScripter;
using RDG;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class TutorialManager : MonoBehaviour
{
    public GameObject Obstacles, tutHUD, inflator, obBase, rewind_dest;
    static public TutorialManager tutorialManager;

    public Image circleSlider;
    Animator PlayerAnimator;
    public Text tutText;
    public Text progressSteps;
    bool MeasureProgress;
    bool crashed;
    bool crossedFirstKattay;
    public Button Skip_button;
    public AudioSource tutorialMusic;
    public ParticleSystem par;

    public ThemeData currentThemeData;

    private void Awake()
    {
        tutorialManager = GetComponent<TutorialManager>();
        PlayerAnimator = GetComponent<Animator>();
        Obstacles.SetActive(false);
        tutHUD.GetComponent<CanvasGroup>().alpha = 0;
        tutText.material.color = new Color(1, 1, 1, 1);
        circleSlider.fillAmount = 0;
    }

    IEnumerator Start()
    {
        GetComponent<TrailRenderer>().material.color = currentThemeData.trailColor;
        PlayerAnimator.SetBool("SINE", true);
        yield return CoroutineUtil.WaitForRealSeconds(.3f);
        // 30 steps of 0.033333 bring the HUD alpha from 0 to about 1 and lower the inflator's
        // alpha by the same amount, over about half a second.
        for (int i = 0; i < 30; i++)
        {
            inflator.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, .033333f);
            tutHUD.GetComponent<CanvasGroup>().alpha += .033333f;
            yield return CoroutineUtil.WaitForRealSeconds(.016666f);
        }

        AutoTextScripter.TextScripter.Writer(tutText, "Welcome to Sine Line");
        yield return new WaitForSeconds(1.5f);
        AutoTextScripter.TextScripter.Eraser(tutText);
        yield return new WaitForSeconds(.5f);
        AutoTextScripter.TextScripter.Writer(tutText, "Tap and hold to move the\noscillating particle forward");
        yield return new WaitForSeconds(2.9f);
        progressSteps.text = "1";
        MeasureProgress = true;
        // Polled once per frame; Update adds 0.01 per held frame, so about 100 held frames fill
        // the ring.
        yield return new WaitUntil(ProgressbarFilled);
        AutoTextScripter.TextScripter.Eraser(tutText);
        AutoTextScripter.TextScripter.Writer(tutText, "Release to stop");
        // DetectTouchUp has side effects, but it returns true on the same call that runs them, so
        // they happen once.
        yield return new WaitUntil(DetectTouchUp);
        AutoTextScripter.TextScripter.Eraser(tutText);
        yield return CoroutineUtil.WaitForRealSeconds(1.2f);
        AutoTextScripter.TextScripter.Writer(tutText, "Nice! Now try to \navoid obstacles");
        yield return new WaitForSeconds(4.1f);
        AutoTextScripter.TextScripter.Eraser(tutText);
        Obstacles.transform.parent = obBase.transform;
        Obstacles.SetActive(true);
    }

    IEnumerator SetTrapsAgain()
    {
        // The loop body ends in break, so it runs exactly once.
        for (; ;)
        {
            // Subtracting full alpha hides the player and trail; the matching additions below
            // restore them.
            GetComponent<Renderer>().material.color -= new Color(0, 0, 0, 1f);
            GetComponent<TrailRenderer>().material.color -= new Color(0, 0, 0, 1f);
            GetComponent<EdgeCollider2D>().enabled = false;
            GetComponent<Animator>().enabled = false;
            GetComponentInChildren<ParticleSystem>().Play();
            par.Play();
            TutorialPlayerManager.Controls = false;
            yield return CoroutineUtil.WaitForRealSeconds(.5f);
            AutoTextScripter.TextScripter.Writer(tutText, "Oops! try again.");
            iTween.MoveTo(Obstacles.gameObject, rewind_dest.transform.position, 1.5f);
            yield return CoroutineUtil.WaitForRealSeconds(2.7f);
            AutoTextScripter.TextScripter.Eraser(tutText);
            GetComponent<Renderer>().material.color += new Color(0, 0, 0, 1f);
            GetComponent<TrailRenderer>().material.color += new Color(0, 0, 0, 1f);
            GetComponent<Animator>().enabled = true;
            GetComponent<EdgeCollider2D>().enabled = true;
            TutorialPlayerManager.Controls = true;
            Time.timeScale = 1;
            crashed = false;
            break;
        }
    }

    public void ExitTutorialOnDemand()
    {
        // Disabling the button keeps repeated taps from starting a second Inflate.
        Skip_button.interactable = false;
        StartCoroutine(Inflate());
    }

    public IEnumerator Inflate()
    {
        inflator.SetActive(true);
        // 30 steps at 0.01 s raise the inflator's alpha by about 1 while the HUD fades out, then
        // the main scene loads.
        for (int i = 0; i < 30; i++)
        {
            inflator.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, .033333f);
            tutHUD.GetComponent<CanvasGroup>().alpha -= .033333f;
            yield return CoroutineUtil.WaitForRealSeconds(.01f);
        }

        SceneManager.LoadScene("main");
    }

    public IEnumerator EndTutorial()
    {
        yield return CoroutineUtil.WaitForRealSeconds(1.5f);
        MeasureProgress = false;
        AutoTextScripter.TextScripter.Writer(tutText, "Yay! You got it.\nLets play.");
        yield return CoroutineUtil.WaitForRealSeconds(3f);
        AutoTextScripter.TextScripter.Eraser(tutText);
        yield return CoroutineUtil.WaitForRealSeconds(.25f);

        // 20 steps of 0.05 lower the music volume by 1.0 in total, silencing it from full volume.
        for (int i = 0; i < 20; i++)
        {
            tutorialMusic.volume -= .05f;
            yield return CoroutineUtil.WaitForRealSeconds(.0125f);
        }

        GameServicesManager._instance.unlockAchievement(GSC.AC_LEARNT, 100);
        StartCoroutine(Inflate());
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // A hole sets crashed, which stops any running LerpTargetFillImage, then drains the ring
        // and starts the reset sequence.
        if (col.transform.tag == "hole")
        {
            crashed = true;
            TutorialPlayerManager.Controls = false;
            progressSteps.text = "2";
            StartCoroutine(LerpFillImage(true, false));
            StartCoroutine(SetTrapsAgain());
        }

        if (col.transform.tag == "kattay")
        {
            // The target is taken from the current fill, so a hit at 0.4 aims for 0.6.
            StartCoroutine(LerpTargetFillImage(circleSlider.fillAmount + .2f));
        }

        if (col.transform.tag == "thefinalkattay")
        {
            StartCoroutine(LerpTargetFillImage(circleSlider.fillAmount + .2f));
            progressSteps.text = "4";
            StartCoroutine(EndTutorial());
        }

        if (col.transform.tag == "trailkattay")
        {
            StartCoroutine(LerpTargetFillImage(circleSlider.fillAmount + .2f));
            progressSteps.text = "3";
            StartCoroutine(InitialKattay());
            // Set after InitialKattay has started; its check runs before its first yield, so the
            // first hit sees false and shows the message, and later hits do not.
            crossedFirstKattay = true;
        }
    }

    public IEnumerator InitialKattay()
    {
        if (!crossedFirstKattay)
        {
            AutoTextScripter.TextScripter.Writer(tutText, "Awesome!\nNow a few more!");
            yield return CoroutineUtil.WaitForRealSeconds(2.5f);
            AutoTextScripter.TextScripter.Eraser(tutText);
        }
        else
        {
            yield return 0;
        }
    }

    public IEnumerator LerpFillImage(bool reverse, bool rotate)
    {
        circleSlider.fillClockwise = reverse;
        // Each step removes 1/60, so a full ring drains in 60 steps; with rotate set it turns 6
        // degrees per step, one full turn for a full ring. WaitForSeconds resumes no sooner than
        // the next frame, so steps go about one per frame.
        while (circleSlider.fillAmount > 0)
        {
            circleSlider.fillAmount -= (1 / 60f);
            if (rotate)
            {
                circleSlider.GetComponentInParent<RectTransform>()
                    .Rotate(new Vector3(0f, 0f, -6f));
            }

            yield return new WaitForSeconds(.0015f);
        }

        circleSlider.fillClockwise = !circleSlider.fillClockwise;
    }

    IEnumerator LerpTargetFillImage(float target)
    {
        circleSlider.fillClockwise = true;
        // A 0.2 gain is 12 steps of 1/60; crashed stops the fill early.
        while (circleSlider.fillAmount < target && !crashed)
        {
            circleSlider.fillAmount += (1 / 60f);
            yield return new WaitForSeconds(.0085f);
        }
    }

    public bool DetectTouchUp()
    {
        bool touchedUp = false;
        // Speed at or below zero counts as released; this also starts the draining, spinning ring
        // and moves the counter to step 2.
        if (TutorialPlayerManager.TutPlayerManager.speed <= 0)
        {
            touchedUp = true;
            StartCoroutine(LerpFillImage(false, true));
            progressSteps.text = "2";
            MeasureProgress = false;
        }
        else
        {
            touchedUp = false;
        }

        return touchedUp;
    }

    public bool ProgressbarFilled()
    {
        bool filled = false;
        if (circleSlider.fillAmount >= 1)
        {
            filled = true;
        }

        return filled;
    }

    void Update()
    {
        // Frame-based, so the fill speed follows the frame rate: 0.01 per frame fills the ring in
        // about 1.67 s at 60 fps.
        if (TutorialPlayerManager.IsHolding && MeasureProgress)
        {
            circleSlider.fillAmount += 0.01f;
        }
        else
        {
            return;
        }
    }

    public void highLightText()
    {
        tutText.material.color = new Color(0, 113 / 255f, 175 / 255f, 1);
    }

    public void DeLightText()
    {
        // Color.Lerp clamps its factor, and Time.time passes 1 a second after startup, so after
        // that this sets plain white at once.
        tutText.material.color = Color.Lerp(tutText.material.color, new Color(1, 1, 1, 1), Time.time);
    }
}
