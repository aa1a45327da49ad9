/*
 * Fades the statistics panel in and out through its CanvasGroup, refreshing stat_manager before
 * each showing. Input is enabled only after the fade-in ends and is turned off before the fade-out
 * starts. In streak mode the panel is not opened; a message board is shown instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class stats_invoker : MonoBehaviour
{
    public GameObject StatsHUD;
    public static stats_invoker StatsController;
    public ScrollRect statScroll1;
    public ScrollRect statScroll2;

    private void Awake()
    {
        StatsController = GetComponent<stats_invoker>();
    }

    private void Start()
    {
        // The panel starts fully hidden and non-blocking, so the first fade-in begins from alpha
        // 0.
        StatsHUD.GetComponent<CanvasGroup>().alpha = 0;
        StatsHUD.GetComponent<CanvasGroup>().interactable = false;
        StatsHUD.GetComponent<CanvasGroup>().blocksRaycasts = false;
        StatsHUD.SetActive(false);
    }

    public void deflateStatistics()
    {
        StartCoroutine(InitiateDeflateStats());
    }

    public void InitiateInflateStats()
    {
        if (PlayerPrefs.GetString("current mode") == "streak")
        {
            theme_manager.ThemeManager.msg.text = "No stats for this mode";
            theme_manager.ThemeManager.move_board();
            return;
        }

        StatsHUD.SetActive(true);
        StartCoroutine(InflateStats());
    }

    private IEnumerator InflateStats()
    {
        stat_manager.Statistics.UpdateStats();
        statScroll1.verticalNormalizedPosition = 10;
        statScroll2.verticalNormalizedPosition = 10;

        // Ten steps of 0.1, one every 0.015 s, take alpha from 0 to 1 in about 0.15 s.
        for (int i = 0; i < 10; i++) {
            StatsHUD.GetComponent<CanvasGroup>().alpha += 0.1f;
            yield return CoroutineUtil.WaitForRealSeconds(0.015f);
        }

        StatsHUD.GetComponent<CanvasGroup>().interactable = true;
        StatsHUD.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    private IEnumerator InitiateDeflateStats()
    {
        StatsHUD.GetComponent<CanvasGroup>().interactable = false;
        StatsHUD.GetComponent<CanvasGroup>().blocksRaycasts = false;

        // Twenty steps of 0.05, one every 0.0075 s, take alpha from 1 to 0 before the object is
        // deactivated.
        for (int i = 0; i < 20; i++) {
            StatsHUD.GetComponent<CanvasGroup>().alpha -= 0.05f;
            yield return CoroutineUtil.WaitForRealSeconds(0.0075f);
        }
        
        StatsHUD.SetActive(false);
    }
    
}
