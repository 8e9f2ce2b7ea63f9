/*
 * Opens a coin shop and passes buy taps to the shared purchasing manager by product id. On close
 * it hides itself, raising OnCanvasClosed only if the last ShowCanvas call passed true.
 */
using UnityEngine;

public class CoinStoreCanvasController : MonoBehaviour {

  private bool eventsEnabled;

  public delegate void OnCanvasClosedDelegate();
  public static event OnCanvasClosedDelegate OnCanvasClosed;

  #region Public Methods
  public void ShowCanvas(bool enableEvents) {
    eventsEnabled = enableEvents;
    gameObject.SetActive(true);
  }

  public void BuyButtonTapped(string productId) {
    GameStorePurchasingManager.SharedGameStorePurchasingManager.BuyProduct(productId);
  }

  public void CloseButtonTapped() {
    HideCanvas();
  }
  #endregion

  #region Helpers
  private void HideCanvas() {
    gameObject.SetActive(false);
    if (eventsEnabled && OnCanvasClosed != null) {
      OnCanvasClosed();
    }
  }
  #endregion
}
