/*
 * A rewarded video is loaded from Google Mobile Ads in Awake and loaded again after each reward,
 * and a Unity Ads placement serves as a second source. Both sources end in onVideoFinished, which
 * chooses the reward by the active scene's name. An interstitial must be created and loaded with
 * RequestInterstitial before ShowInterstitial can show it, and isAdOpened is true only while one
 * is open. The object survives scene loads, and the lobby and time attack screens reach it through
 * _instance.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Interstitials and rewarded videos. A finished video revives the time attack run, or in the
/// lobby gives the ticket store's reward.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager _instance;

    public string interstitialUnitId = "interstitial";
    public string rewardedVideoUnitId = "rewarded video";
    public string unityVideoPlacement = "rewardedVideo";

    public bool isAdOpened;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;

    void Awake()
    {
        // Each AdManager that wakes overwrites _instance, so the last one to wake is the one the
        // static field points to.
        _instance = GetComponent<AdManager>();
        DontDestroyOnLoad(gameObject);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // RewardBasedVideoAd.Instance is shared, so removing the handler before adding it keeps
        // this handler from being subscribed twice.
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoUnitId);
    }

    public void RequestInterstitial()
    {
        // Each call replaces the previous interstitial, and the closed callback clears isAdOpened.
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.OnAdClosed += (sender, args) => isAdOpened = false;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            isAdOpened = true;
            interstitial.Show();
        }
        else
        {
            // If nothing is loaded, no ad opens, so callers that wait on isAdOpened can go on at
            // once.
            isAdOpened = false;
        }
    }

    public bool isVideoAdAvailable()
    {
        // This is true if either source is ready, so a caller should not assume which show method
        // will work.
        return Advertisement.IsReady(unityVideoPlacement) || rewardBasedVideo.IsLoaded();
    }

    public void showUnityAd()
    {
        if (Advertisement.IsReady(unityVideoPlacement))
        {
            Advertisement.Show(unityVideoPlacement, new ShowOptions { resultCallback = HandleShowResult });
        }
    }

    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished view pays; a skipped or failed view gives nothing.
        if (result == ShowResult.Finished)
        {
            onVideoFinished();
        }
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        onVideoFinished();
        // The next video is loaded right after the reward, so the following check of
        // isVideoAdAvailable can be true again.
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoUnitId);
    }

    void onVideoFinished()
    {
        if (SceneManager.GetActiveScene().name == "lobby")
        {
            // One ticket a video; mode 1 logs tickets from ads. The store's timer starts again.
            TicketStoreManager._instance.incrementTickets(1, 1);
            TicketStoreManager._instance.updateServerAdTime();
            return;
        }
        TimeMode._instance.onVideoCompleted();
    }
}
