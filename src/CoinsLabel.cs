using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

public class CoinsLabel : MonoBehaviour
{
	public Text coinsLabel;

	/// <summary>
	/// Shows the stored count at start, then whatever value the shop event passes.
	/// </summary>
	private void Start()
	{
		// Display current coins
		coinsLabel.text = MonoSingleton<PlayerData>.Instance.data.coins.ToString();

		// Add callback
		ShopManager.onCoinChangeHandler += OnCoinChange;
	}

	// Remove callback, so the static event no longer reaches a destroyed label
	private void OnDestroy()
	{
		ShopManager.onCoinChangeHandler -= OnCoinChange;
	}

	// Update coin label when we receive coins
	private void OnCoinChange( int coins )
	{
		coinsLabel.text = coins.ToString();
	}
}
