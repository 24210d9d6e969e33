// Stand-in for UNet's UnityEngine.Networking.Types: the matchmaker's ids of a match and of a node in it, and a match's access token.
using System;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }

    public enum NodeID : ushort { Invalid = 0 }

    public class NetworkAccessToken
    {
        public byte[] array;

        public NetworkAccessToken(byte[] array) { this.array = array; }

        public string GetByteString() { return Convert.ToBase64String(array); }
    }
}
