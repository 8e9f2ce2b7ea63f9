using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Provides a common interface API for building BannerView objects.
    public interface IBannerClient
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

        // Creates a view to display banner ad at a location with the defined AdPosition.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a view to display banner ad at a custom location with the origin corresponding
        // to the upper left corner of the banner ad in Unity coordinates.
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // Loads a new ad for the banner view. The Banner must exist.
        void LoadAd(AdRequest request);

        // Displays the banner ad.
        void ShowBannerView();

        // Hides the banner ad.
        void HideBannerView();

        // Destroys the banner view.
        void DestroyBannerView();
    }
}
