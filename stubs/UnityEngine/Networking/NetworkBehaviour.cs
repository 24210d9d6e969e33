// Stand-in for UNet's NetworkBehaviour and its attributes. The weaver's API (stubs/Weaver calls these at the start of each method
// marked [Command] or [ClientRpc], with the method's name and its arguments boxed in order; when one returns true the method
// returns at once, otherwise its body runs):
//   public static bool NetworkBehaviour.InterceptCommand(NetworkBehaviour target, string method, object[] args)
//     on a client's copy of its local player: sends the command to the server, where it runs on the server's copy; with no
//     client active: "called on server" error, no run.
//   public static bool NetworkBehaviour.InterceptRpc(NetworkBehaviour target, string method, object[] args)
//     on the server (NetworkServer.active): sends the RPC to every ready client, where it runs on that client's copy, not on the
//     server's own copy; anywhere else: "called on client" error, no run.
// [SyncVar] fields of the server's copies reach the clients' copies when they change (NetworkServer, each frame).
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { }

    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }
        public uint Value { get; }
        public override string ToString() { return Value.ToString(); }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] internal SpawnedObject spawned;

        /// <summary>This is the server's copy of a spawned object, and the server runs.</summary>
        public bool isServer { get { return spawned != null && spawned.onServer && NetworkServer.active; } }
        /// <summary>This is a client's copy of a spawned object.</summary>
        public bool isClient { get { return spawned != null && !spawned.onServer; } }
        /// <summary>This is the owning client's copy of its player object.</summary>
        public bool isLocalPlayer { get { return spawned != null && spawned.localPlayer; } }
        public NetworkInstanceId netId { get { return new NetworkInstanceId(spawned?.netId ?? 0); } }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        public virtual void PreStartClient() { }

        public static bool InterceptCommand(NetworkBehaviour target, string method, object[] args)
        {
            if (Replication.Invoking(target, method)) return false;
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function " + method + " called on server.");
                return true;
            }
            if (target.isServer) return false;
            if (!target.isLocalPlayer)
            {
                Debug.LogWarning("Trying to send command for object without authority.");
                return true;
            }
            NetworkClient.current.Send(target, method, args);
            return true;
        }

        public static bool InterceptRpc(NetworkBehaviour target, string method, object[] args)
        {
            if (Replication.Invoking(target, method)) return false;
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function " + method + " called on client.");
                return true;
            }
            if (!target.isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object");
                return true;
            }
            NetworkServer.SendRpc(target, method, args);
            return true;
        }
    }
}
