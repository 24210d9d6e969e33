// Stand-in for UNet's transport settings: ConnectionConfig's channels (the stand-in's TCP transport delivers every message
// reliably and in order, whatever the channel) and Utility's access tokens for the matchmaker's networks.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public enum QosType { Unreliable = 0, ReliableSequenced = 5 }

    public class ConnectionConfig
    {
        readonly List<QosType> channels = new List<QosType>();

        /// <summary>Adds a channel and returns its id: the channels are numbered in the order they are added.</summary>
        public byte AddChannel(QosType value)
        {
            if (channels.Count > 255) throw new ArgumentOutOfRangeException("Channels Count should be less than 256");
            channels.Add(value);
            return (byte)(channels.Count - 1);
        }
    }

    public class Utility
    {
        static readonly Dictionary<NetworkID, NetworkAccessToken> tokens = new Dictionary<NetworkID, NetworkAccessToken>();

        Utility() { }

        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { tokens[netId] = accessToken; }
    }
}
