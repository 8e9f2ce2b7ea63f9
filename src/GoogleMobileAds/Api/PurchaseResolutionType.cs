namespace GoogleMobileAds.Api
{
    // Used for recording what in-app purchase (IAP) buying pattern has been achieved for a product.
    public enum PurchaseResolutionType
    {
        // Product purchase failed.
        Failure,

        // Product was successfully purchased by the user.
        Success,

        // Product purchase was cancelled by the user.
        Cancelled,

        // Product ID is invalid.
        InvalidProduct
    }
}
