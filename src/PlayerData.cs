/*
 * Holds the current player's UserInfo as a singleton and keeps it in step with the shop. While
 * enabled, it listens to ShopManager's static currency and purchase events. On these it adds coins
 * or closet items to the data and reports the new coin total back through
 * ShopManager.OnCoinChange. It also converts the data to and from JSON and builds users with
 * random names and skins.
 */
using UnityEngine;
using System.IO;
using Framework.Utils;

public class PlayerData : MonoSingleton<PlayerData> {
	StreamReader sr;
	StreamWriter sw;
	string content;

	private void OnEnable()
    {
		ShopManager.modifyCurrencyHandler += ModifyCurrency;
		ShopManager.onClothesBoughtHandler += OnClothesBought;
	}

	private void OnDisable()
    {
		ShopManager.modifyCurrencyHandler -= ModifyCurrency;
		ShopManager.onClothesBoughtHandler -= OnClothesBought;
	}

	protected override void OnDestroy()
    {
		base.OnDestroy();
		ShopManager.modifyCurrencyHandler -= ModifyCurrency;
		ShopManager.onClothesBoughtHandler -= OnClothesBought;
	}

    [SerializeField]
    private UserInfo _data;

    public UserInfo data
    {
        get
        {
            return _data;
        }

        set
        {
            _data = value;
        }
    }


    UserInfo temp;

    protected override void Awake()
    {
		base.Awake();
		
        LoadData();
    }

    public void LoadData()
    {
        // Replaces the data with a new, empty UserInfo; nothing is read from storage here.
        temp = new UserInfo();

        data = temp;
    }

    public string GetDataAsString()
    {
        return JsonUtility.ToJson(_data);
    }

    public UserInfo GetDataFromString(string json)
    {
        return JsonUtility.FromJson<UserInfo>(json);
    }

    public string RandomIP()
    {
        string ip = "";
        for (int i = 0; i < 4; i++)
        {
            ip += Random.Range(0, 128).ToString();
            if(i < 3)
            {
                ip += ".";
            }
        }
        return ip;
    }

    public UserInfo RandomUserInfo(UserKind kind)
    {
        // The flag is true half the time on average, and it picks both the name list and the skin.
        bool isGirl = Random.Range(0f, 1f) < 0.5f;

        UserInfo _userInfo = new UserInfo() { kind = kind}; 
        
        _userInfo.name = isGirl? PredefinedPlayerData.RandomGirlName() : PredefinedPlayerData.RandomBoyName();
        _userInfo.user_name = _userInfo.name;
        _userInfo.email = _userInfo.name + "@dorreria.io";
        _userInfo.password = "";
        _userInfo.SetHexCode();
        _userInfo.avatarSkin = isGirl ? PredefinedPlayerData.GetGirlSkin() : PredefinedPlayerData.GetBoySkin();
        return _userInfo;
    }

	public void ModifyCurrency(int currency) {
		data.coins += currency;
		// Reports the new total, not the change: 50 coins plus 20 notifies 70.
		ShopManager.Instance.OnCoinChange(data.coins);
	}

	public void OnClothesBought(int index, int variation) {
		data.AddItemToUserCloset(index, variation);
	}
}
