/*
 * The host's part: the two scenes the Unity project holds, built as the editor would load them,
 * with the Inspector values and button handlers a scene sets. Launch holds GameLoader and its
 * prefabs; Main Scene holds the camera, the canvases and the pet.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The same id is given to GameStorePurchasingManager and passed by the remove-ads button, so
	/// both sides always agree.
	/// </summary>
	public const string NoAdsProductId = "noads";
	/// <summary>
	/// Each id becomes a store product and also a coin-store button of that name. By index, 0 pairs
	/// with 100 coins and 1 with 500.
	/// </summary>
	public static readonly string[] CoinProductIds = { "coins100", "coins500" };

	// The Main Scene objects the host reads: canvases from the bottom one to the top one.
	public static SpriteRenderer Pet { get; private set; }
	public static Text CoinsText { get; private set; }
	/// <summary>
	/// This is null until Main Scene is built, and Look reads that as the launch screen.
	/// </summary>
	public static GameObject[] Canvases { get; private set; }

	/// <summary>
	/// Only the builders are registered here; Engine runs one when a scene of that exact name is
	/// loaded.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Launch", BuildLaunch);
		Engine.RegisterScene("Main Scene", BuildMainScene);
	}

	private static void BuildLaunch()
	{
		// GameLoader is handed the four manager prefabs and its settings at the end, after each
		// prefab exists.
		GameLoader gameLoader = new GameObject("GameLoader").AddComponent<GameLoader>();

		GameObject gameManager = Engine.Prefab("GameManager");
		gameManager.AddComponent<GameManager>();

		GameObject gameEconomyManager = Engine.Prefab("GameEconomyManager");
		Set(gameEconomyManager.AddComponent<GameEconomyManager>(), "numberOfFreeCoinsGivenInitially", 10);

		GameObject storeManager = Engine.Prefab("GameStorePurchasingManager");
		GameStorePurchasingManager store = storeManager.AddComponent<GameStorePurchasingManager>();
		Set(store, "noAdsProductId", NoAdsProductId);
		Set(store, "coinProducts", new[]
		{
			new CoinProductRecord { productId = CoinProductIds[0], numberOfCoins = 100 },
			new CoinProductRecord { productId = CoinProductIds[1], numberOfCoins = 500 },
		});

		GameObject soundManager = Engine.Prefab("SoundManager");
		SoundManager sound = soundManager.AddComponent<SoundManager>();
		// soundSource is a public field, so it is assigned directly rather than through Set.
		sound.soundSource = soundManager.AddComponent<AudioSource>();
		Set(sound, "lowPitchRange", 0.9f);
		Set(sound, "highPitchRange", 1.1f);

		Set(gameLoader, "gameManagerPrefab", gameManager);
		Set(gameLoader, "gameEconomyManagerPrefab", gameEconomyManager);
		Set(gameLoader, "gameStorePurchasingManagerPrefab", storeManager);
		Set(gameLoader, "soundManagerPrefab", soundManager);
		Set(gameLoader, "launchScreenDisplayDuration", 2f);
		Set(gameLoader, "unityAdsIosGameId", "1000001");
		Set(gameLoader, "unityAdsAndroidGameId", "1000002");
	}

	private static void BuildMainScene()
	{
		// Camera.main finds this camera as the first active one.
		new GameObject("Main Camera").AddComponent<Camera>();

		// The game canvas wakes before the pet, so it hears the intro start.
		GameObject gameCanvas = CanvasObject("game", true);
		// Only the game canvas starts active. The others stay hidden, and out of the top-canvas
		// choice, until something activates them.
		GameObject settingsCanvas = CanvasObject("settings", false);
		GameObject coinStoreCanvas = CanvasObject("coin store", false);
		GameObject alertCanvas = CanvasObject("alert", false);
		GameObject videoProcessingCanvas = CanvasObject("video processing", false);
		// The array order is the stacking order: the host takes the last active canvas as the top
		// one. So video processing covers alert, alert covers the coin store, and so on down to
		// the game canvas.
		Canvases = new[] { gameCanvas, settingsCanvas, coinStoreCanvas, alertCanvas, videoProcessingCanvas };

		GameObject pet = new GameObject("Pet");
		Pet = pet.AddComponent<SpriteRenderer>();
		Set(pet.AddComponent<FullscreenSpriteScaler>(), "textureSize", new Vector2(640, 960));
		pet.AddComponent<AudioSource>();
		VoiceRepeater voiceRepeater = pet.AddComponent<VoiceRepeater>();
		PetAnimationController petAnimationController = pet.AddComponent<PetAnimationController>();
		Set(petAnimationController, "maxAllowedFetchingBeforeFeeding", 3);
		Set(petAnimationController, "continuesTouchAnimationThreshold", 3);
		// The controller gets the VoiceRepeater added just above on the same object.
		Set(petAnimationController, "voiceRepeater", voiceRepeater);

		// Game canvas
		GameCanvasContoller game = gameCanvas.AddComponent<GameCanvasContoller>();
		Set(game, "petAnimationController", petAnimationController);
		// Each handler is a lambda capturing this scene's controller, so a tap reaches that
		// controller with the fixed animation name.
		Set(game, "fightButton", AddButton(gameCanvas, "fight", "Fight", () => game.FightButtonTapped("fightAnimation")));
		Set(game, "feedButton", AddButton(gameCanvas, "feed", "Feed", () => game.FeedButtonTapped("feedOneAnimation")));
		Set(game, "fetchButton", AddButton(gameCanvas, "fetch", "Fetch", () => game.FetchButtonTapped("fetchingAnimation")));
		// The record button's label is empty and hidden at once, so Look shows no text for it
		// until that Text is activated.
		Text videoRecoderButtonText = Label(AddButton(gameCanvas, "record", "", game.VideoRecoderButtonTapped));
		videoRecoderButtonText.gameObject.SetActive(false);
		Set(game, "videoRecoderButtonText", videoRecoderButtonText);
		Set(game, "startVideoRecoderSprite", Picture("record"));
		Set(game, "stopVideoRecoderSprite", Picture("stop"));
		Set(game, "infoButton", AddButton(gameCanvas, "info", "Info", game.InfoButtonTapped));
		Set(game, "otherTalkingPetButton", AddButton(gameCanvas, "other", "Other Pet", game.OtherTalkingPetButtonTapped));
		// The coins label sits under an Image background on the game canvas, so the host's coins
		// line depends on that background being active as well.
		GameObject coinsBackground = Child(gameCanvas, "coins");
		coinsBackground.AddComponent<Image>();
		CoinsText = Child(coinsBackground, "coins label").AddComponent<Text>();
		Set(game, "availableCoinsText", CoinsText);
		// The game controller receives the other canvases' Canvas components, not their objects.
		Set(game, "settingsCanvas", settingsCanvas.GetComponent<Canvas>());
		Set(game, "coinStoreCanvas", coinStoreCanvas.GetComponent<Canvas>());
		Set(game, "alertCanvas", alertCanvas.GetComponent<Canvas>());
		Set(game, "videoProcessingCanvas", videoProcessingCanvas.GetComponent<Canvas>());
		Set(game, "maxAllowedVideoRecordingDuration", 10);
		Set(game, "coinsToBeGiveForWatchingAdvertisement", 5);

		// Settings canvas: the remove-ads and restore labels sit two levels under their buttons
		SettingsCanvasController settings = settingsCanvas.AddComponent<SettingsCanvasController>();
		Set(settings, "toggleNotificatonsButtonText", Label(AddButton(settingsCanvas, "notifications", "ON", settings.ToggleNotificatonsButtonTapped)));
		// With labelInFrame true, the Text hangs under a frame child of the button instead of
		// directly under it.
		Button removeAds = AddButton(settingsCanvas, "removeads", "Remove Ads", () => settings.RemoveAdsButtonTapped(NoAdsProductId), true);
		Set(settings, "removeAdsButtonImage", removeAds.image);
		Set(settings, "removeAdsButtonText", Label(removeAds));
		Set(settings, "removeAdsButtonDisabledSprite", Picture("remove ads disabled"));
		Button restore = AddButton(settingsCanvas, "restore", "Restore", settings.RestoreInAppPurchasesButtonTapped, true);
		Set(settings, "restoreInAppPurchasesButtonImage", restore.image);
		Set(settings, "restoreInAppPurchasesButtonText", Label(restore));
		Set(settings, "restoreInAppPurchasesButtonDisabledSprite", Picture("restore disabled"));
		Set(settings, "buttonDisabledColor", Color.grey);
		Set(settings, "gameCanvasContoller", game);
		// These three buttons are not handed to the controller; only their click handlers tie them
		// to it.
		AddButton(settingsCanvas, "coins", "Coins", settings.CoinStoreButtonTapped);
		AddButton(settingsCanvas, "moregames", "More Games", settings.MoreGamesButtonTapped);
		AddButton(settingsCanvas, "close", "X", settings.CloseButtonTapped);

		// Coin store canvas
		CoinStoreCanvasController coinStore = coinStoreCanvas.AddComponent<CoinStoreCanvasController>();
		// A foreach variable is fresh on each pass, so each lambda buys its own product id rather
		// than the last one.
		foreach (string productId in CoinProductIds)
			AddButton(coinStoreCanvas, productId, "Buy " + productId, () => coinStore.BuyButtonTapped(productId));
		// Settings, coin store and alert each have a button named close. Tap only searches the top
		// active canvas, so "tap close" reaches the one on top.
		AddButton(coinStoreCanvas, "close", "X", coinStore.CloseButtonTapped);

		// Alert canvas
		AlertCanvasController alert = alertCanvas.AddComponent<AlertCanvasController>();
		// Option one is the only alert button not given to the controller as a field.
		AddButton(alertCanvas, "one", "Get Coins", alert.OptionOneButtonTapped);
		Set(alert, "optionTwoButton", AddButton(alertCanvas, "two", "Watch Video", alert.OptionTwoButtonTapped));
		Set(alert, "cancelButton", AddButton(alertCanvas, "cancel", "Cancel", alert.CancelButtonTapped));
		Set(alert, "closeButton", AddButton(alertCanvas, "close", "X", alert.CloseButtonTapped));

		// Video processing canvas
		VideoProcessingCanvasController videoProcessing = videoProcessingCanvas.AddComponent<VideoProcessingCanvasController>();
		GameObject loadingCircle = Child(videoProcessingCanvas, "loading circle");
		loadingCircle.AddComponent<Image>();
		// Look finds this same RectTransform by the name loading circle and prints its angle.
		Set(videoProcessing, "loadingCircleImageRectTransform", (RectTransform)loadingCircle.transform);
		Set(videoProcessing, "loadingCircleImageRotatingSpeed", 180f);
	}

	private static GameObject CanvasObject(string name, bool active)
	{
		GameObject canvas = new GameObject(name);
		canvas.AddComponent<Canvas>();
		canvas.SetActive(active);
		return canvas;
	}

	/// <summary>
	/// The child is parented through transform.parent, so its activeInHierarchy follows the
	/// parent's state.
	/// </summary>
	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// For "removeads" with labelInFrame, the tree is removeads (Image, Button) → removeads frame →
	/// removeads label (Text "Remove Ads"). Without it, the label is a direct child. The button
	/// object keeps the given name, which tap and look match.
	/// </summary>
	private static Button AddButton(GameObject canvas, string name, string label, Action onClick, bool labelInFrame = false)
	{
		GameObject buttonObject = Child(canvas, name);
		buttonObject.AddComponent<Image>();
		Button button = buttonObject.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		GameObject labelParent = labelInFrame ? Child(buttonObject, name + " frame") : buttonObject;
		Child(labelParent, name + " label").AddComponent<Text>().text = label;
		return button;
	}

	/// <summary>
	/// Returns the first Text that FindAll yields for the button, or null if there is none.
	/// </summary>
	public static Text Label(Button button) => Engine.FindAll<Text>(button.gameObject).FirstOrDefault();

	/// <summary>
	/// Builds a one-pixel sprite that carries only the given name.
	/// </summary>
	private static Sprite Picture(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.ETC_RGB4, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
		sprite.name = name;
		return sprite;
	}

	/// <summary>
	/// Finds an instance field, public or private, by its exact name and writes the value as the
	/// Inspector would. A name that matches no field makes GetField return null, and the call then
	/// throws.
	/// </summary>
	private static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
