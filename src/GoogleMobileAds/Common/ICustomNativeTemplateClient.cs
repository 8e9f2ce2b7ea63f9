using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Provides a common interface API for building ICustomNativeTemplateClient objects.
    public interface ICustomNativeTemplateClient
    {
        // Gets custom native template Id.
        string GetTemplateId();

        // Gets byte[] containing an image asset for a custom native ad.
        byte[] GetImageByteArray(string key);

        // Gets names of all available assets for custom native ads.
        List<string> GetAvailableAssetNames();

        // Gets the string value for the custom native ad asset.
        string GetText(string key);

        // Triggers the click event for a custom native ad.
        void PerformClick(string assetName);

        // Triggers the impression event for the custom native ad.
        void RecordImpression();
    }
}
