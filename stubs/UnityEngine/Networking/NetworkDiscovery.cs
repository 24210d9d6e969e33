// Stand-in for Unity's UNet NetworkDiscovery: a server sends broadcastData every broadcastInterval milliseconds over UDP to the
// loopback broadcast address on broadcastPort; clients listening on that port (several processes may) get OnReceivedBroadcast
// with the sender as "::ffff:127.0.0.1", as UNet reports an IPv4 sender.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        [SerializeField] int m_BroadcastPort = 47777;
        [SerializeField] int m_BroadcastInterval = 1000;
        [SerializeField] string m_BroadcastData = "HELLO";
        /// <summary>
        /// showGUI is only stored in this stub, which draws nothing; UNet's NetworkDiscovery shows
        /// its discovery buttons while showGUI is set.
        /// </summary>
        [SerializeField] bool m_ShowGUI = true;

        [NonSerialized] UdpClient socket;
        [NonSerialized] float nextSend;
        [NonSerialized] readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

        public int broadcastPort { get { return m_BroadcastPort; } set { m_BroadcastPort = value; } }
        public string broadcastData { get { return m_BroadcastData; } set { m_BroadcastData = value; } }
        public bool showGUI { get { return m_ShowGUI; } set { m_ShowGUI = value; } }
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        /// <summary>
        /// Sets nothing up and always returns true in this stub; UNet's Initialize prepares the
        /// broadcast data and returns false when that data is too large.
        /// </summary>
        public bool Initialize() { return true; }

        public bool StartAsServer()
        {
            if (running) return false;
            socket = new UdpClient { EnableBroadcast = true };
            isServer = running = true;
            nextSend = 0f;
            Engine.FrameStarted += Tick;
            return true;
        }

        public bool StartAsClient()
        {
            if (running) return false;
            socket = new UdpClient();
            socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Client.Bind(new IPEndPoint(IPAddress.Any, m_BroadcastPort));
            isClient = running = true;
            UdpClient client = socket;
            Task.Run(() => Receive(client));
            Engine.FrameStarted += Tick;
            return true;
        }

        public void StopBroadcast()
        {
            Engine.FrameStarted -= Tick;
            socket?.Dispose();
            socket = null;
            running = isServer = isClient = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        async Task Receive(UdpClient client)
        {
            try
            {
                while (true)
                {
                    UdpReceiveResult result = await client.ReceiveAsync();
                    received.Enqueue(Encoding.UTF8.GetString(result.Buffer));
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }

        void Tick()
        {
            if (!this)
            {
                StopBroadcast();
                return;
            }
            if (isServer && Time.realtimeSinceStartup >= nextSend)
            {
                nextSend = Time.realtimeSinceStartup + m_BroadcastInterval / 1000f;
                byte[] data = Encoding.UTF8.GetBytes(m_BroadcastData ?? "");
                socket.Send(data, data.Length, new IPEndPoint(IPAddress.Parse("127.255.255.255"), m_BroadcastPort));
            }
            while (received.TryDequeue(out string data)) OnReceivedBroadcast("::ffff:127.0.0.1", data);
        }
    }
}
