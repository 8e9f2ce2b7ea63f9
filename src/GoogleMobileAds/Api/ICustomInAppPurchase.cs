namespace GoogleMobileAds.Api
{
    // This interface defines a custom in-app purchase (IAP) as defined by the Google AdMob API.
    public interface ICustomInAppPurchase
    {
        #region Properties

        // Gets the identifying string for a purchasable in-app item.
        string ProductId { get; }

        #endregion

        #region Methods

        // Records the outcome of the in-app purchase transaction.
        void RecordResolution(PurchaseResolutionType resolution);

        #endregion
    }
}
