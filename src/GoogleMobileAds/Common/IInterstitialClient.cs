/*
 * Declares what a platform interstitial implementation provides: create one for an ad unit, load
 * it with a request, query whether it is loaded, show it and destroy it, with loading, opening,
 * closing and leaving the app reported through the events.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Provides a common interface API for building interstitial ad objects.
    public interface IInterstitialClient
    {
        // This event is triggered when an ad loads successfully.
        event EventHandler<EventArgs> OnAdLoaded;

        // This event is triggered when an ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is triggered when a fullscreen view is about to be presented.
        event EventHandler<EventArgs> OnAdOpening;

        // This event is triggered when the fullscreen view is dismissed and control is returned
        // to your app.
        event EventHandler<EventArgs> OnAdClosed;

        // This event is triggered when an ad action will leave the application (e.g. launching
        // the App Store).
        event EventHandler<EventArgs> OnAdLeavingApplication;

        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
