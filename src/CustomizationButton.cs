/*
 * Drives one shop button for a clothing item identified by index and variation, switching its
 * child objects between locked, bought, equipped and highlighted looks. SetInfo must run first: it
 * reads the player's closet, records free items as bought through ShopManager, then clears the
 * equip and highlight states. Equip un-equips every other active CustomizationButton found in the
 * scene. CheckItemPrice colors the price text by whether given coins cover the price.
 */
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationButton : MonoBehaviour
{
	[Header("UI Elements")]
	public Text priceText;

	public GameObject lockedObject;

	public GameObject hightlightObject;

	public Image icon;

	public GameObject boughtObject;

	public GameObject equipedObject;

	public GameObject disabledMask;

	private int price;

	private bool bought;

	private int index;

	private int variation;

	private bool isEnabled = true;

	public void SetInfo(int index, int variation, int price, Sprite iconImage, Sprite iconMask)
	{
		this.price = price;
		this.index = index;
		this.variation = variation;
		// The material is copied so that setting this button's mask texture does not change a
		// shared material used by other icons.
		icon.material = Object.Instantiate(icon.material);
		icon.sprite = iconImage;
		icon.material.SetTexture("_MaskTex", iconMask.texture);
		if (MonoSingleton<PlayerData>.Instance.data.IsItemInUserCloset(index, variation))
		{
			bought = true;
		}
		else if (price == 0)
		{
			bought = true;
			// An item priced 0 that is not yet owned is granted at once and reported as bought.
			MonoSingleton<ShopManager>.Instance.OnClothesBought(index, variation);
		}
		if (bought)
		{
			lockedObject.SetActive(value: false);
			boughtObject.SetActive(value: true);
			if (price == 0)
			{
				// Free items show no bought marker.
				boughtObject.SetActive(value: false);
			}
			base.gameObject.GetComponent<Button>().enabled = true;
		}
		else
		{
			lockedObject.SetActive(value: true);
			boughtObject.SetActive(value: false);
			priceText.text = price.ToString();
			base.gameObject.GetComponent<Button>().enabled = true;
		}
		UnEquip();
		UnHighlight();
	}

	public void Unlock()
	{
		bought = true;
		boughtObject.SetActive(value: true);
		lockedObject.SetActive(value: false);
		base.gameObject.GetComponent<Button>().enabled = true;
	}

	public void Equip()
	{
		equipedObject.SetActive(value: true);
		boughtObject.SetActive(value: false);
		lockedObject.SetActive(value: false);
		// The scene is searched on every call, so inactive buttons are not un-equipped.
		CustomizationButton[] buttons = Object.FindObjectsOfType<CustomizationButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			if (this != buttons[i])
			{
				buttons[i].UnEquip();
			}
		}
	}

	public void UnEquip()
	{
		equipedObject.SetActive(value: false);
		// A free item shows no bought marker, as SetInfo leaves it.
		if (bought && price != 0)
		{
			boughtObject.SetActive(value: true);
		}
	}

	public void Highlight()
	{
		hightlightObject.SetActive(value: true);
	}

	public void UnHighlight()
	{
		if (hightlightObject)
		{
			hightlightObject.SetActive(value: false);
		}
	}

	public bool HasBeenBought()
	{
		return bought;
	}

	public void Buy()
	{
		// Only the flag changes here; Unlock also updates the visuals.
		bought = true;
	}

	public int GetPrice()
	{
		return price;
	}

	public int GetIndex()
	{
		return index;
	}

	public int GetVariation()
	{
		return variation;
	}

	public void CheckItemPrice(int coins)
	{
		// Equal amounts count as affordable, for example 100 coins against a price of 100 gives
		// black text.
		if (coins >= price)
		{
			lockedObject.GetComponentInChildren<Text>().color = Color.black;
		}
		else
		{
			lockedObject.GetComponentInChildren<Text>().color = Color.red;
		}
	}
}
