// Stand-in for a USB-over-IP extender device (Icron), which can't be had here, for development and tests.
// Several extenders on one network: one UDP socket per extender on (its IP, 6137) plus one socket on
// (any, 6137) for broadcast frames. All sockets are created on the thread that calls Start, or on the
// receive threads it starts (an extender whose IP changes gets a socket on its new IP), so they belong
// to that thread's network namespace.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace IcronExtender
{
    public class ExtenderSegment : IDisposable
    {
        private readonly List<Extender> extenders;
        private readonly List<UdpClient> own = new List<UdpClient>();
        private UdpClient broadcast;
        private volatile bool disposed;

        public ExtenderSegment(IEnumerable<Extender> extenders)
        {
            this.extenders = extenders.ToList();
        }

        public IReadOnlyList<Extender> Extenders { get { return extenders; } }

        public void Start()
        {
            if (broadcast != null) throw new InvalidOperationException("Already started");
            try
            {
                foreach (Extender extender in extenders)
                    own.Add(Bind(IPAddress.Parse(extender.IP)));
                broadcast = Bind(IPAddress.Any);
                broadcast.EnableBroadcast = true;
            }
            catch
            {
                Dispose();
                throw;
            }
            for (int i = 0; i < extenders.Count; i++)
            {
                int index = i;
                Run(own[i], (data, from) => Reply(index, data, from));
            }
            Run(broadcast, (data, from) =>
            {
                for (int i = 0; i < extenders.Count; i++)
                    Reply(i, data, from);
            });
        }

        public void Dispose()
        {
            disposed = true;
            foreach (UdpClient client in own)
                client.Close();
            if (broadcast != null)
                broadcast.Close();
        }

        private static UdpClient Bind(IPAddress address)
        {
            var client = new UdpClient(AddressFamily.InterNetwork);
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(address, Extender.Port));
            return client;
        }

        private void Reply(int index, byte[] data, IPEndPoint from)
        {
            // Ignore frames coming from the extenders' own sockets (no reply loops).
            if (from.Port == Extender.Port && extenders.Any(e => e.IP == from.Address.ToString()))
                return;
            string ip = extenders[index].IP;
            byte[] answer = extenders[index].Answer(data);
            if (answer == null)
                return;
            try
            {
                own[index].Send(answer, answer.Length, from);
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            if (extenders[index].IP != ip)
            {
                own[index].Close();
                own[index] = Bind(IPAddress.Parse(extenders[index].IP));
                Run(own[index], (d, f) => Reply(index, d, f));
            }
        }

        private void Run(UdpClient client, Action<byte[], IPEndPoint> handle)
        {
            var thread = new Thread(() =>
            {
                while (!disposed)
                {
                    byte[] data;
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    try
                    {
                        data = client.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        if (disposed) return;
                        continue;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    handle(data, from);
                }
            });
            thread.IsBackground = true;
            thread.Name = "ExtenderSegment receive";
            thread.Start();
        }
    }
}
