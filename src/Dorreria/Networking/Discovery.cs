using System;
using UnityEngine.Networking;

namespace Dorreria.Networking
{
    /// <summary>
    /// The LAN discovery of a class session: a broadcast received reaches onReceivedBroadcast with
    /// the sender's IPv4 address and the session data.
    /// </summary>
    public class Discovery : NetworkDiscovery
    {
        public Action<string, string> onReceivedBroadcast;

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            if (onReceivedBroadcast != null)
                onReceivedBroadcast(fromAddress.Substring(fromAddress.LastIndexOf(':') + 1), data);
        }
    }
}
