namespace GoogleMobileAds.Api
{
    // Specifies which native ads to request.
    public enum NativeAdType
    {
        // Specifies custom template ads.
        CustomTemplate
    }
}
