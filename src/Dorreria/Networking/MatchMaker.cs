/*
 * Finds, hosts and joins multiplayer sessions, either by LAN broadcast through a Discovery
 * component or through UNET's Internet matchmaker; Start chooses once by mode. A host's StartGame
 * packs its code, user name, game name, email and app version into MatchGameInfo JSON, uses it as
 * the broadcast data or match name, and then calls StartAsServer. A client's
 * StartNetworkManagerClient searches until a session whose code equals its own (ignoring case)
 * appears. It then looks up that session's game by name in games, registers its prefabs and starts
 * the client; online, app versions are compared first. Results reach listeners through onGameFound
 * and onGameNoFound, and failures open dialogs by code.
 */
namespace Dorreria.Networking
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Networking;
    using UnityEngine.Networking.Match;
    using DebugTools;
    using Framework.Utils;

    public class MatchMaker : MonoSingleton<MatchMaker>
    {
        // When the match has been created, each one is registered as a player so we don't need this check
        // But when it has been found, the host still quiery for matches so it will join itself
        private bool matchCreated = false;

        /// <summary>
        /// Serialized with JsonUtility, whose JSON keys are these public field names, so host and
        /// client must share them; the host writes it in StartGame and clients read it through
        /// ReadMatchGameInfo.
        /// </summary>
        [Serializable]
        public class MatchGameInfo
        {
            public string code;
            public string user_name;
            public string parent_email;
            public string gameName;
            public string version;

            public MatchGameInfo(string code, string user_name, string gameName, string email, string version)
            {
                this.code = code;
                this.user_name = user_name;
                this.gameName = gameName;
                this.parent_email = email;
                this.version = version;
            }
        }

        [Serializable]
        public enum EMode
        {
            LAN,
            Internet
        }

        /// <summary>
        /// Read in Start, which creates the Discovery component only in LAN mode; later LAN calls
        /// use that component, so the mode has to be set before Start runs.
        /// </summary>
        public EMode mode;
        /// <summary>
        /// Searched by gameName when a session is found, so the game a host announces must also be
        /// in the client's list.
        /// </summary>
        [SerializeField] private List<GameInfo> games;
        /// <summary>
        /// Must be set before StartGame on the host; on clients it is set when a session is found.
        /// </summary>
        [HideInInspector] public GameInfo game;
        private Discovery networkDiscovery;
        private string matchName;

        MatchInfo matchInfo;

        /// <summary>
        /// Seconds between online match listings, and also the wait unit of the LAN search timeout.
        /// </summary>
        [SerializeField] private float matchListingInterval = 2f;
        /// <summary>
        /// Online, each listing that finds nothing adds one until the count reaches
        /// totalAttemptsToConnect, and the next empty listing gives up. With 5 attempts and a 2 s
        /// interval, the search ends on the sixth listing, about 10 s in.
        /// </summary>
        private int attemptsToConnectCounter = 0;
        private int totalAttemptsToConnect = 5;

        public Action<string> onInternetMatchFound;
        public Action onGameFound;
        public Action onGameNoFound;

        #region Setup
        void Start()
        {
            if (mode == EMode.LAN)
            {
                networkDiscovery = gameObject.AddComponent<Discovery>();
                networkDiscovery.onReceivedBroadcast += MatchFoundByBroadcast;
                networkDiscovery.showGUI = false;
                networkDiscovery.Initialize();
            }
            else
            {
                // Online mode starts the matchmaker on PlayerNetwork, whose matchMaker the
                // listing, creating and joining calls use.
                PlayerNetwork.Instance.StartMatchMaker();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The handler is removed so the Discovery component no longer calls into a destroyed
            // MatchMaker.
            if (networkDiscovery != null)
                networkDiscovery.onReceivedBroadcast -= MatchFoundByBroadcast;
        }


        public void StartAsServer()
        {
            if (mode == EMode.LAN)
            {
                networkDiscovery.StartAsServer();

                // The LAN server gets a config with two channels, reliable sequenced then
                // unreliable; 40 is the same count that CreateMatch receives online as its match
                // size.
                ConnectionConfig myConfig = new ConnectionConfig();
                myConfig.AddChannel(QosType.ReliableSequenced);
                myConfig.AddChannel(QosType.Unreliable);

                PlayerNetwork.Instance.StartServer(myConfig, 40);
            }
            else
            {
                // Online, nothing happens once a match has been created. Otherwise the first page
                // of up to 10 public matches, with no name filter, is fetched, so only those
                // matches are checked for a duplicate.
                if (!this.matchCreated)
                {
                    // Need to look for duplicate match names
                    PlayerNetwork.Instance.matchMaker.ListMatches(0, 10, "", true, 0, 0, LookForDuplicateAccount);
                }
            }
        }

        /// <summary>
        /// A listed match blocks creation when its name decodes to MatchGameInfo with this player's
        /// user name; names that are not such JSON are ignored. Otherwise the match is created
        /// under matchName, set earlier by SetMatchName, as an advertised match of size 40 with no
        /// password.
        /// </summary>
        public void LookForDuplicateAccount(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
        {
            if (success)
            {
                bool canCreateMatch = true;

                for (int i = 0; i < matches.Count; i++)
                {
                    MatchGameInfo info = ReadMatchGameInfo(matches[i].name);

                    if (info != null && info.user_name == PlayerData.Instance.data.user_name)
                        canCreateMatch = false;
                }

                if (canCreateMatch)
                    PlayerNetwork.Instance.matchMaker.CreateMatch(this.matchName, 40, true, "", "", "", 0, 0, OnInternetMatchCreate);
                else
                    DialogManager.ShowDialog("510"); //codigo de error matchMaker
            }
            else
            {
                // A failed listing only logs and shows a dialog; no match is created.
                Debug.LogWarning("Not success: " + extendedInfo);
                DialogManager.ShowDialog("802");
            }
        }

        private void OnInternetMatchCreate(bool success, string extendedInfo, MatchInfo info)
        {
            if (success)
            {
                Debug.Log("Create match succeeded");
                // matchCreated makes later StartAsServer calls do nothing and makes
                // HandleJoinMatch ignore this host finding its own match.
                this.matchCreated = true;
                this.matchInfo = info;

                // The server starts listening for the created match and its access token is
                // registered for the match's network id. NetworkManager.singleton.matchInfo is
                // then set because DestroyMatch and DropConnection read it from there.
                NetworkServer.Listen(this.matchInfo, 9000);
                Utility.SetAccessTokenForNetwork(this.matchInfo.networkId, this.matchInfo.accessToken);

                NetworkManager.singleton.matchInfo = this.matchInfo;

                PlayerNetwork.Instance.StartServer(info);
            }
            else
            {
                // On failure matchCreated stays false, so StartAsServer can try again.
                Debug.LogError("Create match failed: " + extendedInfo);
            }
        }
        #endregion

        /// <summary>
        /// Start game
        /// </summary>
        public void StartGame()
        {
            if (game == null)
            {
                Debug.LogError("Any game has been selected.");
                return;
            }
            if (MatchMaker.Instance && NetworkManager.singleton)
            {
                NetworkManager.singleton.onlineScene = game.scene;
                NetworkManager.singleton.playerPrefab = game.playerPrefab;
                NetworkManager.singleton.playerSpawnMethod = game.spawnMethod;

                // Any running search or broadcast is stopped before this device becomes the host.
                MatchMaker.Instance.StopDiscoveryBroadcast();

                MatchGameInfo net = new MatchGameInfo(PlayerData.Instance.data.code, PlayerData.Instance.data.user_name, game.gameName, PlayerData.Instance.data.parent_email, Application.version);

                // The name must be set before StartAsServer. In LAN mode it becomes the broadcast
                // data the server announces, and online LookForDuplicateAccount creates the match
                // under it.
                MatchMaker.Instance.SetMatchName(JsonUtility.ToJson(net));

                MatchMaker.Instance.StartAsServer();
            }
        }

        /// <summary>
        /// Start looking for match
        /// </summary>
        public void StartNetworkManagerClient()
        {
            // Any earlier search is stopped first so only one search coroutine runs.
            StopSearchForMatch();
            if (mode == EMode.LAN)
            {
                StartCoroutine(DiscoveryCoroutine(matchListingInterval));
            }
            else
            {
                StartCoroutine(SearchForMatchCoroutine(matchListingInterval));
            }
        }

        public void StopDiscoveryBroadcast()
        {
            if (mode == EMode.LAN)
            {
                if (networkDiscovery.running)
                    networkDiscovery.StopBroadcast();
            }
            else
            {
                // Online this stops every coroutine on the component, which ends the listing loop.
                // StopSearchForMatch differs: it stops coroutines in both modes and checks the
                // Discovery component for null.
                StopAllCoroutines();
            }
        }

        public void StopSearchForMatch()
        {
            if (mode == EMode.LAN)
            {
                if (networkDiscovery != null)
                {
                    if (networkDiscovery.running)
                        networkDiscovery.StopBroadcast();
                }
            }
            StopAllCoroutines();
        }

        IEnumerator SearchForMatchCoroutine(float interval)
        {
            while (true)
            {
                // Each listing is only requested here; the reply arrives later in HandleMatchList,
                // which ends this loop by stopping the search when it joins or gives up.
                PlayerNetwork.Instance.matchMaker.ListMatches(0, 10, "", true, 0, 0, HandleMatchList);
                yield return new WaitForSeconds(interval);
            }
        }

        private void HandleMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
        {
            if (success)
            {
                MatchInfoSnapshot selectedmatch = null;
                string version = "";

                // Only the first listed match carrying this player's code is taken; later matches
                // in the same listing are ignored.
                foreach (MatchInfoSnapshot match in matches)
                {
                    Debug.Log(match.name);
                    MatchGameInfo info = ReadMatchGameInfo(match.name);

                    // A match whose name is not this JSON or lacks a code is passed over.
                    if (info != null && info.code != null && info.code.ToUpper() == PlayerData.Instance.data.code.ToUpper())
                    {
                        version = info.version;
                        selectedmatch = match;
                        // The match's game, found by name as on the LAN path.
                        game = games.Find(g => g.gameName == info.gameName);
                        break;

                    }
                }
                // When nothing matched, the attempt count goes up. At the limit, the count is
                // reset, listeners are told, matchName is cleared and polling stops.
                if (selectedmatch == null)
                {
                    if (attemptsToConnectCounter >= totalAttemptsToConnect)
                    {
                        attemptsToConnectCounter = 0;
                        onGameNoFound?.Invoke();

                        ResetMatchName();
                        StopSearchForMatch();
                        DialogManager.ShowDialog("206");
                    }
                    else
                    {
                        attemptsToConnectCounter++;
                    }
                }
                else
                {
                    string myVersion = Application.version;

                    // Different version strings are compared as the numbers CanParseVersion reads:
                    // a newer host and an older host each end the search with their own dialog,
                    // and equal numbers go on to join. For example, "2.190301" and "2.190301.1"
                    // both read as 2.190301, so they join.
                    if (version != myVersion)
                    {
                        if (CanParseVersion(out float matchVersion, version) && CanParseVersion(out float playerVersion, myVersion))
                        {
                            if (matchVersion > playerVersion)
                            {
                                DialogManager.ShowDialog("804");
                                attemptsToConnectCounter = 0;

                                onGameNoFound?.Invoke();

                                ResetMatchName();
                                StopSearchForMatch();
                                return;
                            }
                            else if (matchVersion < playerVersion)
                            {
                                DialogManager.ShowDialog("805");
                                attemptsToConnectCounter = 0;

                                onGameNoFound?.Invoke();

                                ResetMatchName();
                                StopSearchForMatch();
                                return;
                            }
                            // else, then the version is the same as mine
                        }
                        else
                        {
                            // If either version cannot be read, the search stops. An unreadable
                            // host version gets the same dialog as an older host; otherwise the
                            // dialog is the same as for a newer host.
                            attemptsToConnectCounter = 0;

                            onGameNoFound?.Invoke();

                            ResetMatchName();
                            StopSearchForMatch();

                            if (!CanParseVersion(out matchVersion, version))
                            {
                                DialogManager.ShowDialog("805", null, null);
                            }
                            else
                            {
                                DialogManager.ShowDialog("804", null, null);
                            }
                            return;
                        }
                    }

                    // Polling stops before the join request so no further listings are handled
                    // while joining.
                    StopSearchForMatch();
                    PlayerNetwork.Instance.matchMaker.JoinMatch(selectedmatch.networkId, "", "", "", 0, 0, HandleJoinMatch);
                }
            }
            else
            {
                // A failed listing ends the search at once, without using up the attempt count.
                Debug.LogError("List match failed: " + extendedInfo);
                StopSearchForMatch();
                onGameNoFound?.Invoke();
                DialogManager.ShowDialog("802");
            }
        }

        private void HandleJoinMatch(bool success, string extendedInfo, MatchInfo info)
        {
            if (success)
            {
                if (matchCreated)
                {
                    Debug.LogWarning("Match already set up, aborting...");
                    return;
                }

                // Listeners are told only when the join succeeded and this device is not the host
                // of the match.
                onGameFound?.Invoke();

                this.matchInfo = info;
                Utility.SetAccessTokenForNetwork(info.networkId, info.accessToken);

                // As on the LAN path, the game's prefabs are registered before StartClient.
                PlayerNetwork.Instance.playerPrefab = game.playerPrefab;
                foreach (var item in game.spawnPrefabs)
                {
                    if (item != null)
                        ClientScene.RegisterPrefab(item);
                }

                PlayerNetwork.Instance.StartClient(this.matchInfo);
            }
            else
            {
                // A failed join notifies listeners and shows a dialog, but polling stays stopped,
                // so a new search needs another StartNetworkManagerClient call.
                onGameNoFound?.Invoke();
                DialogManager.ShowDialog("803");
                Debug.LogError("Join match failed " + extendedInfo);
            }
        }


        IEnumerator DiscoveryCoroutine(float interval)
        {
            // StopBroadcast releases what Initialize set up, so each search initializes again.
            networkDiscovery.Initialize();
            networkDiscovery.StartAsClient();

            // Waits totalAttemptsToConnect + 1 intervals, 6 × 2 s = 12 s with the defaults. A
            // match found in that time calls StopSearchForMatch, which stops this coroutine, so
            // the timeout dialog only follows when nothing matched.
            for (int i = 0; i < totalAttemptsToConnect + 1; i++)
            {
                yield return new WaitForSeconds(interval);
            }
            StopSearchForMatch();
            onGameNoFound?.Invoke();
            DialogManager.ShowDialog("206");
        }

        /// <summary>
        /// Validate the client
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="data"></param>
        private void MatchFoundByBroadcast(string ip, string data)
        {
            // An empty ip is only logged; handling goes on with it.
            if (string.IsNullOrEmpty(ip))
                Debug.LogError("No IP detected.");

            // The broadcast data is expected to be MatchGameInfo JSON; the code matches ignoring case,
            // as on the online path. Other data, or another class's session, is passed over and the
            // search goes on.
            MatchGameInfo net = ReadMatchGameInfo(data);

            if (net != null && net.code != null && net.code.ToUpper() == PlayerData.Instance.data.code.ToUpper())
            {
                int index = -1;

                // The loop keeps the last entry with the announced name, while HandleMatchList's
                // Find takes the first; with unique names both pick the same entry.
                for (int i = 0; i < games.Count; i++)
                {
                    if (net.gameName == games[i].gameName)
                        index = i;
                }

                if (index > -1)
                {
                    game = games[index];

                    // The client connects to the address the broadcast came from, configured with
                    // the game's scene, player prefab, spawn method and every non-null spawnable
                    // prefab.
                    NetworkManager.singleton.networkAddress = ip;
                    PlayerNetwork.Instance.onlineScene = game.scene;
                    PlayerNetwork.Instance.playerPrefab = game.playerPrefab;
                    PlayerNetwork.Instance.playerSpawnMethod = game.spawnMethod;

                    foreach (var item in game.spawnPrefabs)
                    {
                        if (item != null)
                            ClientScene.RegisterPrefab(item);
                    }

                    // Stopping the search ends both the broadcast listening and the timeout
                    // coroutine before the client starts.
                    StopSearchForMatch();
                    onGameFound?.Invoke();
                    PlayerNetwork.Instance.StartClient();
                }
                else
                {
                    // A matching code with an unknown game ends the search without a dialog,
                    // unlike the timeout.
                    Debug.LogWarning("The Game was not found.");
                    StopSearchForMatch();
                    if (onGameNoFound != null)
                        onGameNoFound();
                }
            }
            else
            {
                Debug.Log("The Game was not found.");
            }
        }

        #region Control Functions

        public void DestroyMatch()
        {
            // Without a matchmaker (LAN) the host stops at once. Online it uses
            // NetworkManager.singleton.matchInfo, which is only set on the hosting side in
            // OnInternetMatchCreate.
            if (mode == EMode.LAN)
                HandleDestroyMatch(true, "");
            else
                NetworkManager.singleton.matchMaker.DestroyMatch(NetworkManager.singleton.matchInfo.networkId, NetworkManager.singleton.matchInfo.domain, HandleDestroyMatch);
        }

        private void HandleDestroyMatch(bool success, string extendedInfo)
        {
            // The result is not checked: the host is stopped whether or not the matchmaker call
            // succeeded.
            PlayerNetwork.Instance.StopHost();
        }

        public void DropConnection()
        {
            if (mode == EMode.LAN)
                HandleDropConnection(true, "");
            else
                NetworkManager.singleton.matchMaker.DropConnection(NetworkManager.singleton.matchInfo.networkId, NetworkManager.singleton.matchInfo.nodeId, NetworkManager.singleton.matchInfo.domain, HandleDropConnection);
        }

        private void HandleDropConnection(bool success, string extendedInfo)
        {
            // As in HandleDestroyMatch, the client stops regardless of success.
            PlayerNetwork.Instance.StopClient();
        }

        /// <summary>
        /// Set the match name as a broadcast data to send to the clients
        /// </summary>
        /// <param name="matchName"></param>
        public void SetMatchName(string matchName)
        {
            if (mode == EMode.LAN)
            {
                // In LAN mode the name goes straight into the broadcast data, so ResetMatchName,
                // which only clears the online field, does not change it.
                this.networkDiscovery.broadcastData = matchName;
            }
            else
            {
                this.matchName = matchName;
            }
        }

        public void ResetMatchName()
        {
            this.matchName = "";
        }

        #endregion

        #region Tools

        /// <summary>
        /// The MatchGameInfo a match name or broadcast carries, or null when it is not JSON.
        /// </summary>
        MatchGameInfo ReadMatchGameInfo(string json)
        {
            try
            {
                // JsonUtility.FromJson throws ArgumentException for text that is not valid JSON;
                // valid JSON without these keys still yields an object, which is why callers also
                // check code for null.
                return JsonUtility.FromJson<MatchGameInfo>(json);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Evaluate if it is possible to obtani a date time as a float in version
        /// </summary>
        /// <param name="date"> A float representing the date time of the version (time when it has been build)</param>
        /// <param name="version">The version in "V.YYMMDD" format</param>
        /// <returns></returns>
        bool CanParseVersion(out float date, string version)
        {
            date = 0;
            string stringOutput = "";
            int firstDot = -1;

            try
            {
                // A null version makes IndexOf throw; the exception is caught and the method
                // returns false.
                firstDot = version.IndexOf('.');
            }
            catch (Exception e)
            {
                Debug.LogError("Wrong version format : " + version + " the correct format is \"v.YYMMDD\" " + e);
                return false;
            }

            // Takes the characters up to the first dot plus six more and parses them as a float.
            // "2.190301" has its dot at 1, needs at least 8 characters and yields 2.190301, while
            // "2.1903" is too short and a version without a dot fails. The part before the dot
            // dominates, so "3.190101" is greater than "2.191231".
            if (version.Length >= (firstDot + 7) && firstDot > -1)
            {
                for (int i = 0; i < firstDot + 7; i++)
                {
                    stringOutput += version[i];
                }

                try
                {
                    date = float.Parse(stringOutput);
                }
                catch (Exception e)
                {
                    Debug.LogError("Wrong format for version " + version + ", the correct format is \"v.YYMMDD\"");
                    Debug.LogError(e);
                    return false;
                }
            }
            else
            {
                Debug.LogError("Wrong format for version " + version + ", the correct format is \"v.YYMMDD\"");
                return false;
            }
            return true;
        }

        #endregion
    }
}
