/*
 * Serializable user record used by the player data, its JSON conversion and shop purchases. The
 * constructor sets every string to empty text and creates an empty closet, which maps each item
 * index to the variations owned. UserInfoSlighter copies only the name fields, skin, coins and id,
 * and leaves out email, password, code and the other personal details.
 */
using UnityEngine;

[System.Serializable]
public class UserInfo
{
    public UserKind kind;
    
    public string name;
    public string lastname;
    public string email;
    public string password;
    public string code;
    public string avatarSkin;
    public int coins;
    public SerializableDictionary<int, SerializableDictionary<int, int>> closet;


    public int id = 0;
    public string gender;
    public string birthdate;
    public string user_name;
    public string groupName;
    public string parent_email;


    public UserInfo()
    {
        kind = UserKind.STUDENT;
        name = "";
        lastname = "";
        password = "";
        email = "";
        code = "";
        avatarSkin = "";
        coins = 0;
        closet = new SerializableDictionary<int, SerializableDictionary<int, int>>();
        id = 0;
        gender = "";
        birthdate = "";
        user_name = "";
        groupName = "";
        parent_email = "";
    }

    public void AddItemToUserCloset(int index, int variation)
    {
        // Buying a variation that is already owned leaves the closet unchanged, and each new entry
        // stores the value 1.
        if (closet.ContainsKey(index))
        {
            if (!closet[index].ContainsKey(variation))
                closet[index].Add(variation, 1);
        }
        else
        {
            closet.Add(index, new SerializableDictionary<int, int>());
            closet[index].Add(variation, 1);
        }
    }

    public bool IsItemInUserCloset(int index, int variation)
    {
        // Returns false for an unknown index as well as for an unowned variation.
        return closet.ContainsKey(index) && closet[index].ContainsKey(variation);
    }

    public void SetHexCode() {
        // The range 4096 to 65535, written in uppercase hex, always gives four digits, from "1000"
        // to "FFFF".
        code = Random.Range(4096, 65536).ToString("X");
    }

    public override string ToString()
    {
        return kind + ":" + name + ":" + password + ":" + email + ":" + code + ":" + coins + ":" + closet + id + ':' + gender + ':' + birthdate + ':' + user_name + ':' + groupName + ':' + parent_email + ';';
    }
}

[System.Serializable]
public struct UserInfoSlighter
{
    public string user_name;
    public string name;
    public string lastname;
    public string avatarSkin;
    public int coins;
    public int id;

    /// <summary>
    /// The username parameter comes last here, even though user_name is the first field.
    /// </summary>
    public UserInfoSlighter(
                string name, 
                string lastname, 
                string avatarSkin, 
                int coins, 
                int id, 
                string username)
    {
        user_name = username;
        this.name = name;
        this.lastname = lastname;
        this.avatarSkin = avatarSkin;
        this.coins = coins;
        this.id = id;
    }


    public UserInfoSlighter(UserInfo userInfo)
    {
        user_name = userInfo.user_name;
        name = userInfo.name;
        lastname = userInfo.lastname;
        avatarSkin = userInfo.avatarSkin;
        coins = userInfo.coins;
        id = userInfo.id;
    }
}
