// Stand-in for UNet's NetworkManager: the singleton (set when it wakes, kept across scene loads) that starts a server or a
// client, has the server load onlineScene and the clients follow, makes each client's player object at a NetworkStartPosition,
// and answers the network's events through UNet's virtual callbacks with their default behaviour. Also NetworkStartPosition and
// PlayerSpawnMethod.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public enum PlayerSpawnMethod { Random = 0, RoundRobin = 1 }

    public class NetworkStartPosition : MonoBehaviour { }

    public class NetworkManager : MonoBehaviour, IEngineAwake
    {
        public static NetworkManager singleton;
        internal static string networkSceneName = "";
        static string loadingScene;
        static NetworkManager loadingManager;
        static int startPositionIndex;

        [SerializeField] int m_NetworkPort = 7777;
        [SerializeField] string m_NetworkAddress = "localhost";
        [SerializeField] bool m_DontDestroyOnLoad = true;
        [SerializeField] string m_OnlineScene = "";
        [SerializeField] GameObject m_PlayerPrefab;
        [SerializeField] PlayerSpawnMethod m_PlayerSpawnMethod;
        [SerializeField] List<GameObject> m_SpawnPrefabs = new List<GameObject>();

        [NonSerialized] public MatchInfo matchInfo;
        [NonSerialized] public NetworkMatch matchMaker;
        [NonSerialized] NetworkClient client;
        [NonSerialized] NetworkConnection clientReadyConnection;
        [NonSerialized] bool clientLoadedScene;

        public int networkPort { get { return m_NetworkPort; } set { m_NetworkPort = value; } }
        public string networkAddress { get { return m_NetworkAddress; } set { m_NetworkAddress = value; } }
        public bool dontDestroyOnLoad { get { return m_DontDestroyOnLoad; } set { m_DontDestroyOnLoad = value; } }
        public string onlineScene { get { return m_OnlineScene; } set { m_OnlineScene = value; } }
        public GameObject playerPrefab { get { return m_PlayerPrefab; } set { m_PlayerPrefab = value; } }
        public PlayerSpawnMethod playerSpawnMethod { get { return m_PlayerSpawnMethod; } set { m_PlayerSpawnMethod = value; } }
        public List<GameObject> spawnPrefabs { get { return m_SpawnPrefabs; } }

        void IEngineAwake.EngineAwake() { InitializeSingleton(); }

        void InitializeSingleton()
        {
            if (singleton == this) return;
            if (!m_DontDestroyOnLoad)
            {
                singleton = this;
                return;
            }
            if (singleton != null)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartMatchMaker() { matchMaker = gameObject.AddComponent<NetworkMatch>(); }

        #region Start and stop
        /// <summary>
        /// The config argument is ignored in this stub, unlike UNet, which configures the server
        /// with that ConnectionConfig.
        /// </summary>
        public bool StartServer(ConnectionConfig config, int maxConnections) { return StartServer((MatchInfo)null, maxConnections); }

        /// <summary>Serves a match: on the port NetworkServer.Listen(matchInfo, port) listens on, or else on networkPort.</summary>
        public bool StartServer(MatchInfo info) { return StartServer(info, int.MaxValue); }

        bool StartServer(MatchInfo info, int maxConnections)
        {
            InitializeSingleton();
            OnStartServer();
            if (!NetworkServer.active && !NetworkServer.Listen(m_NetworkPort))
            {
                Debug.LogError("StartServer listen failed.");
                return false;
            }
            if (info != null) NetworkMatch.Serve(info, NetworkServer.listenPort);
            NetworkServer.manager = this;
            NetworkServer.maxConnections = maxConnections;
            if (!string.IsNullOrEmpty(m_OnlineScene) && m_OnlineScene != SceneManager.activeSceneName) ServerChangeScene(m_OnlineScene);
            else networkSceneName = m_OnlineScene ?? "";
            return true;
        }

        public NetworkClient StartClient() { return StartClient(null); }

        /// <summary>Joins a match: connects to the address and port its host recorded.</summary>
        public NetworkClient StartClient(MatchInfo info)
        {
            InitializeSingleton();
            matchInfo = info;
            if (info == null && string.IsNullOrEmpty(m_NetworkAddress))
            {
                Debug.LogError("Must set the Network Address field in the manager");
                return null;
            }
            client = new NetworkClient(this);
            if (m_PlayerPrefab != null) ClientScene.RegisterPrefab(m_PlayerPrefab);
            foreach (GameObject prefab in m_SpawnPrefabs)
                if (prefab != null) ClientScene.RegisterPrefab(prefab);
            if (info != null) client.Connect(info.address, info.port);
            else client.Connect(m_NetworkAddress, m_NetworkPort);
            OnStartClient(client);
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            networkSceneName = "";
            StopMatchMaker();
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
            StopMatchMaker();
            ClientScene.DestroyAllClientObjects();
        }

        void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
            matchInfo = null;
        }
        #endregion

        #region Scenes
        void ServerChangeScene(string newSceneName)
        {
            NetworkServer.SetAllClientsNotReady();
            networkSceneName = newSceneName;
            LoadScene(newSceneName);
            var w = new NetworkWriter();
            w.Write((byte)MsgType.Scene);
            w.Write(newSceneName);
            NetworkServer.SendToAll(w.ToArray());
            startPositionIndex = 0;
        }

        internal void ClientChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName)) return;
            networkSceneName = newSceneName;
            client.loadingScene = true;
            LoadScene(newSceneName);
        }

        void LoadScene(string name)
        {
            loadingScene = name;
            loadingManager = this;
            SceneManager.LoadScene(name, LoadSceneMode.Single);
        }

        internal static void SceneLoaded(string name)
        {
            NetworkManager manager = loadingManager;
            if (name != loadingScene || manager == null) return;
            loadingScene = null;
            loadingManager = null;
            if (manager.client != null) manager.client.loadingScene = false;
            manager.FinishLoadScene();
        }

        void FinishLoadScene()
        {
            if (clientReadyConnection != null)
            {
                clientLoadedScene = true;
                OnClientConnect(clientReadyConnection);
                clientReadyConnection = null;
            }
            if (NetworkServer.active) OnServerSceneChanged(networkSceneName);
            if (client != null && client.isConnected) OnClientSceneChanged(client.connection);
        }

        /// <summary>The server has welcomed this client with its scene: the client loads it first, unless it is there already.</summary>
        internal void ClientConnected(NetworkConnection conn, string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName) || SceneManager.activeSceneName == sceneName)
            {
                clientLoadedScene = false;
                OnClientConnect(conn);
                return;
            }
            clientReadyConnection = conn;
            ClientChangeScene(sceneName);
        }

        /// <summary>The next NetworkStartPosition in the scene: in turn (RoundRobin) or at random, by playerSpawnMethod.</summary>
        public Transform GetStartPosition()
        {
            // This stub searches the scene for NetworkStartPosition components on every call, so
            // RoundRobin follows the order the search returns. UNet's manager instead keeps a list
            // that each NetworkStartPosition joins when it wakes.
            List<Transform> positions = FindObjectsOfType<NetworkStartPosition>().Select(p => p.transform).ToList();
            if (positions.Count == 0) return null;
            if (m_PlayerSpawnMethod == PlayerSpawnMethod.Random) return positions[Random.Range(0, positions.Count)];
            if (startPositionIndex >= positions.Count) startPositionIndex = 0;
            return positions[startPositionIndex++];
        }

        internal static void Clear()
        {
            singleton = null;
            networkSceneName = "";
            loadingScene = null;
            loadingManager = null;
            startPositionIndex = 0;
        }
        #endregion

        #region Callbacks (UNet's default behaviour)
        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }

        public virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }

        /// <summary>
        /// This stub does not check that the player prefab has a NetworkIdentity. UNet's default
        /// logs an error and adds no player when it lacks one.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (m_PlayerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (conn.players.TryGetValue(playerControllerId, out GameObject existing) && existing)
            {
                Debug.LogError("There is already a player at that playerControllerId for this connections.");
                return;
            }
            Transform start = GetStartPosition();
            GameObject player = start != null
                ? Instantiate(m_PlayerPrefab, start.position, start.rotation)
                : Instantiate(m_PlayerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerSceneChanged(string sceneName) { }

        /// <summary>
        /// This stub always readies the connection and adds player 0. UNet's default adds the
        /// player only while the manager's autoCreatePlayer is set, and OnClientSceneChanged
        /// follows the same rule.
        /// </summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (clientLoadedScene) return;
            ClientScene.Ready(conn);
            ClientScene.AddPlayer(0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (!ClientScene.HasLocalPlayer) ClientScene.AddPlayer(0);
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
        #endregion
    }
}
