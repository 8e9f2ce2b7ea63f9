/*
 * Shows a pop-up in a one- or two-option layout and, when a button is tapped, hides it and raises
 * a static event naming the choice. Every path goes through HideCanvas, so OnCanvasClosed always
 * fires before the option or cancel event. Because the events are static, listeners hear every
 * instance and stay attached until they unsubscribe.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertCanvasController : MonoBehaviour {

  [SerializeField] private Button optionTwoButton;
  [SerializeField] private Button cancelButton;
  [SerializeField] private Button closeButton;

  #region Public Methods
  #region Show Methods
  /// <summary>
  /// Hides option two and the close button and shows cancel; the option one button is not touched
  /// here.
  /// </summary>
  public void ShowSingleOptionCanvas() {
    gameObject.SetActive(true);
    optionTwoButton.gameObject.SetActive(false);
    cancelButton.gameObject.SetActive(true);
    closeButton.gameObject.SetActive(false);
  }

  /// <summary>
  /// The reverse layout: option two and close are shown, and cancel is hidden.
  /// </summary>
  public void ShowDoubleOptionCanvas() {
    gameObject.SetActive(true);
    optionTwoButton.gameObject.SetActive(true);
    cancelButton.gameObject.SetActive(false);
    closeButton.gameObject.SetActive(true);
  }
  #endregion

  /// <summary>
  /// Raises only OnCanvasClosed, with no choice event.
  /// </summary>
  public void CloseCanvas() {
    HideCanvas();
  }

  #region Button Methods
  /// <summary>
  /// Callback sent to when the option one button is tapped.
  /// </summary>
  public void OptionOneButtonTapped() {
    HideCanvas();

    // Raising an event with no subscribers would throw, hence the null check.
    if (OnAlertOptionOneSelected != null) {
      OnAlertOptionOneSelected();
    }
  }

  /// <summary>
  /// Callback sent to when the option two button is tapped.
  /// </summary>
  public void OptionTwoButtonTapped() {
    HideCanvas();

    if (OnAlertOptionTwoSelected != null) {
      OnAlertOptionTwoSelected();
    }
  }

  /// <summary>
  /// Callback sent to when the cancel button is tapped.
  /// </summary>
  public void CancelButtonTapped() {
    HandleCanvasDismissal();
  }

  /// <summary>
  /// Callback sent to when the close button is tapped.
  /// </summary>
  public void CloseButtonTapped() {
    HandleCanvasDismissal();
  }

  /// <summary>
  /// Cancel and close both end here, so listeners can't tell them apart.
  /// </summary>
  void HandleCanvasDismissal() {
    HideCanvas();

    if (OnAlertCancelSelected != null) {
      OnAlertCancelSelected();
    }
  }
  #endregion
  #endregion

  #region Helpers
  private void HideCanvas() {
    // Deactivating first means OnCanvasClosed listeners already see the alert hidden.
    gameObject.SetActive(false);

    if (OnCanvasClosed != null) {
      OnCanvasClosed();
    }
  }
  #endregion

  #region Events
  public delegate void OnAlertOptionOneSelectedDelegate ();
  public static event OnAlertOptionOneSelectedDelegate OnAlertOptionOneSelected;

  public delegate void OnAlertOptionTwoSelectedDelegate ();
  public static event OnAlertOptionTwoSelectedDelegate OnAlertOptionTwoSelected;

  public delegate void OnAlertCancelSelectedDelegate ();
  public static event OnAlertCancelSelectedDelegate OnAlertCancelSelected;

  public delegate void OnCanvasClosedDelegate ();
  public static event OnCanvasClosedDelegate OnCanvasClosed;
  #endregion
}
