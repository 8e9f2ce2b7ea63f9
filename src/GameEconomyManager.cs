/*
 * Holds the player's coin balance in a singleton that survives scene loads, storing it in
 * ZPlayerPrefs and reading it back on every query instead of caching it. Every change goes through
 * AmendCurrentCoinBalance, which saves the new value and then raises the static
 * OnCoinBalanceChanged event.
 */
using UnityEngine;

public class GameEconomyManager : MonoBehaviour {

	public static GameEconomyManager SharedGameEconomyManager {get; private set;}

	private const string IS_INITIAL_FREE_COINS_GIVEN_KEY = "IsInitialFreeCoinsGivenKey";
	private const string CURRENT_COIN_BALANCE_KEY = "CurrentCoinBalanceKey";

	// Inspector variables
	[SerializeField] private int numberOfFreeCoinsGivenInitially;

	#region MONO_BEHAVIOUR

	private void Awake()
	{
		// The first instance keeps itself and persists; any later copy destroys its own object.
		if(SharedGameEconomyManager == null)
		{
			SharedGameEconomyManager = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(this != SharedGameEconomyManager)
		{
			Destroy(gameObject);
		}
	}

	#endregion MONO_BEHAVIOUR


	#region PUBLIC_METHODS

	public delegate void OnCoinBalanceChangedEvent();
	public static event OnCoinBalanceChangedEvent OnCoinBalanceChanged;

	public bool IsInitialFreeCoinsGiven()
	{
		int initialFreeCoinsGiven = ZPlayerPrefs.GetInt(IS_INITIAL_FREE_COINS_GIVEN_KEY);
		// Any stored value of 1 or more counts as given.
		return initialFreeCoinsGiven < 1 ? false : true;
	}

	public void GiveInitialFreeCoins()
	{
		// Sets the balance outright rather than adding to it.
		ZPlayerPrefs.SetInt(CURRENT_COIN_BALANCE_KEY, numberOfFreeCoinsGivenInitially);
		ZPlayerPrefs.SetInt(IS_INITIAL_FREE_COINS_GIVEN_KEY, 1);
		ZPlayerPrefs.Save();
	}

	public int GetCurrentCoinBalance()
	{
		return ZPlayerPrefs.GetInt(CURRENT_COIN_BALANCE_KEY);
	}

	public void AddCoins(int numberOfCoins)
	{
		AmendCurrentCoinBalance(numberOfCoins);
	}

	public void RemoveCoins(int numberOfCoins)
	{
		AmendCurrentCoinBalance(-numberOfCoins);
	}

	#endregion PUBLIC_METHODS


	#region PRIVATE_METHODS

	private void AmendCurrentCoinBalance(int amendingCoins)
	{
		int currentCoinBalance = ZPlayerPrefs.GetInt(CURRENT_COIN_BALANCE_KEY);
		// No floor is applied: a balance of 0 with RemoveCoins(1) stores -1, so callers such as
		// FeedButtonTapped check the balance first.
		currentCoinBalance = currentCoinBalance + amendingCoins;

		ZPlayerPrefs.SetInt(CURRENT_COIN_BALANCE_KEY, currentCoinBalance);
		ZPlayerPrefs.Save();

		if(OnCoinBalanceChanged != null)
		{
			OnCoinBalanceChanged();
		}
	}

	#endregion PRIVATE_METHODS
}
