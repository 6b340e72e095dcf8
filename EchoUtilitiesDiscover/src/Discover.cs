/*
 * Implements UDP broadcast discovery. The static PerformDiscover sends a discover message to the
 * broadcast address, listens for the given timeout, and raises the static DiscoverResponseEvent
 * for each matching reply. An instance binds a socket on a port and listens in the background,
 * raising DiscoverMessageEvent for each matching request. SendResponse broadcasts controller info
 * back. Incoming datagrams are decoded as the base message first, and only those whose company,
 * product and type match are decoded again as the concrete type.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Echo.Utilities.Discover
{
    public class Discover : IDisposable
    {
        #region Private Members
        /// <summary>
        /// Bound to the constructor's port and shared by the listening loop, SendResponse and
        /// Dispose.
        /// </summary>
        private UdpClient _responder;
        /// <summary>
        /// Keeps ResponderListen looping; set on the background task and cleared by Dispose.
        /// </summary>
        private bool _active;
        #endregion

        #region Events
        /// <summary>
        /// Static, so handlers see replies from every PerformDiscover call, and the sender is
        /// typeof(Discover) rather than an instance.
        /// </summary>
        public static event EventHandler<DiscoverResponseArgs> DiscoverResponseEvent;
        /// <summary>
        /// Raised with EventArgs.Empty, so handlers get no details of the request.
        /// </summary>
        public event EventHandler DiscoverMessageEvent;
        #endregion

        #region Constructors
        public Discover(int port)
        {
            _active = false;
            // UdpClient throws SocketException here if the port cannot be bound, so construction
            // fails.
            _responder = new UdpClient(port);
            _responder.EnableBroadcast = true;
            // Listening runs on the thread pool, so the constructor returns at once.
            Task.Run(() =>
            {
                _active = true;
                ResponderListen();
            });
        }
        #endregion

        #region Private methods
        public void SendResponse(Echo.Messages.Interprocess.ControllerInfo controllerInfo, int port)
        {
            DiscoverResponse discoverResponse = new DiscoverResponse(CustomMessage.VENDOR_CLASS_IDENTIFIER, "Welrolor", controllerInfo);
            byte[] messageBytes = CustomMessage.CustomMessageToByteArray(discoverResponse);
            // The send is started without being awaited.
            _responder.SendAsync(messageBytes, messageBytes.Length, new IPEndPoint(IPAddress.Broadcast, port));
        }
        private async void ResponderListen()
        {
            while (_active)
            {
                // Any receive or decode failure is swallowed and the loop goes on, so one bad
                // datagram does not end listening.
                try
                {
                    UdpReceiveResult result = await _responder.ReceiveAsync();
                    // Only the header fields are read here; the full concrete type is decoded
                    // below only after they match.
                    CustomMessage customMessage = CustomMessage.ByteArrayToCustomMessage<CustomMessage>(result.Buffer);
                    if (customMessage.Company == CustomMessage.VENDOR_CLASS_IDENTIFIER && customMessage.Product == "Welrolor" && customMessage.Type == CustomMessage.MessageType.DiscoverMessage)
                    {
                        DiscoverMessage discoverMessage = CustomMessage.ByteArrayToCustomMessage<DiscoverMessage>(result.Buffer);
                        DiscoverMessageEvent?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch
                {

                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Blocks the caller for timeout milliseconds, 5000 by default; results arrive only through
        /// DiscoverResponseEvent.
        /// </summary>
        public static void PerformDiscover(int port, int timeout = 5000)
        {
            UdpClient requestor = new UdpClient(port);
            requestor.EnableBroadcast = true;

            DiscoverMessage discoverMessage = new DiscoverMessage(CustomMessage.VENDOR_CLASS_IDENTIFIER, "Welrolor");
            byte[] messageBytes = CustomMessage.CustomMessageToByteArray(discoverMessage);
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            // The listener task is started before the broadcast is sent.
            Task.Run(() =>
            {
                RequestorListen(requestor, cancellationTokenSource.Token);
            }, cancellationTokenSource.Token);
            requestor.SendAsync(messageBytes, messageBytes.Length, new IPEndPoint(IPAddress.Broadcast, port));
            Thread.Sleep(timeout);
            try
            {
                // Cancel comes before Close, so when the pending receive throws on the closed
                // socket, the loop sees cancellation and exits.
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                requestor.Close();
            }
            catch
            {

            }
        }

        private static async void RequestorListen(UdpClient requestor, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    UdpReceiveResult result = await requestor.ReceiveAsync();
                    CustomMessage customMessage = CustomMessage.ByteArrayToCustomMessage<CustomMessage>(result.Buffer);
                    // The type check drops anything but responses, including any copy of this
                    // requestor's own discover message.
                    if (customMessage.Company == CustomMessage.VENDOR_CLASS_IDENTIFIER && customMessage.Product == "Welrolor" && customMessage.Type == CustomMessage.MessageType.DiscoverResponse)
                    {
                        DiscoverResponse discoverResponse = CustomMessage.ByteArrayToCustomMessage<DiscoverResponse>(result.Buffer);
                        DiscoverResponseEvent?.Invoke(typeof(Discover), new DiscoverResponseArgs(discoverResponse));
                    }
                }
                catch
                {

                }
            }
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Cleared before Close, so the receive that fails on the closed socket ends
                    // the loop instead of starting another pass.
                    _active = false;
                    if (_responder != null)
                    {
                        try
                        {
                            _responder.Close();
                        }
                        catch
                        {

                        }
                    }
                }


                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Argument classes
        /// <summary>
        /// Carries the decoded response to DiscoverResponseEvent handlers.
        /// </summary>
        public class DiscoverResponseArgs
        {
            #region Properties
            public DiscoverResponse DiscoverResponse;
            #endregion
            public DiscoverResponseArgs(DiscoverResponse discoverResponse)
            {
                DiscoverResponse = discoverResponse;
            }
        }
        #endregion
    }
}
