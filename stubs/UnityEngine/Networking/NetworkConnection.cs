// Stand-in for UNet's NetworkConnection and its transport: a TCP connection on loopback carrying messages, each a 4-byte
// little-endian length and the bytes. A background task reads the socket into its owner's queue (connected, data, disconnected);
// the server and the client handle that queue on the main thread, in Engine.FrameStarted.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        const int MaxMessage = 16 * 1024 * 1024;

        public int connectionId;
        public string address;
        public bool isReady;

        /// <summary>The player objects of this connection by playerControllerId (on the server).</summary>
        internal readonly Dictionary<short, GameObject> players = new Dictionary<short, GameObject>();

        readonly ConcurrentQueue<NetEvent> events;
        readonly object sendLock = new object();
        TcpClient socket;
        volatile NetworkStream stream;
        volatile bool closed;

        internal NetworkConnection(int connectionId, string address, ConcurrentQueue<NetEvent> events)
        {
            this.connectionId = connectionId;
            this.address = address;
            this.events = events;
        }

        /// <summary>A connection the server accepted: it is connected, and reading starts now.</summary>
        internal void Accepted(TcpClient accepted)
        {
            socket = accepted;
            socket.NoDelay = true;
            stream = socket.GetStream();
            events.Enqueue(new NetEvent(NetEventType.Connect, this, null));
            Task.Run(Receive);
        }

        /// <summary>A client's connection: connects in the background, then says so (or that it is disconnected) in the queue.</summary>
        internal void Connect(IPAddress host, int port)
        {
            Task.Run(() => ConnectAsync(host, port));
        }

        async Task ConnectAsync(IPAddress host, int port)
        {
            socket = new TcpClient(AddressFamily.InterNetwork) { NoDelay = true };
            try
            {
                await socket.ConnectAsync(host, port).ConfigureAwait(false);
                stream = socket.GetStream();
            }
            catch (Exception)
            {
                events.Enqueue(new NetEvent(NetEventType.Disconnect, this, null));
                return;
            }
            if (closed) return;
            events.Enqueue(new NetEvent(NetEventType.Connect, this, null));
            await Receive();
        }

        async Task Receive()
        {
            try
            {
                var header = new byte[4];
                while (true)
                {
                    await stream.ReadExactlyAsync(header).ConfigureAwait(false);
                    int length = header[0] | header[1] << 8 | header[2] << 16 | header[3] << 24;
                    if (length < 0 || length > MaxMessage) break;
                    var data = new byte[length];
                    await stream.ReadExactlyAsync(data).ConfigureAwait(false);
                    events.Enqueue(new NetEvent(NetEventType.Data, this, data));
                }
            }
            catch (Exception) { }
            Close();
            events.Enqueue(new NetEvent(NetEventType.Disconnect, this, null));
        }

        internal void Send(byte[] message)
        {
            NetworkStream s = stream;
            if (closed || s == null) return;
            var frame = new byte[4 + message.Length];
            for (int i = 0; i < 4; i++) frame[i] = (byte)(message.Length >> (8 * i));
            Array.Copy(message, 0, frame, 4, message.Length);
            try
            {
                lock (sendLock) s.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                Close();
            }
        }

        internal void Close()
        {
            closed = true;
            socket?.Dispose();
        }

        public override string ToString() { return "hostId: 0 connectionId: " + connectionId + " isReady: " + isReady; }
    }

    internal enum NetEventType { Connect, Data, Disconnect }

    internal readonly struct NetEvent
    {
        internal readonly NetEventType type;
        internal readonly NetworkConnection connection;
        internal readonly byte[] data;

        internal NetEvent(NetEventType type, NetworkConnection connection, byte[] data)
        {
            this.type = type;
            this.connection = connection;
            this.data = data;
        }
    }
}
