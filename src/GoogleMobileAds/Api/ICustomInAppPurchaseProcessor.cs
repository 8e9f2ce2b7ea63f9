namespace GoogleMobileAds.Api
{
    // This interface defines an object that processes custom in-app purchases.
    public interface ICustomInAppPurchaseProcessor
    {
        // Processes a generic in-app purchase receipt.
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
