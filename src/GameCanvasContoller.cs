/*
 * Drives the main game screen's buttons and overlays: tapping fight, feed or fetch asks the
 * PetAnimationController to play a named animation, feeding costs one coin and otherwise opens an
 * alert that leads to the coin store or a rewarded ad, and the record button runs an Everyplay
 * capture with an on-screen countdown. Static events from the pet animator, the settings, coin
 * store, alert and video-processing canvases and the economy manager are subscribed while the
 * component is enabled. Their handlers show or hide buttons, toggle pet interaction and the AdMob
 * banner, and refresh the coin label. Pet interaction is switched off when an overlay opens and
 * switched back on by that overlay's closed event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

public class GameCanvasContoller : MonoBehaviour {

	[SerializeField] private PetAnimationController petAnimationController;

	[SerializeField] private Button fightButton;
	[SerializeField] private Button feedButton;
	[SerializeField] private Button fetchButton;
	private Button videoRecoderButton;
	[SerializeField] private Text videoRecoderButtonText;
	[SerializeField] private Sprite startVideoRecoderSprite;
	[SerializeField] private Sprite stopVideoRecoderSprite;
	[SerializeField] private Button infoButton;
	[SerializeField] private Button otherTalkingPetButton;

	private Image availableCoinsBackgroundImage;
	[SerializeField] private Text availableCoinsText;

	[SerializeField] private Canvas settingsCanvas;
	private SettingsCanvasController settingsCanvasController;

	[SerializeField] private Canvas coinStoreCanvas;
	private CoinStoreCanvasController coinStoreCanvasController;

	[SerializeField] private Canvas alertCanvas;
	private AlertCanvasController alertCanvasController;

	[SerializeField] private Canvas videoProcessingCanvas;
	private VideoProcessingCanvasController videoProcessingCanvasController;

	[SerializeField] private int maxAllowedVideoRecordingDuration;
	[SerializeField] private int coinsToBeGiveForWatchingAdvertisement;
	
	private void Awake () {

		// The record button is found as the parent of its countdown text, and it stays hidden
		// until Start learns whether Everyplay can record.
		videoRecoderButton = videoRecoderButtonText.transform.parent.gameObject.GetComponent<Button>();
		videoRecoderButton.gameObject.SetActive(false);

		settingsCanvasController = settingsCanvas.GetComponent<SettingsCanvasController>();
		coinStoreCanvasController = coinStoreCanvas.GetComponent<CoinStoreCanvasController>();
		alertCanvasController = alertCanvas.GetComponent<AlertCanvasController>();
		videoProcessingCanvasController = videoProcessingCanvas.GetComponent<VideoProcessingCanvasController>();

		// The coin label's background is hidden and shown around the intro animation; the label is
		// filled right away, so GameEconomyManager.SharedGameEconomyManager must already exist
		// when this Awake runs.
		availableCoinsBackgroundImage = availableCoinsText.transform.parent.gameObject.GetComponent<Image>();
		ShowAvailableCoinsCount();
	}
	
	private void Start () {
		// The flag comes only from Everyplay's ReadyForRecording event, so the button stays hidden
		// if that event has not yet reported true; OnIntroAnimationEnded checks again.
		if(GameManager.SharedGameManager.IsEveryplaySupported())
		{
			videoRecoderButton.gameObject.SetActive(true);	
		}
	}

	#region EVENT_HANDLING

	/// <summary>
	/// All these events are static, so each handler must be removed in OnDisable, or a disabled or
	/// destroyed canvas would still be called.
	/// </summary>
	private void OnEnable()
	{
		PetAnimationController.OnStartingAnimationWithTouchEnabled += OnStartingAnimationWithTouchEnabled;
		PetAnimationController.OnStartingAnimationWithTouchDisabled += OnStartingAnimationWithTouchDisabled;
		PetAnimationController.OnIntroAnimationStarted += OnIntroAnimationStarted;
		PetAnimationController.OnIntroAnimationEnded += OnIntroAnimationEnded;
		CoinStoreCanvasController.OnCanvasClosed += OnCoinStoreCanvasClosed;
		SettingsCanvasController.OnCanvasClosed += OnSettingsCanvasClosed;
		AlertCanvasController.OnAlertOptionOneSelected += OnAlertOptionOneSelected;
		AlertCanvasController.OnAlertOptionTwoSelected += OnAlertOptionTwoSelected;
		AlertCanvasController.OnCanvasClosed += OnAlertCanvasClosed;
		VideoProcessingCanvasController.OnCanvasClosed += OnVideoProcessingCanvasClosed;
		GameEconomyManager.OnCoinBalanceChanged += OnCoinBalanceChanged;	
	}

	private void OnDisable()
	{
		PetAnimationController.OnStartingAnimationWithTouchEnabled -= OnStartingAnimationWithTouchEnabled;
		PetAnimationController.OnStartingAnimationWithTouchDisabled -= OnStartingAnimationWithTouchDisabled;
		PetAnimationController.OnIntroAnimationStarted -= OnIntroAnimationStarted;
		PetAnimationController.OnIntroAnimationEnded -= OnIntroAnimationEnded;
		CoinStoreCanvasController.OnCanvasClosed -= OnCoinStoreCanvasClosed;
		SettingsCanvasController.OnCanvasClosed -= OnSettingsCanvasClosed;
		AlertCanvasController.OnAlertOptionOneSelected -= OnAlertOptionOneSelected;
		AlertCanvasController.OnAlertOptionTwoSelected -= OnAlertOptionTwoSelected;
		AlertCanvasController.OnCanvasClosed -= OnAlertCanvasClosed;
		VideoProcessingCanvasController.OnCanvasClosed -= OnVideoProcessingCanvasClosed;
		GameEconomyManager.OnCoinBalanceChanged -= OnCoinBalanceChanged;	
	}

	#endregion EVENT_HANDLING
	
	#region PUBLIC_METHODS

	public void FightButtonTapped(string petAnimationName)
	{
		PetAnimationButtonTapped(petAnimationName);
	}

	public void FeedButtonTapped(string petAnimationName)
	{
		// Feeding costs one coin: with a balance of 3 the pet is fed and the balance drops to 2,
		// and OnCoinBalanceChanged then updates the label.
		if(GameEconomyManager.SharedGameEconomyManager.GetCurrentCoinBalance() > 0)
		{
			GameEconomyManager.SharedGameEconomyManager.RemoveCoins(1);
			PetAnimationButtonTapped(petAnimationName);
		}
		else
		{
			// With no coins the pet is blocked until the alert closes; the two-option alert is
			// offered only when an ad is ready, and its second option shows that ad in
			// OnAlertOptionTwoSelected.
			petAnimationController.SetIsInteractable(false);
			if(Advertisement.IsReady())
			{
				alertCanvasController.ShowDoubleOptionCanvas();
			}
			else
			{
				alertCanvasController.ShowSingleOptionCanvas();	
			}
		}
	}
	
	public void FetchButtonTapped(string petAnimationName)
	{
		PetAnimationButtonTapped(petAnimationName);
	}

	private void PetAnimationButtonTapped(string petAnimationName)
	{
		petAnimationController.ShowPetAnimation(petAnimationName);
	}

	public void VideoRecoderButtonTapped()
	{
		if(Everyplay.IsRecording())
		{
			// Stopping by name works only because the countdown was started with the string
			// overload; halting it here keeps StopVideoRecoding from running a second time when
			// the countdown runs out.
			StopCoroutine("StartVideoRecorningCountDown");
			StartCoroutine(StopVideoRecoding());
		}	
		else
		{
			infoButton.gameObject.SetActive(false);
			otherTalkingPetButton.gameObject.SetActive(false);

			// The button switches to the stop icon and shows the full duration before the first
			// countdown tick; the info and other-pet buttons stay hidden until
			// PlayLastEveryplayVideo restores them.
			videoRecoderButton.image.sprite = stopVideoRecoderSprite;
			videoRecoderButtonText.text = maxAllowedVideoRecordingDuration.ToString();
			videoRecoderButtonText.gameObject.SetActive(true);

			GameManager.SharedGameManager.StartRecordingEveryplayVideo();
			StartCoroutine("StartVideoRecorningCountDown");
		}
	}

	IEnumerator StartVideoRecorningCountDown()
	{
		int videoRecorderTimeRemaining = maxAllowedVideoRecordingDuration;
		// Counts down to zero inclusive: with a duration of 3 the label reads 3, 2, 1, 0 one
		// second apart, so recording stops after about 4 seconds.
		while(videoRecorderTimeRemaining >= 0)
		{
			videoRecoderButtonText.text = videoRecorderTimeRemaining.ToString();
			yield return new WaitForSeconds(1);
			videoRecorderTimeRemaining--;
		}
		StartCoroutine(StopVideoRecoding());
	}

	IEnumerator StopVideoRecoding()
	{
		// The button is locked and the pet blocked while the recording is finalized behind the
		// processing canvas; PlayLastEveryplayVideo undoes the button lock.
		videoRecoderButton.interactable = false;
		videoRecoderButtonText.gameObject.SetActive(false);

		GameManager.SharedGameManager.StopRecordingEveryplayVideo();
		petAnimationController.SetIsInteractable(false);
		videoProcessingCanvasController.ShowCanvas();

		yield return new WaitForSeconds(1);
		// After a one-second wait, buyers of the no-ads product go straight to playback; others
		// first see a "video" ad when one is ready, and playback then follows from the ad
		// callback.
		if(GameManager.SharedGameManager.HasPurchasedNoAdsProduct())
		{
			StartCoroutine(PlayLastEveryplayVideo());
		}
		else if(Advertisement.IsReady("video"))
		{
			ShowOptions videoRecordingAdvertisementShowOptions = new ShowOptions
			{
				resultCallback = HandleNormalAdvertisementShowResult
			};
			Advertisement.Show("video", videoRecordingAdvertisementShowOptions);
		}
		else
		{
			StartCoroutine(PlayLastEveryplayVideo());
		}
	}

	IEnumerator PlayLastEveryplayVideo()
	{
		GameManager.SharedGameManager.PlayLastEveryplayVideo();
		// A short wait after playback starts, before the screen is restored and the processing
		// canvas is closed.
		yield return new WaitForSeconds(0.2f);
		
		videoRecoderButton.image.sprite = startVideoRecoderSprite;
		videoRecoderButton.interactable = true;
		
		infoButton.gameObject.SetActive(true);
		otherTalkingPetButton.gameObject.SetActive(true);
		
		videoProcessingCanvasController.CloseCanvas();
	}

	public void InfoButtonTapped()
	{
		petAnimationController.SetIsInteractable(false);
		settingsCanvasController.ShowCanvas();
		GameManager.SharedGameManager.HideAdMobBanner();
	}

	public void OtherTalkingPetButtonTapped()
	{
		string linkForGetTalkingyou = "http://play.google.com/store/apps/details?id=com.solvanor.talkinggreatwhite.free";
		Application.OpenURL(linkForGetTalkingyou);
	}

	#endregion PUBLIC_METHODS


	#region EVENT_HANDLER_METHODS

	/// <summary>
	/// Hides the coin label, side buttons, record button and banner for the length of the intro;
	/// OnIntroAnimationEnded brings them back, showing the record button only if Everyplay is
	/// ready.
	/// </summary>
	private void OnIntroAnimationStarted()
	{
		availableCoinsBackgroundImage.gameObject.SetActive(false);
		otherTalkingPetButton.gameObject.SetActive(false);
		infoButton.gameObject.SetActive(false);
		videoRecoderButton.gameObject.SetActive(false);
		GameManager.SharedGameManager.HideAdMobBanner();
	}

	private void OnIntroAnimationEnded()
	{
		availableCoinsBackgroundImage.gameObject.SetActive(true);
		otherTalkingPetButton.gameObject.SetActive(true);
		infoButton.gameObject.SetActive(true);
		if(GameManager.SharedGameManager.IsEveryplaySupported())
		{
			videoRecoderButton.gameObject.SetActive(true);	
		}
		GameManager.SharedGameManager.ShowAdMobBanner();
	}

	/// <summary>
	/// The pet animator reports whether its next animation accepts touches, and the fight, feed and
	/// fetch buttons are shown or hidden to match.
	/// </summary>
	private void OnStartingAnimationWithTouchEnabled()
	{
		TogglePetAnimationButtons(true);
	}

	private void OnStartingAnimationWithTouchDisabled()
	{
		TogglePetAnimationButtons(false);
	}

	private void TogglePetAnimationButtons(bool enabled)
	{
		fightButton.gameObject.SetActive(enabled);
		feedButton.gameObject.SetActive(enabled);
		fetchButton.gameObject.SetActive(enabled);
	}

	Color GetColorWithTransparency(Color color, float transparency)
	{
		color.a = transparency;
		return color;
	}

	/// <summary>
	/// Closing the coin store or settings re-enables the pet and brings back the banner that was
	/// hidden when they opened; closing the alert or video-processing canvas re-enables only the
	/// pet.
	/// </summary>
	private void OnCoinStoreCanvasClosed()
	{
		petAnimationController.SetIsInteractable(true);
		GameManager.SharedGameManager.ShowAdMobBanner();
	}

	private void OnSettingsCanvasClosed()
	{
		petAnimationController.SetIsInteractable(true);
		GameManager.SharedGameManager.ShowAdMobBanner();
	}

	private void OnAlertOptionOneSelected()
	{
		// Option one leads from the no-coins alert into the coin store with its events enabled.
		petAnimationController.SetIsInteractable(false);
		coinStoreCanvasController.ShowCanvas(true);
		GameManager.SharedGameManager.HideAdMobBanner();
	}

	private void OnAlertOptionTwoSelected()
	{
		// Uses the "rewardedVideo" placement when it is ready, otherwise the default placement via
		// null; if no ad is ready at all, nothing is shown.
		if(Advertisement.IsReady())
		{
			ShowOptions earnCoinsAdvertisementShowOptions = new ShowOptions
			{
				resultCallback = HandleEarnCoinsAdvertisementShowResult
			};
			if(Advertisement.IsReady("rewardedVideo")) 
			{
				Advertisement.Show("rewardedVideo", earnCoinsAdvertisementShowOptions);
			} 
			else 
			{
				Advertisement.Show(null, earnCoinsAdvertisementShowOptions);
			}
		}
	}

	private void OnAlertCanvasClosed()
	{
		petAnimationController.SetIsInteractable(true);
	}

	private void OnVideoProcessingCanvasClosed()
	{
		petAnimationController.SetIsInteractable(true);
	}

	#endregion EVENT_HANDLER_METHODS


	#region ADVERTISEMENT_RELATED_METHODS

	private void HandleNormalAdvertisementShowResult(ShowResult result)
	{
		// The show result is ignored: a finished, skipped or failed ad all lead to playback, one
		// second after the ad returns.
		StartCoroutine(ShowLastEveryplayVideoAfterUnityAdvertisement());
	}

	IEnumerator ShowLastEveryplayVideoAfterUnityAdvertisement()
	{
		yield return new WaitForSeconds(1);
		StartCoroutine(PlayLastEveryplayVideo());
	}

	private void HandleEarnCoinsAdvertisementShowResult(ShowResult result)
	{
		// Coins are granted only for a finished ad; a skipped or failed ad gives nothing.
		if(result == ShowResult.Finished)
		{
			GameEconomyManager.SharedGameEconomyManager.AddCoins(coinsToBeGiveForWatchingAdvertisement);	
		}
	}

	#endregion ADVERTISEMENT_RELATED_METHODS


	#region COIN_COUNT_RELATED_METHODS

	public void ShowCoinStoreCanvas(bool enableEvents)
	{
		coinStoreCanvasController.ShowCanvas(enableEvents);
	}

	private void OnCoinBalanceChanged()
	{
		ShowAvailableCoinsCount();
	}

	private void ShowAvailableCoinsCount()
	{
		// "N0" formats with group separators and no decimals in the current culture, so 1234
		// becomes "1,234" under an English culture.
		availableCoinsText.text = GameEconomyManager.SharedGameEconomyManager.GetCurrentCoinBalance().ToString("N0");
	}

	#endregion COIN_COUNT_RELATED_METHODS
}
