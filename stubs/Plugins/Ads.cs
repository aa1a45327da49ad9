// Stand-ins for the ad networks (Google Mobile Ads, Unity Ads): an ad is always ready, prints when
// shown and finishes in the next frame (interstitials close, rewarded videos reward, then close).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class Reward : EventArgs { public string Type; public double Amount; }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            loaded = false;
            Debug.Log("[ad] interstitial " + adUnitId);
            EngineHost.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        bool loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            loaded = false;
            Debug.Log("[ad] rewarded video");
            // Reward is always video, 1, with no OnAdClosed after, where Google Mobile Ads gives
            // the ad unit's reward, then OnAdClosed.
            EngineHost.Post(() => OnAdRewarded?.Invoke(this, new Reward { Type = "video", Amount = 1 }));
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[ad] " + placementId);
            // Always Finished here; Unity Ads can report Skipped or Failed.
            EngineHost.Post(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
