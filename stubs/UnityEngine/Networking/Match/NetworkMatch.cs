// Stand-in for Unity's matchmaker service (UNet's NetworkMatch, MatchInfo, MatchInfoSnapshot): the listed matches are files in a
// folder that the processes of one machine share (environment variable MATCHMAKER_DIR; default "unet-matches" under the temp
// folder). A match records its host's address and port (the port its server listens on), so that StartClient(MatchInfo)
// connects to it directly. Each answer comes on a later frame, from a coroutine on this component, as the service's did; a match
// whose host process has ended is dropped, as the service dropped a match whose host went away.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public string address { get; private set; }
        public int port { get; private set; }
        public int domain { get; private set; }
        public NetworkID networkId { get; private set; }
        public NetworkAccessToken accessToken { get; private set; }
        public NodeID nodeId { get; private set; }
        /// <summary>
        /// usingRelay is never set here, so it stays false, whereas Unity's MatchInfo took it from
        /// the service's answer.
        /// </summary>
        public bool usingRelay { get; private set; }

        internal MatchInfo(MatchRecord record, NodeID nodeId)
        {
            address = record.address;
            port = record.port;
            domain = record.domain;
            networkId = (NetworkID)record.networkId;
            accessToken = new NetworkAccessToken(Convert.FromBase64String(record.accessToken));
            this.nodeId = nodeId;
        }

        public override string ToString() { return networkId + " @ " + address + ":" + port + " [" + nodeId + "," + usingRelay + "]"; }
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; private set; }
        public NodeID hostNodeId { get; private set; }
        public string name { get; private set; }
        public int maxSize { get; private set; }

        internal MatchInfoSnapshot(MatchRecord record)
        {
            networkId = (NetworkID)record.networkId;
            // hostNodeId is the fixed value 1 in this stub, while Unity's snapshot carries the
            // node id that the service gave the match's host.
            hostNodeId = NetworkMatch.HostNode;
            name = record.name;
            maxSize = (int)record.size;
        }
    }

    /// <summary>A match as the service keeps it: one file each.</summary>
    internal sealed class MatchRecord
    {
        public ulong networkId;
        public string name;
        public uint size;
        public bool advertise;
        public string password;
        public int domain;
        public string address;
        public int port;
        public int hostProcess;
        public string accessToken;
        public long created;
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        internal const NodeID HostNode = (NodeID)1;

        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // The address is always loopback and the client addresses and Elo score are ignored
            // here, whereas Unity sends those to its service and takes the address and port from
            // the service's answer.
            return Answer(() =>
            {
                var record = new MatchRecord
                {
                    networkId = (ulong)System.Random.Shared.NextInt64(1, long.MaxValue),
                    name = matchName ?? "",
                    size = matchSize,
                    advertise = matchAdvertise,
                    password = matchPassword ?? "",
                    domain = requestDomain,
                    address = "127.0.0.1",
                    port = NetworkManager.singleton ? NetworkManager.singleton.networkPort : 7777,
                    hostProcess = Environment.ProcessId,
                    accessToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(64)),
                    created = DateTime.UtcNow.Ticks
                };
                Save(record);
                callback(true, "", new MatchInfo(record, HostNode));
            });
        }

        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            return Answer(() =>
            {
                // The Elo target is ignored in this stub, unlike Unity, which sends it to the
                // service with the request.
                List<MatchInfoSnapshot> matches = All()
                    .Where(m => m.domain == requestDomain && m.advertise)
                    .Where(m => string.IsNullOrEmpty(matchNameFilter) || m.name.IndexOf(matchNameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Where(m => !filterOutPrivateMatchesFromResults || m.password == "")
                    .OrderBy(m => m.created)
                    .Skip(startPageNumber * resultPageSize).Take(resultPageSize)
                    .Select(m => new MatchInfoSnapshot(m)).ToList();
                callback(true, "", matches);
            });
        }

        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // The client addresses and Elo score are ignored, and the node id is drawn at random
            // from 2 to 65535, whereas Unity sends those values and takes the node id from the
            // service's answer.
            return Answer(() =>
            {
                MatchRecord record = Find(netId, requestDomain);
                if (record == null) callback(false, "Match not found", null);
                else if (record.password != (matchPassword ?? "")) callback(false, "Wrong password", null);
                else callback(true, "", new MatchInfo(record, (NodeID)System.Random.Shared.Next(2, ushort.MaxValue + 1)));
            });
        }

        /// <summary>The match ends when asked (the request has reached the service even if its caller is gone before the answer).</summary>
        public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            MatchRecord record = Find(netId, requestDomain);
            if (record != null) File.Delete(PathOf(record.networkId));
            return Answer(() => callback(record != null, record != null ? "" : "Match not found"));
        }

        /// <summary>A node leaves its match when it asks; the host's leaving ends the match.</summary>
        public Coroutine DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            MatchRecord record = Find(netId, requestDomain);
            if (record != null && dropNodeId == HostNode) File.Delete(PathOf(record.networkId));
            return Answer(() => callback(record != null, record != null ? "" : "Match not found"));
        }

        Coroutine Answer(Action answer) { return StartCoroutine(Later(answer)); }

        IEnumerator Later(Action answer)
        {
            yield return null;
            answer();
        }

        /// <summary>Records that this process serves the match on that port (NetworkServer.Listen, StartServer).</summary>
        internal static void Serve(MatchInfo info, int port)
        {
            MatchRecord record = Read(PathOf((ulong)info.networkId));
            if (record == null) return;
            record.port = port;
            record.hostProcess = Environment.ProcessId;
            Save(record);
        }

        static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MATCHMAKER_DIR");
                if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "unet-matches");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string PathOf(ulong networkId) { return Path.Combine(Folder, networkId + ".match"); }

        static MatchRecord Find(NetworkID netId, int domain)
        {
            MatchRecord record = All().FirstOrDefault(m => m.networkId == (ulong)netId);
            return record != null && record.domain == domain ? record : null;
        }

        /// <summary>The matches whose host still runs; the others are removed.</summary>
        static List<MatchRecord> All()
        {
            var found = new List<MatchRecord>();
            foreach (string path in Directory.GetFiles(Folder, "*.match"))
            {
                MatchRecord record = Read(path);
                if (record == null) continue;
                if (HostRuns(record.hostProcess)) found.Add(record);
                else File.Delete(path);
            }
            return found;
        }

        static bool HostRuns(int processId)
        {
            try
            {
                using (Process process = Process.GetProcessById(processId)) return !process.HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static MatchRecord Read(string path)
        {
            try
            {
                return JsonConvert.DeserializeObject<MatchRecord>(File.ReadAllText(path));
            }
            catch (Exception)
            {
                return null;
            }
        }

        static void Save(MatchRecord record)
        {
            string path = PathOf(record.networkId);
            string temporary = path + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(temporary, JsonConvert.SerializeObject(record));
            File.Move(temporary, path, true);
        }
    }
}
