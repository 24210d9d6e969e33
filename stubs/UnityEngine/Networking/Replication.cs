// Stand-in for UNet's replication internals (NetworkIdentity, the weaver's generated code, the HLAPI's message loop): the record
// of a spawned object, its state ([SyncVar] fields found by reflection, and OnSerialize/OnDeserialize), the arguments of commands
// and RPCs, and the frame hook (Engine.FrameStarted) that runs the server and the client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Turns spawned objects, their [SyncVar] fields, their OnSerialize output, and command and RPC
    /// calls into byte messages, and applies them on the other peer. Both sides address a behaviour
    /// by its index in GetComponents and a field by its index in SyncVars, which lists base classes
    /// first and drops types with no serializer, so the component and field layout must match on
    /// every peer. The server's copy keeps the values it last sent, and StateMessage writes only
    /// the values that differ, plus the OnSerialize bytes when OnSerialize reports dirty. A
    /// received call runs through Invoke, whose one-shot flag lets Invoking report that call so the
    /// method body runs.
    /// </summary>
    internal enum MsgType : byte { Scene, Spawn, Destroy, State, Rpc, Ready, AddPlayer, Command }

    /// <summary>A spawned object: one per copy, on the server or on a client, found by its netId.</summary>
    internal sealed class SpawnedObject
    {
        internal readonly uint netId;
        internal readonly GameObject gameObject;
        internal readonly string assetName;
        internal readonly NetworkBehaviour[] behaviours;
        internal readonly bool onServer;
        internal NetworkConnection owner;
        internal bool localPlayer;
        readonly object[][] sent;

        internal SpawnedObject(uint netId, GameObject gameObject, string assetName, bool onServer)
        {
            this.netId = netId;
            this.gameObject = gameObject;
            this.assetName = assetName;
            this.onServer = onServer;
            behaviours = gameObject.GetComponents<NetworkBehaviour>();
            foreach (NetworkBehaviour b in behaviours) b.spawned = this;
            if (onServer) sent = behaviours.Select(b => Replication.SyncVars(b.GetType()).Select(f => f.GetValue(b)).ToArray()).ToArray();
        }

        internal byte[] SpawnMessage(NetworkConnection to)
        {
            var w = new NetworkWriter();
            w.Write((byte)MsgType.Spawn);
            w.WritePackedUInt32(netId);
            w.Write(assetName);
            w.Write(gameObject.transform.position);
            w.Write(gameObject.transform.rotation);
            w.Write(owner == to);
            WriteState(w, true);
            return w.ToArray();
        }

        /// <summary>The [SyncVar]s changed since they were last sent, and what OnSerialize reports dirty; null if nothing changed.</summary>
        internal byte[] StateMessage()
        {
            var w = new NetworkWriter();
            w.Write((byte)MsgType.State);
            w.WritePackedUInt32(netId);
            return WriteState(w, false) ? w.ToArray() : null;
        }

        bool WriteState(NetworkWriter w, bool initial)
        {
            var body = new NetworkWriter();
            uint count = 0;
            for (int i = 0; i < behaviours.Length; i++)
            {
                NetworkBehaviour b = behaviours[i];
                FieldInfo[] fields = Replication.SyncVars(b.GetType());
                var changed = new List<int>();
                for (int f = 0; f < fields.Length; f++)
                {
                    object value = fields[f].GetValue(b);
                    // A change is found by comparing each value with the one last sent, so a field
                    // set and then set back before a send goes unsent; UNet's weaver instead marks
                    // dirty bits through generated property setters.
                    if (initial || !Equals(value, sent[i][f])) changed.Add(f);
                    if (!initial) sent[i][f] = value;
                }
                var custom = new NetworkWriter();
                bool dirty = b.OnSerialize(custom, initial);
                if (!initial && changed.Count == 0 && !dirty) continue;
                count++;
                body.WritePackedUInt32((uint)i);
                body.WritePackedUInt32((uint)changed.Count);
                foreach (int f in changed)
                {
                    body.WritePackedUInt32((uint)f);
                    NetworkCodec.Write(body, fields[f].FieldType, fields[f].GetValue(b));
                }
                byte[] bytes = custom.ToArray();
                body.Write(initial || dirty);
                if (initial || dirty) body.WriteBytesAndSize(bytes, bytes.Length);
            }
            w.WritePackedUInt32(count);
            w.WriteRaw(body.ToArray());
            return count > 0;
        }

        /// <summary>Sets on a client's copy the state that the server's copy wrote.</summary>
        internal void ReadState(NetworkReader r, bool initial)
        {
            uint count = r.ReadPackedUInt32();
            for (uint n = 0; n < count; n++)
            {
                NetworkBehaviour b = behaviours[r.ReadPackedUInt32()];
                FieldInfo[] fields = Replication.SyncVars(b.GetType());
                uint changed = r.ReadPackedUInt32();
                for (uint c = 0; c < changed; c++)
                {
                    FieldInfo field = fields[r.ReadPackedUInt32()];
                    field.SetValue(b, NetworkCodec.Read(r, field.FieldType));
                }
                if (r.ReadBoolean()) b.OnDeserialize(new NetworkReader(r.ReadBytesAndSize()), initial);
            }
        }

        /// <summary>A command's or an RPC's message: the object, the behaviour, the method by name and its arguments.</summary>
        internal byte[] CallMessage(MsgType type, NetworkBehaviour target, MethodInfo method, object[] args)
        {
            var w = new NetworkWriter();
            w.Write((byte)type);
            w.WritePackedUInt32(netId);
            w.WritePackedUInt32((uint)Array.IndexOf(behaviours, target));
            w.Write(method.Name);
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!NetworkCodec.CanWrite(parameters[i].ParameterType))
                {
                    Debug.LogError(method.Name + ": no serializer for the parameter type " + parameters[i].ParameterType);
                    return null;
                }
                NetworkCodec.Write(w, parameters[i].ParameterType, args[i]);
            }
            return w.ToArray();
        }

        /// <summary>Runs on this copy the command or RPC of a message read up to its behaviour index.</summary>
        internal void Call(NetworkReader r, Type attribute)
        {
            NetworkBehaviour target = behaviours[r.ReadPackedUInt32()];
            string name = r.ReadString();
            MethodInfo method = Replication.Remote(target.GetType(), name, attribute);
            if (method == null)
            {
                Debug.LogError("Found no " + attribute.Name.Replace("Attribute", "") + " " + name + " on " + target.GetType());
                return;
            }
            object[] args = method.GetParameters().Select(p => NetworkCodec.Read(r, p.ParameterType)).ToArray();
            Replication.Invoke(target, method, args);
        }
    }

    internal static class Replication
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> syncVars = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> remotes = new Dictionary<(Type, string, Type), MethodInfo>();
        static NetworkBehaviour invokingTarget;
        static string invokingMethod;
        static bool hooked;

        /// <summary>The [SyncVar] fields of a behaviour type, base classes' first.</summary>
        internal static FieldInfo[] SyncVars(Type type)
        {
            if (syncVars.TryGetValue(type, out FieldInfo[] found)) return found;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
                fields.InsertRange(0, t.GetFields(Declared).Where(f => f.IsDefined(typeof(SyncVarAttribute), false)));
            foreach (FieldInfo f in fields.Where(f => !NetworkCodec.CanWrite(f.FieldType)))
                Debug.LogError("SyncVar " + type.Name + "." + f.Name + ": no serializer for the type " + f.FieldType);
            return syncVars[type] = fields.Where(f => NetworkCodec.CanWrite(f.FieldType)).ToArray();
        }

        /// <summary>The method marked [Command] or [ClientRpc] of that name on a behaviour type or its bases.</summary>
        internal static MethodInfo Remote(Type type, string name, Type attribute)
        {
            var key = (type, name, attribute);
            if (remotes.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(NetworkBehaviour); t = t.BaseType)
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.IsDefined(attribute, false));
            return remotes[key] = found;
        }

        /// <summary>Calls a received command or RPC: the weaver's hook at the start of its body lets this one call through.</summary>
        internal static void Invoke(NetworkBehaviour target, MethodInfo method, object[] args)
        {
            invokingTarget = target;
            invokingMethod = method.Name;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            finally
            {
                invokingTarget = null;
                invokingMethod = null;
            }
        }

        /// <summary>True once for the call that Invoke makes: its body runs.</summary>
        internal static bool Invoking(NetworkBehaviour target, string method)
        {
            if (!ReferenceEquals(target, invokingTarget) || method != invokingMethod) return false;
            invokingTarget = null;
            invokingMethod = null;
            return true;
        }

        /// <summary>The name a spawned instance is known by on every peer: its prefab's, without Instantiate's "(Clone)".</summary>
        internal static string AssetName(GameObject go)
        {
            string name = go.name;
            while (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - "(Clone)".Length);
            return name;
        }

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.FrameStarted += () =>
            {
                NetworkServer.Update();
                NetworkClient.current?.Update();
            };
            Engine.SceneLoaded += NetworkManager.SceneLoaded;
            Engine.Resetting += () =>
            {
                NetworkServer.Shutdown();
                NetworkClient.current?.Shutdown();
                ClientScene.Clear();
                NetworkManager.Clear();
            };
        }
    }

    /// <summary>Arguments and [SyncVar] values on the wire: bool, byte, int, uint (packed), float, string, byte[], Vector3,
    /// Quaternion, enums as their underlying type, and any other type through the game's generated serializers
    /// (static void X(NetworkWriter, T) and static T Y(NetworkReader), found by reflection).</summary>
    internal static class NetworkCodec
    {
        static readonly Dictionary<Type, (MethodInfo write, MethodInfo read)> generated = new Dictionary<Type, (MethodInfo, MethodInfo)>();

        internal static bool CanWrite(Type t)
        {
            if (t.IsEnum) t = Enum.GetUnderlyingType(t);
            return t == typeof(bool) || t == typeof(byte) || t == typeof(int) || t == typeof(uint) || t == typeof(float) || t == typeof(string)
                || t == typeof(byte[]) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color) || Generated(t).write != null && Generated(t).read != null;
        }

        internal static void Write(NetworkWriter w, Type t, object value)
        {
            if (t.IsEnum)
            {
                t = Enum.GetUnderlyingType(t);
                value = Convert.ChangeType(value, t);
            }
            if (t == typeof(bool)) w.Write((bool)value);
            else if (t == typeof(byte)) w.Write((byte)value);
            else if (t == typeof(int)) w.Write((int)value);
            else if (t == typeof(uint)) w.WritePackedUInt32((uint)value);
            else if (t == typeof(float)) w.Write((float)value);
            else if (t == typeof(string)) w.Write((string)value);
            else if (t == typeof(byte[])) w.WriteBytesAndSize((byte[])value, ((byte[])value)?.Length ?? 0);
            else if (t == typeof(Vector3)) w.Write((Vector3)value);
            else if (t == typeof(Quaternion)) w.Write((Quaternion)value);
            else if (t == typeof(Color))
            {
                var c = (Color)value;
                w.Write(c.r);
                w.Write(c.g);
                w.Write(c.b);
                w.Write(c.a);
            }
            else Generated(t).write.Invoke(null, new[] { w, value });
        }

        internal static object Read(NetworkReader r, Type t)
        {
            if (t.IsEnum) return Enum.ToObject(t, Read(r, Enum.GetUnderlyingType(t)));
            if (t == typeof(bool)) return r.ReadBoolean();
            if (t == typeof(byte)) return r.ReadByte();
            if (t == typeof(int)) return r.ReadInt32();
            if (t == typeof(uint)) return r.ReadPackedUInt32();
            if (t == typeof(float)) return r.ReadSingle();
            if (t == typeof(string)) return r.ReadString();
            if (t == typeof(byte[])) return r.ReadBytesAndSize();
            if (t == typeof(Vector3)) return r.ReadVector3();
            if (t == typeof(Quaternion)) return r.ReadQuaternion();
            if (t == typeof(Color)) return new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            try
            {
                return Generated(t).read.Invoke(null, new object[] { r });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static (MethodInfo write, MethodInfo read) Generated(Type t)
        {
            if (generated.TryGetValue(t, out var found)) return found;
            string engine = typeof(NetworkWriter).Assembly.GetName().Name;
            var assemblies = new[] { t.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a != t.Assembly && a.GetReferencedAssemblies().Any(n => n.Name == engine)));
            foreach (Assembly assembly in assemblies)
                foreach (Type holder in Types(assembly).Where(h => !h.ContainsGenericParameters))
                    foreach (MethodInfo m in holder.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsGenericMethodDefinition) continue;
                        ParameterInfo[] p = m.GetParameters();
                        if (found.write == null && m.ReturnType == typeof(void) && p.Length == 2 && p[0].ParameterType == typeof(NetworkWriter) && p[1].ParameterType == t)
                            found.write = m;
                        if (found.read == null && m.ReturnType == t && p.Length == 1 && p[0].ParameterType == typeof(NetworkReader))
                            found.read = m;
                    }
            return generated[t] = found;
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
