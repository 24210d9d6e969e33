/*
 * Supplies random first names and avatar skins for simulated players, with one list for girls and
 * one for boys. Every call picks on its own, so two players can share a name or a skin.
 */
using UnityEngine;

/// <summary>
/// Names and avatar skins for the simulated players. A skin is the serialized avatar: ten features
/// of red, green, blue and variation, in base64.
/// </summary>
public static class PredefinedPlayerData
{
    private static readonly string[] girlNames = { "Sofía", "Valentina", "Isidora", "Catalina", "Florencia", "Martina", "Josefa", "Emilia", "Antonella", "Fernanda" };
    private static readonly string[] boyNames = { "Benjamín", "Vicente", "Martín", "Matías", "Joaquín", "Agustín", "Tomás", "Lucas", "Maximiliano", "Cristóbal" };

    private static readonly string[] girlSkins =
    {
        "/59/Acg8HgMSW1sB/59/Af///wG0KHgCGoQzDP8yMgEyhP8B/8x/Aw==",
        "4KxpASgeFAQSW1sB4KxpAf///wE8eMgCGoQzDP8yMgEyhP8B/8x/Ag==",
        "jVUkAfDIWgMSW1sBjVUkAf///wHIPDwCGoQzDP8yMgEyhP8B/8x/Ag=="
    };
    private static readonly string[] boySkins =
    {
        "/59/AVo8FAESW1sB/59/Af///wEoUKAAGoQzDP8yMgEyhP8B/8x/Ag==",
        "xoZCARQUFAISW1sBxoZCAf///wGWHh4AGoQzDP8yMgEyhP8B/8x/Ag==",
        "jVUkAeagPAESW1sBjVUkAf///wEeeDwBGoQzDP8yMgEyhP8B/8x/Ag=="
    };

    public static string RandomGirlName() { return Pick(girlNames); }

    public static string RandomBoyName() { return Pick(boyNames); }

    public static string GetGirlSkin() { return Pick(girlSkins); }

    public static string GetBoySkin() { return Pick(boySkins); }

    private static string Pick(string[] list)
    {
        // The integer Random.Range excludes its maximum, so every index from 0 to Length - 1 can
        // come out, each equally likely; the list must not be empty.
        return list[Random.Range(0, list.Length)];
    }
}
