namespace GoogleMobileAds.Api
{
    // This interface defines an object that is used to obtain and process consumable in-app item receipts.
    public interface IDefaultInAppPurchaseProcessor
    {
        #region Properties

        // Returns a base 64 encoded public key for signature verification.
        string AndroidPublicKey { get; }

        #endregion

        #region Methods

        // Returns true if the product with the given SKU can be purchased.
        bool IsValidPurchase(string sku);

        // Processes a completed in-app purchase.
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        #endregion
    }
}
