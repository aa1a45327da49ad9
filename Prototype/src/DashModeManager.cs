using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Dash 500: the run's clock, and the lock on the mode's button.
/// </summary>
public class DashModeManager : MonoBehaviour
{
    public static DashModeManager _instance;

    public TextMeshProUGUI timerText;
    public GameObject lockedSprite, dashModeText;
    public float time;
    public bool runTimer;
    [Header("slow motion when the dash is won")]
    public float slowTimeScale = 0.3f;
    public float slowDuration = 1f;

    void Awake()
    {
        _instance = GetComponent<DashModeManager>();
    }

    /// <summary>
    /// Unlocked by a time attack best of 500, or by the unlock flag.
    /// </summary>
    public void setDashButtonStuff()
    {
        if (PlayerPrefs.GetInt("time attack highscore") >= 500 || GameModeManager._instance.dash500Unlock)
        {
            lockedSprite.SetActive(false);
            dashModeText.SetActive(true);
        }
        else
        {
            lockedSprite.SetActive(true);
            dashModeText.SetActive(false);
        }
    }

    public void activateDashMode()
    {
        time = 0f;
        timerText.gameObject.SetActive(true);
        toggleTimer(true);
    }

    public void toggleTimer(bool val)
    {
        runTimer = val;
    }

    void Update()
    {
        if (runTimer)
        {
            time += Time.deltaTime;
            timerText.text = time.ToString("F1");
        }
    }

    /// <summary>
    /// Slows the game down at the finish, then brings it back to full speed in real time.
    /// </summary>
    public void initTimeScaleLerp()
    {
        StartCoroutine(timeScaleLerp());
    }

    IEnumerator timeScaleLerp()
    {
        Time.timeScale = slowTimeScale;
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < slowDuration)
        {
            Time.timeScale = Mathf.Lerp(slowTimeScale, 1f, (Time.realtimeSinceStartup - start) / slowDuration);
            yield return null;
        }
        Time.timeScale = 1f;
    }
}
