// Stand-in for the Google Mobile Ads (AdMob) plugin: interstitials that load on a later frame unless offline; showing one only logs it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public class AdRequest {
        public class Builder {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class InterstitialAd {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) {
            Engine.Log("[AdMob] loading interstitial (" + adUnitId + ")");
            Engine.Later(() => {
                if (Application.internetReachability == NetworkReachability.NotReachable) {
                    Engine.Log("[AdMob] interstitial failed to load: Network Error");
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                    return;
                }
                loaded = true;
                Engine.Log("[AdMob] interstitial loaded (" + adUnitId + ")");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show() {
            Engine.Log("[AdMob] interstitial shown (" + adUnitId + ")");
            loaded = false;
            // Here OnAdClosed fires on a later frame with nothing shown, while the real SDK raises
            // it only after the user dismisses the ad.
            Engine.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() { loaded = false; }
    }
}
