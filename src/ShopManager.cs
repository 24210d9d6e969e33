/*
 * Raises the shop's static events. PlayerData handles ModifyCurrency and OnClothesBought by
 * updating the user, and then calls OnCoinChange so that coin listeners receive the new total.
 * When no handler is subscribed, each call does nothing.
 */
using Framework.Utils;

public class ShopManager : MonoSingleton<ShopManager>  {
	public delegate void VoidIntTemplate(int intValue);
	public static event VoidIntTemplate modifyCurrencyHandler;
	public static event VoidIntTemplate onCoinChangeHandler;

	public delegate void VoidClothesTemplate(int index, int variation);
	public static event VoidClothesTemplate onClothesBoughtHandler;

	public void ModifyCurrency(int currency) {
		if(modifyCurrencyHandler != null) {
			modifyCurrencyHandler(currency);
		}
	}

	public void OnCoinChange(int coins) {
		if(onCoinChangeHandler != null) {
			onCoinChangeHandler(coins);
		}
	}

	public void OnClothesBought(int index, int variation) {
		if(onClothesBoughtHandler != null) {
			onClothesBoughtHandler(index, variation);
		}
	}
}
