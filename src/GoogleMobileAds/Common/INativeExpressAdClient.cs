using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Provides a common interface API for building NativeExpressAdView objects.
    public interface INativeExpressAdClient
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

        // Creates a native express ad view at a location with the defined AdPosition.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a native express ad view at a custom location with the origin corresponding
        // to the upper left corner of the native express ad view in Unity coordinates.
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        // Loads a new ad for the native express ad view.
        void LoadAd(AdRequest request);

        // Displays the native express ad view.
        void ShowNativeExpressAdView();

        // Hides the native express ad view.
        void HideNativeExpressAdView();

        // Destroys the native express ad view.
        void DestroyNativeExpressAdView();
    }
}
