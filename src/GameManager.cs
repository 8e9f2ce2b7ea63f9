/*
 * Persistent singleton for app-wide services: it tracks whether the no-ads product was bought,
 * owns the AdMob banner, wraps Everyplay recording and playback, and quits the app on Escape.
 * GameStorePurchasingManager's purchase event and Everyplay's ReadyForRecording event are
 * subscribed while it is enabled. The first saves the no-ads flag and destroys the banner, and the
 * second sets the readiness flag that gates every Everyplay call.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GameManager : MonoBehaviour
{
	public static GameManager SharedGameManager {get; private set;}
	
	// Stored Config
	private const string HAS_PURCHASED_NO_ADS_PRODUCT_KEY = "HasPurchasedNoAdsProductKey";

	private bool _isNotificationOff;
	public bool isNotificationOff
	{
		get
		{
			return _isNotificationOff;
		}

		set
		{
			_isNotificationOff = value;
			// The notification setting is kept in plain PlayerPrefs and loaded once in Awake,
			// unlike the no-ads flag, which uses ZPlayerPrefs.
			PlayerPrefs.SetInt("IsNotificationOff", _isNotificationOff ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	private BannerView adMoBannerView;
	private bool isEveryplayReadyForRecording;

	private void Awake()
	{
		if(SharedGameManager == null)
		{
			SharedGameManager = this;
			DontDestroyOnLoad(gameObject);

			_isNotificationOff = PlayerPrefs.GetInt("IsNotificationOff") == 1;
		}
		else if(this != SharedGameManager)
		{
			Destroy(gameObject);
		}
	}

	private void OnEnable()
	{
		GameStorePurchasingManager.OnNoAdsProductPurchased += OnNoAdsProductPurchased;
		Everyplay.ReadyForRecording += OnEveryplayReadyForRecording;
	}

	private void OnDisable()
	{
		GameStorePurchasingManager.OnNoAdsProductPurchased -= OnNoAdsProductPurchased;
		Everyplay.ReadyForRecording -= OnEveryplayReadyForRecording;
	}

	private void Update()
	{
		// On Android the back button arrives as Escape, so it also quits.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
		

	#region PURCHASED_PRODUCT_RELATED_METHODS

	public bool HasPurchasedNoAdsProduct()
	{
		int purchasedNoAdsProduct = ZPlayerPrefs.GetInt(HAS_PURCHASED_NO_ADS_PRODUCT_KEY);
		return purchasedNoAdsProduct < 1 ? false : true;
	}

	#endregion PURCHASED_PRODUCT_RELATED_METHODS


	#region ADMOB_RELATED_METHODS

	public void SetupAdMobBanner()
	{
		// No banner is created after the no-ads purchase, which leaves the field null so that
		// ShowAdMobBanner and HideAdMobBanner do nothing.
		if(!HasPurchasedNoAdsProduct())
		{
			string adMobBannerAdUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
			adMoBannerView = new BannerView(adMobBannerAdUnitId, AdSize.Banner, AdPosition.Top);
			
			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			
			// Load the banner with the request.
			adMoBannerView.LoadAd(request);
		}
	}

	public void ShowAdMobBanner()
	{
		if(adMoBannerView != null)
		{
			adMoBannerView.Show();
		}
	}

	public void HideAdMobBanner()
	{
		if(adMoBannerView != null)
		{
			adMoBannerView.Hide();
		}
	}

	private void OnNoAdsProductPurchased()
	{
		ZPlayerPrefs.SetInt(HAS_PURCHASED_NO_ADS_PRODUCT_KEY, 1);
		ZPlayerPrefs.Save();
		
		// The field is cleared after destroying the banner so that later show and hide calls skip
		// it.
		if(adMoBannerView != null)
		{
			adMoBannerView.Destroy();
			adMoBannerView = null;
		}
	}

	#endregion ADMOB_RELATED_METHODS


	#region EVERYPLAY_RELATED_METHODS

	private void OnEveryplayReadyForRecording(bool enabled)
	{
		// Stores what Everyplay reports; IsEveryplaySupported and the recording methods read this
		// flag, so they do nothing until the event fires with true.
		isEveryplayReadyForRecording = enabled;

		Debug.Log("Everyplay " + enabled);
	}

	public bool IsEveryplaySupported()
	{
		return isEveryplayReadyForRecording;
	}

	public void StartRecordingEveryplayVideo()
	{
		if (isEveryplayReadyForRecording) 
		{
			Everyplay.StartRecording();
		}
	}

	public void PauseRecordingEveryplayVideo ()
	{
		// Pause and stop act only while recording, and resume only while paused.
		if (isEveryplayReadyForRecording && Everyplay.IsRecording()) 
		{
			Everyplay.PauseRecording();
		}
	}

	public void ResumeRecordingEveryplayVideo ()
	{
		if (isEveryplayReadyForRecording && Everyplay.IsPaused()) 
		{
			Everyplay.ResumeRecording();
		}
	}
	
	public void StopRecordingEveryplayVideo()
	{
		if (isEveryplayReadyForRecording && Everyplay.IsRecording()) 
		{
			Everyplay.StopRecording();
		}
	}

	public void PlayLastEveryplayVideo()
	{
		if (isEveryplayReadyForRecording) 
		{
			Everyplay.PlayLastRecording();
		}
	}

	#endregion EVERYPLAY_RELATED_METHODS
}
