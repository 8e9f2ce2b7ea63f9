namespace GoogleMobileAds.Api
{
    /// <summary>
    /// This interface defines the result of a completed in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        #region Properties

        /// <summary>
        /// Gets the unique identifying string for a purchasable in-app item.
        /// </summary>
        string ProductId { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Completes the purchase of the item.
        /// </summary>
        void FinishPurchase();

        #endregion
    }
}
