// Stand-in for UNet's NetworkServer: listens on TCP 127.0.0.1, keeps the clients' connections and the objects spawned on them
// (each with a netId, made on every ready client from the prefab of the same name). Each frame it first tells the ready clients
// which objects were destroyed and which [SyncVar]s changed during the last frame, then handles what the clients sent, through
// the NetworkManager that started it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        static TcpListener listener;
        static ConcurrentQueue<NetEvent> events = new ConcurrentQueue<NetEvent>();
        static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        static readonly SortedDictionary<uint, SpawnedObject> objects = new SortedDictionary<uint, SpawnedObject>();
        static uint nextNetId = 1;
        static int nextConnectionId;
        internal static NetworkManager manager;
        internal static int maxConnections = int.MaxValue;
        internal static int listenPort;

        public static bool active { get; private set; }

        /// <summary>Serves a match of the matchmaker: listens on that port and records it in the match, for the joining clients.</summary>
        public static bool Listen(MatchInfo matchInfo, int listenPort)
        {
            if (!Listen(listenPort)) return false;
            NetworkMatch.Serve(matchInfo, listenPort);
            return true;
        }

        internal static bool Listen(int port)
        {
            if (active) Shutdown();
            var socket = new TcpListener(IPAddress.Loopback, port);
            try
            {
                socket.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Listen on port " + port + " failed: " + e.Message);
                return false;
            }
            Replication.Hook();
            listener = socket;
            listenPort = port;
            events = new ConcurrentQueue<NetEvent>();
            active = true;
            Task.Run(() => Accept(socket, events));
            return true;
        }

        static async Task Accept(TcpListener socket, ConcurrentQueue<NetEvent> queue)
        {
            try
            {
                while (true)
                {
                    TcpClient client = await socket.AcceptTcpClientAsync().ConfigureAwait(false);
                    var address = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
                    new NetworkConnection(Interlocked.Increment(ref nextConnectionId), "::ffff:" + address.MapToIPv4(), queue).Accepted(client);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Internal in this stub, so it can be called only through StopHost or a new Listen. UNet's
        /// NetworkServer.Shutdown is public.
        /// </summary>
        internal static void Shutdown()
        {
            if (!active) return;
            active = false;
            listener.Stop();
            listener = null;
            foreach (NetworkConnection conn in connections) conn.Close();
            connections.Clear();
            while (events.TryDequeue(out NetEvent e)) e.connection.Close();
            foreach (SpawnedObject o in objects.Values)
                foreach (NetworkBehaviour b in o.behaviours) b.spawned = null;
            objects.Clear();
            manager = null;
            maxConnections = int.MaxValue;
        }

        /// <summary>
        /// Spawns any GameObject in this stub without checking for a NetworkIdentity. UNet's Spawn
        /// logs an error and spawns nothing when the object has none.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            SpawnObject(obj, null);
        }

        /// <summary>
        /// This stub accepts any playerControllerId and does not require a NetworkIdentity on the
        /// player. UNet's AddPlayerForConnection returns false for a negative id or a player
        /// without a NetworkIdentity.
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn.players.TryGetValue(playerControllerId, out GameObject existing) && existing)
            {
                Debug.LogError("AddPlayer: player object already exists for playerControllerId of " + playerControllerId);
                return false;
            }
            conn.players[playerControllerId] = player;
            SpawnObject(player, conn);
            return true;
        }

        /// <summary>The connection gets every spawned object, then each one spawned later.</summary>
        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn.isReady) return;
            conn.isReady = true;
            foreach (SpawnedObject o in objects.Values.Where(o => o.gameObject).ToList()) conn.Send(o.SpawnMessage(conn));
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (GameObject player in conn.players.Values)
            {
                if (!player) continue;
                SpawnedObject o = objects.Values.FirstOrDefault(s => s.gameObject == player);
                if (o != null) Despawn(o);
                Object.Destroy(player);
            }
            conn.players.Clear();
        }

        internal static void SetAllClientsNotReady()
        {
            foreach (NetworkConnection conn in connections) conn.isReady = false;
        }

        internal static void SendToAll(byte[] message)
        {
            foreach (NetworkConnection conn in connections) conn.Send(message);
        }

        static void SendToReady(byte[] message)
        {
            foreach (NetworkConnection conn in connections.Where(c => c.isReady)) conn.Send(message);
        }

        static void SpawnObject(GameObject obj, NetworkConnection owner)
        {
            if (obj.GetComponents<NetworkBehaviour>().Any(b => b.spawned != null)) return;
            var o = new SpawnedObject(nextNetId++, obj, Replication.AssetName(obj), true) { owner = owner };
            objects[o.netId] = o;
            foreach (NetworkConnection conn in connections.Where(c => c.isReady)) conn.Send(o.SpawnMessage(conn));
        }

        static void Despawn(SpawnedObject o)
        {
            objects.Remove(o.netId);
            var w = new NetworkWriter();
            w.Write((byte)MsgType.Destroy);
            w.WritePackedUInt32(o.netId);
            SendToReady(w.ToArray());
        }

        internal static void SendRpc(NetworkBehaviour target, string method, object[] args)
        {
            byte[] message = target.spawned.CallMessage(MsgType.Rpc, target, Replication.Remote(target.GetType(), method, typeof(ClientRpcAttribute)), args);
            if (message != null) SendToReady(message);
        }

        internal static void Update()
        {
            if (!active) return;
            if ((object)manager != null && !manager)
            {
                Shutdown();
                return;
            }
            foreach (SpawnedObject o in objects.Values.ToList())
            {
                try
                {
                    if (!o.gameObject) Despawn(o);
                    else if (o.StateMessage() is byte[] state) SendToReady(state);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            while (active && manager != null && events.TryDequeue(out NetEvent e))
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

        static void Handle(NetEvent e)
        {
            NetworkConnection conn = e.connection;
            if (e.type == NetEventType.Connect)
            {
                if (connections.Count >= maxConnections)
                {
                    conn.Close();
                    return;
                }
                connections.Add(conn);
                var w = new NetworkWriter();
                w.Write((byte)MsgType.Scene);
                w.Write(NetworkManager.networkSceneName);
                conn.Send(w.ToArray());
                manager.OnServerConnect(conn);
                return;
            }
            if (e.type == NetEventType.Disconnect)
            {
                if (connections.Remove(conn)) manager.OnServerDisconnect(conn);
                return;
            }
            if (!connections.Contains(conn)) return;
            var r = new NetworkReader(e.data);
            switch ((MsgType)r.ReadByte())
            {
                case MsgType.Ready:
                    manager.OnServerReady(conn);
                    break;
                case MsgType.AddPlayer:
                    manager.OnServerAddPlayer(conn, (short)r.ReadPackedUInt32());
                    break;
                case MsgType.Command:
                    uint netId = r.ReadPackedUInt32();
                    if (!objects.TryGetValue(netId, out SpawnedObject o) || !o.gameObject)
                        Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                    else if (o.owner != conn)
                        Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
                    else
                        o.Call(r, typeof(CommandAttribute));
                    break;
                default:
                    Debug.LogError("Unknown message from connection " + conn.connectionId);
                    break;
            }
        }
    }
}
