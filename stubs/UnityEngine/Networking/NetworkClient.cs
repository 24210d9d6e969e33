// Stand-in for UNet's NetworkClient and ClientScene: the client's connection to the server (networkAddress "localhost" or
// "::ffff:127.0.0.1" is 127.0.0.1), and the client's copies of the server's spawned objects, made from the prefabs registered by
// name. The client is connected when the server's first message (its scene's name) arrives; while the client loads the scene the
// server named, the messages after it wait for the load.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        internal static NetworkClient current;
        readonly ConcurrentQueue<NetEvent> events = new ConcurrentQueue<NetEvent>();
        readonly NetworkManager manager;
        internal bool loadingScene;

        public static bool active { get { return current != null; } }
        public NetworkConnection connection { get; private set; }
        public bool isConnected { get; private set; }

        internal NetworkClient(NetworkManager manager)
        {
            current?.Shutdown();
            ClientScene.DestroyAllClientObjects();
            current = this;
            this.manager = manager;
            Replication.Hook();
        }

        internal void Connect(string address, int port)
        {
            if (address.StartsWith("::ffff:")) address = address.Substring("::ffff:".Length);
            if (address == "localhost") address = "127.0.0.1";
            connection = new NetworkConnection(0, address, events);
            if (!IPAddress.TryParse(address, out IPAddress ip))
            {
                Debug.LogError("Invalid network address: " + address);
                events.Enqueue(new NetEvent(NetEventType.Disconnect, connection, null));
                return;
            }
            connection.Connect(ip, port);
        }

        internal void Shutdown()
        {
            connection?.Close();
            isConnected = false;
            if (current == this) current = null;
        }

        /// <summary>Sends a command of a local player's copy to the server.</summary>
        internal void Send(NetworkBehaviour target, string method, object[] args)
        {
            byte[] message = target.spawned.CallMessage(MsgType.Command, target, Replication.Remote(target.GetType(), method, typeof(CommandAttribute)), args);
            if (message != null) connection.Send(message);
        }

        internal void Update()
        {
            if (!manager)
            {
                Shutdown();
                ClientScene.DestroyAllClientObjects();
                return;
            }
            while (current == this && !loadingScene && events.TryDequeue(out NetEvent e))
            {
                try
                {
                    Handle(e);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        void Handle(NetEvent e)
        {
            if (e.type == NetEventType.Connect) return;
            if (e.type == NetEventType.Disconnect)
            {
                isConnected = false;
                manager.OnClientDisconnect(connection);
                return;
            }
            var r = new NetworkReader(e.data);
            switch ((MsgType)r.ReadByte())
            {
                case MsgType.Scene:
                    string scene = r.ReadString();
                    if (!isConnected)
                    {
                        isConnected = true;
                        manager.ClientConnected(connection, scene);
                        break;
                    }
                    ClientScene.ready = connection.isReady = false;
                    if (!NetworkServer.active) manager.ClientChangeScene(scene);
                    break;
                case MsgType.Spawn:
                    ClientScene.Spawn(r);
                    break;
                case MsgType.Destroy:
                    if (ClientScene.objects.TryGetValue(r.ReadPackedUInt32(), out SpawnedObject gone))
                    {
                        ClientScene.objects.Remove(gone.netId);
                        Object.Destroy(gone.gameObject);
                    }
                    break;
                case MsgType.State:
                    if (ClientScene.objects.TryGetValue(r.ReadPackedUInt32(), out SpawnedObject o) && o.gameObject) o.ReadState(r, false);
                    break;
                case MsgType.Rpc:
                    uint netId = r.ReadPackedUInt32();
                    if (ClientScene.objects.TryGetValue(netId, out SpawnedObject target) && target.gameObject) target.Call(r, typeof(ClientRpcAttribute));
                    else Debug.LogWarning("Did not find target for RPC message for " + netId);
                    break;
                default:
                    Debug.LogError("Unknown message from the server");
                    break;
            }
        }
    }

    public class ClientScene
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<uint, SpawnedObject> objects = new Dictionary<uint, SpawnedObject>();
        internal static bool ready;

        /// <summary>A prefab the server may spawn on this client, known by its name.</summary>
        public static void RegisterPrefab(GameObject prefab)
        {
            if (prefab == null)
            {
                Debug.LogError("Could not register prefab because it was null");
                return;
            }
            // This stub keys prefabs by their name, so a second prefab with the same name replaces
            // the first. Unity keys them by the asset id of their NetworkIdentity and refuses a
            // prefab that has none.
            prefabs[prefab.name] = prefab;
        }

        /// <summary>Tells the server that this client has loaded the scene: it gets the spawned objects from now on.</summary>
        public static bool Ready(NetworkConnection conn)
        {
            if (ready)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=null");
                return false;
            }
            ready = conn.isReady = true;
            conn.Send(new[] { (byte)MsgType.Ready });
            return true;
        }

        /// <summary>Asks the server for this client's player object (NetworkManager.OnServerAddPlayer).</summary>
        public static bool AddPlayer(short playerControllerId)
        {
            NetworkClient client = NetworkClient.current;
            if (!ready || client == null)
            {
                Debug.LogError("Must call AddPlayer() with a connection the first time to become ready.");
                return false;
            }
            // Unlike Unity, the stub never checks playerControllerId, so a negative id or one
            // already in use is sent on to the server as it stands.
            var w = new NetworkWriter();
            w.Write((byte)MsgType.AddPlayer);
            w.WritePackedUInt32((uint)playerControllerId);
            client.connection.Send(w.ToArray());
            return true;
        }

        internal static bool HasLocalPlayer { get { return objects.Values.Any(o => o.localPlayer && o.gameObject); } }

        internal static void Spawn(NetworkReader r)
        {
            uint netId = r.ReadPackedUInt32();
            string asset = r.ReadString();
            Vector3 position = r.ReadVector3();
            Quaternion rotation = r.ReadQuaternion();
            bool localPlayer = r.ReadBoolean();
            if (objects.TryGetValue(netId, out SpawnedObject o) && o.gameObject)
            {
                o.ReadState(r, true);
                return;
            }
            if (!prefabs.TryGetValue(asset, out GameObject prefab) || !prefab)
            {
                Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? asset=" + asset + " netId=" + netId);
                return;
            }
            GameObject go = Object.Instantiate(prefab, position, rotation);
            o = new SpawnedObject(netId, go, asset, false) { localPlayer = localPlayer };
            objects[netId] = o;
            o.ReadState(r, true);
            foreach (NetworkBehaviour b in o.behaviours)
            {
                try
                {
                    b.PreStartClient();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void DestroyAllClientObjects()
        {
            foreach (SpawnedObject o in objects.Values)
                if (o.gameObject) Object.Destroy(o.gameObject);
            objects.Clear();
            ready = false;
        }

        internal static void Clear()
        {
            DestroyAllClientObjects();
            prefabs.Clear();
        }
    }
}
