using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Provides a common interface API for building AdLoader objects.
    public interface IAdLoaderClient
    {
        // This event is triggered when your custom native ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is triggered when your custom native ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Initiates a new ad request.
        void LoadAd(AdRequest request);

    }
}
