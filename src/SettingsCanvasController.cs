/*
 * Drives the settings screen: it mirrors the notification flag held by GameManager, starts
 * purchases and restores through GameStorePurchasingManager, and opens the coin store or an
 * external store page. The remove-ads button is greyed out when the canvas is enabled and a no-ads
 * purchase already exists, or when the purchase manager raises its no-ads event while the canvas
 * is active. Closing deactivates the object, which drops that subscription, and then raises the
 * static OnCanvasClosed event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

//handles the behaviour of Setting Canvas
public class SettingsCanvasController : MonoBehaviour
{
    //delegate for events
    public delegate void OnCanvasClosedDelegate();
    /// <summary>
    /// Static, so listeners subscribe without a reference to the canvas; it fires after the object
    /// has already been deactivated.
    /// </summary>
    public static event OnCanvasClosedDelegate OnCanvasClosed;

    //reference to the notifications button text
    [SerializeField]
    Text toggleNotificatonsButtonText;

    //reference to the remove ads button's image
    [SerializeField]
    Image removeAdsButtonImage;

    //reference to the remove ads button's text
    [SerializeField]
    Text removeAdsButtonText;

    //reference to the remove ads button's disabled sprite
    [SerializeField]
    Sprite removeAdsButtonDisabledSprite;

    /// <summary>
    /// Found at runtime in Awake rather than assigned in the Inspector.
    /// </summary>
    Button removeAdsButton;

    //reference to the restore in-app purchases button's image
    [SerializeField]
    Image restoreInAppPurchasesButtonImage;

    //reference to the restore in-app purchases button's text
    [SerializeField]
    Text restoreInAppPurchasesButtonText;

    //reference to the restore in-app purchases button's disabled sprite
    [SerializeField]
    Sprite restoreInAppPurchasesButtonDisabledSprite;

    Button restoreInAppPurchasesButton;

    [SerializeField]
    Color buttonDisabledColor;

    //reference to the GameCanvasController
    [SerializeField]
    GameCanvasContoller gameCanvasContoller;

    /// <summary>
    /// Each button is taken as the grandparent of its label, so the label must stay nested exactly
    /// two levels under the Button or GetComponent returns null. Restore is disabled on every
    /// platform except iOS and Android players, the editor included.
    /// </summary>
    void Awake()
    {
        //get the remove ads button
        removeAdsButton = removeAdsButtonText.rectTransform.parent.parent.GetComponent<Button>();
        //get the restore in-app purchases button
        restoreInAppPurchasesButton = restoreInAppPurchasesButtonText.rectTransform.parent.parent.GetComponent<Button>();
        //set the notifications button text
        toggleNotificatonsButtonText.text = GameManager.SharedGameManager.isNotificationOff ? "OFF" : "ON";

        //disable the restore in-app purchases button if not running on Android and iOS platform
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            restoreInAppPurchasesButton.interactable = false;
            restoreInAppPurchasesButtonText.color = buttonDisabledColor;
            restoreInAppPurchasesButtonImage.sprite = restoreInAppPurchasesButtonDisabledSprite;
        }


    }

    /// <summary>
    /// Runs on every show, so a purchase completed while the canvas was hidden is reflected the
    /// next time it opens.
    /// </summary>
    void OnEnable()
    {
        //subscribe to the event
        GameStorePurchasingManager.OnNoAdsProductPurchased += OnNoAdsProductPurchased;

        //disable the remove ads button if the no ads product has been bought before
        if(GameManager.SharedGameManager.HasPurchasedNoAdsProduct())
        {
            DisableRemoveAdsButton();
        }
    }

    /// <summary>
    /// Pairs with OnEnable so repeated show and hide cycles leave at most one handler on the static
    /// event.
    /// </summary>
    void OnDisable()
    {
        //unsubscribe from the event
        GameStorePurchasingManager.OnNoAdsProductPurchased -= OnNoAdsProductPurchased;
    }

    //show this canvas
    public void ShowCanvas()
    {
        this.gameObject.SetActive(true);
    }

    //called when the toggle notifications button is tapped
    public void ToggleNotificatonsButtonTapped()
    {
        // Flips the flag held by GameManager; the label below is rebuilt from that flag rather
        // than tracked locally.
        GameManager.SharedGameManager.isNotificationOff = !GameManager.SharedGameManager.isNotificationOff;

        //update the notifications button text
        toggleNotificatonsButtonText.text = GameManager.SharedGameManager.isNotificationOff ? "OFF" : "ON";
    }

    //called when the Remove Ads button is tapped
    public void RemoveAdsButtonTapped(string productId)
    {
        // Only requests the purchase; the button is greyed out later, when the purchase manager
        // raises its no-ads event.
        GameStorePurchasingManager.SharedGameStorePurchasingManager.BuyProduct(productId);
    }

    //called when the RESTORE button is tapped
    public void RestoreInAppPurchasesButtonTapped()
    {
        GameStorePurchasingManager.SharedGameStorePurchasingManager.RestorePurchases();
    }

    //called when the COINS button is tapped
    public void CoinStoreButtonTapped()
    {
        this.gameCanvasContoller.ShowCoinStoreCanvas(false);
    }

    //called when the MORE GAMES button is tapped
    public void MoreGamesButtonTapped()
    {
        string url = "https://play.google.com/store/apps/developer?id=GARTAREX";
        // Hands the fixed address to the platform, which opens it outside the app.
        Application.OpenURL(url);
    }

    //called when the close button is tapped
    public void CloseButtonTapped()
    {
        HideCanvas();
    }

    //hide the canvas
    void HideCanvas()
    {
        // Deactivating first runs OnDisable, so the purchase handler is removed before listeners
        // of OnCanvasClosed react.
        this.gameObject.SetActive(false);

        //trigger the event
        if (OnCanvasClosed != null)
            OnCanvasClosed();
    }

    //called when no ads product has been purchased
    void OnNoAdsProductPurchased()
    {
        DisableRemoveAdsButton();
    }

    //disable the remove ads button
    void DisableRemoveAdsButton()
    {
        // Sets absolute values, so running it from both OnEnable and the purchase event gives the
        // same result.
        removeAdsButton.interactable = false;
        removeAdsButtonText.color = buttonDisabledColor;
        removeAdsButtonText.text = "Ads Removed";
        removeAdsButtonImage.sprite = removeAdsButtonDisabledSprite;
    }

}
