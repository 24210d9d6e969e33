using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dorreria;
using Framework.UI;
using Framework.Utils;

/// <summary>
/// The closet: one button per variation of the chosen feature. A bought variation is worn at once;
/// another one is bought first when the coins reach its price. The colour picker colours the
/// feature. Closing saves the avatar, on the player's server copy and on the account.
/// </summary>
public class AvatarCustomizationPanel : PanelBase
{
	[System.Serializable]
	public class Item
	{
		public int feature;
		public int variation;
		public int price;
		public Sprite icon;
		public Sprite mask;
	}

	[SerializeField] private Item[] items = new Item[0];
	[SerializeField] private GameObject buttonPrefab;
	[SerializeField] private Transform buttonsRoot;
	[SerializeField] private ColorPickerPanel colorPicker;
	[SerializeField] private PanelBase lobbyPanel;

	private List<CustomizationButton> buttons = new List<CustomizationButton>();
	private int feature;

	private DorreriaAvatar Avatar { get { return MonoSingleton<AvatarRenderer>.Instance.Avatar; } }

	protected override void Awake()
	{
		base.Awake();
		colorPicker.onColorPicked += ColorPicked;
	}

	public override void UpdateInfo()
	{
		foreach (CustomizationButton button in buttons)
			Destroy(button.gameObject);
		buttons.Clear();

		int worn = feature < Avatar.skin.features.Count ? Avatar.skin.features[feature].variation : -1;
		foreach (Item item in items)
		{
			if (item.feature != feature)
				continue;
			CustomizationButton button = Instantiate(buttonPrefab, buttonsRoot, false).GetComponent<CustomizationButton>();
			button.name = item.icon.name;
			button.SetInfo(item.feature, item.variation, item.price, item.icon, item.mask);
			if (!button.HasBeenBought())
				button.CheckItemPrice(PlayerData.Instance.data.coins);
			button.GetComponent<Button>().onClick.AddListener(() => Choose(button));
			if (item.variation == worn)
				button.Equip();
			buttons.Add(button);
		}
	}

	/// <summary>
	/// Shows the variations and the colours of a feature of the avatar.
	/// </summary>
	public void SelectFeature(int feature)
	{
		this.feature = feature;
		UpdateInfo();
		if (feature < Avatar.skin.features.Count)
			colorPicker.SetFeature(Avatar.skin.features[feature]);
	}

	private void Choose(CustomizationButton button)
	{
		if (!button.HasBeenBought())
		{
			if (PlayerData.Instance.data.coins < button.GetPrice())
				return;
			RequestsManager.Instance.AddCoins(-button.GetPrice(), "Purchase");
			ShopManager.Instance.ModifyCurrency(-button.GetPrice());
			ShopManager.Instance.OnClothesBought(button.GetIndex(), button.GetVariation());
			RequestsManager.Instance.SavePurchase(button.GetIndex(), button.GetVariation());
			button.Buy();
			button.Unlock();
		}
		button.Equip();
		Avatar.skin.features[feature].variation = button.GetVariation();
		Avatar.UpdateSkin();
		foreach (CustomizationButton other in buttons)
			if (!other.HasBeenBought())
				other.CheckItemPrice(PlayerData.Instance.data.coins);
	}

	private void ColorPicked(Color color)
	{
		Avatar.skin.features[feature].Color = color;
		Avatar.UpdateSkin();
	}

	/// <summary>
	/// Saves the avatar and closes the closet, back to the pad's lobby.
	/// </summary>
	public void Close()
	{
		string skin = Avatar.skin.GetSerializedFeatures();
		PlayerData.Instance.data.avatarSkin = skin;
		if (GameManager.Instance && GameManager.Instance.localPlayer)
			GameManager.Instance.localPlayer.SetAvatar(skin);
		RequestsManager.Instance.SaveStudent();
		Hide();
		lobbyPanel.Show();
	}
}
