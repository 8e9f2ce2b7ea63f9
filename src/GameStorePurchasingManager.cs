/*
 * Sets up Unity IAP with one non-consumable no-ads product and the consumable coin products from
 * the Inspector. Completed purchases become either the OnNoAdsProductPurchased event or coins
 * added through GameEconomyManager. The first instance becomes the shared one, survives scene
 * loads and starts initialization, while a later copy destroys itself. BuyProduct and
 * RestorePurchases need OnInitialized to have stored the controller and extensions first; until
 * then they only log and return.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[System.Serializable]
public class CoinProductRecord
{
	public string productId;
	public int numberOfCoins;
}

public class GameStorePurchasingManager : MonoBehaviour, IStoreListener
{
	public static GameStorePurchasingManager SharedGameStorePurchasingManager {get; private set;}

	public delegate void OnNoAdsProductPurchasedEvent();
	public static event OnNoAdsProductPurchasedEvent OnNoAdsProductPurchased;

	// Inspector variables
	[SerializeField] private string noAdsProductId;
	[SerializeField] private CoinProductRecord[] coinProducts;

	private IStoreController storeController;
	private IExtensionProvider storeExtensionProvider;

	#region MONO_BEHAVIOUR

	private void Awake()
	{
		if(SharedGameStorePurchasingManager == null)
		{
			SharedGameStorePurchasingManager = this;
			DontDestroyOnLoad(gameObject);

			InitializePurchasing();
		}
		else if(this != SharedGameStorePurchasingManager)
		{
			Destroy(gameObject);
		}
	}

	#endregion MONO_BEHAVIOUR


	#region PRIVATE_METHODS

	private void InitializePurchasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// The Inspector fields are read here, during Awake, so noAdsProductId and coinProducts
		// must hold their values before the component wakes.
		builder.AddProduct(noAdsProductId, ProductType.NonConsumable);
		for(int i = 0; i < coinProducts.Length; i++)
		{
			builder.AddProduct(coinProducts[i].productId, ProductType.Consumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	#endregion PRIVATE_METHODS


	#region PUBLIC_METHODS

	public void BuyProduct(string productId)
	{
		if(storeController == null)
		{
			Debug.Log("BuyProduct FAIL. Store not initialized.");
			return;
		}

		Product product = storeController.products.WithID(productId);
		if(product != null && product.availableToPurchase)
		{
			storeController.InitiatePurchase(product);
		}
		else
		{
			Debug.Log("BuyProduct FAIL. Product not found or not available: " + productId);
		}
	}

	public void RestorePurchases()
	{
		if(storeExtensionProvider == null)
		{
			Debug.Log("RestorePurchases FAIL. Store not initialized.");
			return;
		}

		// Restoring goes through the Google Play extension, and its result is only logged.
		storeExtensionProvider.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result => Debug.Log("RestorePurchases result: " + result));
	}

	#endregion PUBLIC_METHODS


	#region STORE_LISTENER_METHODS

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensionProvider = extensions;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string productId = args.purchasedProduct.definition.id;

		if(productId == noAdsProductId)
		{
			if(OnNoAdsProductPurchased != null)
			{
				OnNoAdsProductPurchased();
			}
		}
		else
		{
			// Every record whose id matches adds its coins, so an id listed twice pays twice. An
			// id that matches none adds nothing, yet the purchase still completes.
			for(int i = 0; i < coinProducts.Length; i++)
			{
				if(coinProducts[i].productId == productId)
				{
					GameEconomyManager.SharedGameEconomyManager.AddCoins(coinProducts[i].numberOfCoins);
				}
			}
		}

		// Complete tells the store the purchase is finished at once, so it is not handed to
		// ProcessPurchase again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
	}

	#endregion STORE_LISTENER_METHODS
}
