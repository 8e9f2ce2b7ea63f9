using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour {

	// Inspector variables
	[SerializeField] private GameObject gameManagerPrefab;
	[SerializeField] private GameObject gameEconomyManagerPrefab;
	[SerializeField] private GameObject gameStorePurchasingManagerPrefab;
	[SerializeField] private GameObject soundManagerPrefab;
	[SerializeField] private float launchScreenDisplayDuration;
	[SerializeField] private string unityAdsIosGameId;
	[SerializeField] private string unityAdsAndroidGameId;
	
	IEnumerator Start () {

		ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

		// Setup Notifications
		SetupNotifications();

		// Instantiate Game Store Purchasing Manager
		if(gameStorePurchasingManagerPrefab && GameStorePurchasingManager.SharedGameStorePurchasingManager == null)
		{
			Instantiate(gameStorePurchasingManagerPrefab);
		}

		// Instantiate Sound Manager
		if(soundManagerPrefab != null && SoundManager.SharedSoundManager == null)
		{
			Instantiate(soundManagerPrefab);
		}

		// Instantiate GameEconomyManager
		if(gameEconomyManagerPrefab && GameEconomyManager.SharedGameEconomyManager == null)
		{
			Instantiate(gameEconomyManagerPrefab);
		}

		// Wait until the GameEconomy Manager is ready
		while(GameEconomyManager.SharedGameEconomyManager == null)
		{
			yield return null;
		}

		while(!(GameEconomyManager.SharedGameEconomyManager.gameObject.activeInHierarchy))
		{
			yield return null;
		}

		// Make sure the free initial coins are given
		if(!GameEconomyManager.SharedGameEconomyManager.IsInitialFreeCoinsGiven())
		{
			GameEconomyManager.SharedGameEconomyManager.GiveInitialFreeCoins();
		}

		// Instantiate GameManager
		if(gameManagerPrefab && GameManager.SharedGameManager == null)
		{
			Instantiate(gameManagerPrefab);
		}

		// Wait until the GameManager is ready
		while(GameManager.SharedGameManager == null)
		{
			yield return null;
		}

		while(!(GameManager.SharedGameManager.gameObject.activeInHierarchy))
		{
			yield return null;
		}

		// Check the remaining time of launch screen
		float launchScreenDisplayRemainingDuration = launchScreenDisplayDuration - Time.timeSinceLevelLoad;
		
		// Make sure the game object has been active for minimum time needed to be displayed
		if(launchScreenDisplayRemainingDuration > 0)
		{
			yield return new WaitForSeconds(launchScreenDisplayRemainingDuration);
		}

		GameManager.SharedGameManager.SetupAdMobBanner();
		
		// Go ahead and load Scene
		SceneManager.LoadScene("Main Scene");

		// Initialize Unity Ads
		if(!Advertisement.isInitialized)
		{
			string unityAdsGameId = unityAdsAndroidGameId;
			
			Advertisement.Initialize(unityAdsGameId);
		}
		gameObject.SetActive(false);
	}

	void SetupNotifications()
	{
		
	}
}
