/*
 * Holds a player's profile, experience, coins and level data, and CreateFromJSON builds it with
 * Unity's JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Player
{
    public int id;
    public string country_code;
    public int galrevik_id;
    public string first_name;
    public string last_name;            //this means lastName
    public string gender;
    public string birthdate;
    public int school_id;
    public int school_period;
    public string school_level;
    public int exp; // player xp overall

    public int coins;

    /// <summary>
    /// JsonUtility ignores these mini-game tallies, so each parsed player starts them at zero.
    /// </summary>
    [System.NonSerialized]
    public int miniGameCoins;
    [System.NonSerialized]
    public int miniGameXP;

    public int level;
    public float residualXp;

    public int lastLevel;

    public int logged_today;
    public bool first_login;

    //closet variable

    public List<Vector2> closet = new List<Vector2>();

    public static Player CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<Player>(jsonString);
    }

}
