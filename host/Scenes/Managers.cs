using System;
using UnityEngine;

namespace Host.Scenes
{
    /// <summary>
    /// The managers object that every scene holds: the first one made is kept across scenes (DontDestroySingleton) and a
    /// later copy removes itself. GAME_API_URL sets the web API's address, the setting RequestsManager's inspector would
    /// hold (default: the backend stand-in on this machine), and the page QueueManager fetches to tell that it is reachable.
    /// </summary>
    public static class Managers
    {
        public static void Build()
        {
            var go = new GameObject("Managers", typeof(DontDestroySingleton), typeof(LocalizationManager), typeof(PlayerData),
                typeof(ShopManager), typeof(ConnectionDelegate), typeof(QueueManager), typeof(RequestsManager));
            string api = Environment.GetEnvironmentVariable("GAME_API_URL");
            go.GetComponent<RequestsManager>().developmentHostname = go.GetComponent<QueueManager>().checkConnectionUrl =
                string.IsNullOrEmpty(api) ? "http://127.0.0.1:5080/public/" : api;
        }
    }
}
