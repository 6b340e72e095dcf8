/*
 * Implements a UDP request/response and event transport on port 6137. Outgoing commands arrive
 * base64-encoded, get a message ID stamped into bytes 4–7, and go to either a unicast address or
 * the subnet broadcast address. Replies come back through an asynchronous receive loop, or through
 * a raw IP-packet path, and are checked for the fixed header marker. A reply whose message ID
 * matches a pending Request completes that request's task; a request with no reply completes with
 * a synthesized negative acknowledgement on timeout. Unmatched replies are decoded by command byte
 * and fanned out to subscribers registered by event name. The pending-request and subscriber
 * dictionaries are read and written only inside delegates passed to activeObject's Enqueue or
 * Schedule, while socket callbacks just end the I/O and enqueue the work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Echo.ThreadWrapper;
using Echo.Tracing;
using Echo.Utilities;

namespace Echo.MessageProcessor
{
    public class Icron : IMessageProcessor, IDisposable
    {
        /// <summary>
        /// Used both as the local port the UdpClient binds to and as the destination port of every
        /// send; received datagrams whose sender port differs are dropped.
        /// </summary>
        public const int ICRON_PORT = 6137;
        const int udpTransportManagerTimerInMilliseconds = 1000;

        ITracer traceToNLog;
        /// <summary>
        /// Serializes the work: public calls, receive handling and timeouts all run as delegates
        /// queued here; it is set to null on dispose, and the ?. calls on it let late network or
        /// receive callbacks do nothing.
        /// </summary>
        private ActiveObject activeObject;

        private UdpClient udpClient;

        private Socket rawSocket;
        private Byte[] rawSocketBuffer;
        private EndPoint rawSocketRemoteEP;

        private IPAddress broadcastAddress { get; set; }

        /// <summary>
        /// Maps a pending request's 24-bit message ID to the callback that completes its task; the
        /// entry is removed by the matching reply or by the timeout, whichever runs first, so each
        /// task is completed once.
        /// </summary>
        Dictionary<Int32, Action<TransportMessage>> dictWaitingRequests;

        public bool Connected
        {
            // Reports true regardless of socket state, including after CloseTranport has closed
            // the client.
            get { return true; }
        }

        /// <summary>
        /// Keyed by event name; OnBroadcastResponse looks up a full type-name string here, so
        /// subscribers must register with that exact string to receive device-information replies.
        /// </summary>
        Dictionary<string, List<MessageProcesorAction>> dictEventSubscribers;

        public Task<bool> Publish(string eventName, string base64Cmd, string destinationRoutingKey, string replyTo, string correlationID, double delayInMillisecondsFromNow = 0.0, double requestProcessingTimeoutInMilliseconds = 30.0 * 1000.0)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // The task completes only when the queued delegate runs; true means the datagram was
            // handed to BeginSend, not that it arrived, and no reply is awaited.
            activeObject.Enqueue(() =>
            {
                // Setting the top byte to 0xFF keeps publish IDs outside the 0..0x00FFFFFF range
                // used by requests, so a reply to a publish never matches a pending request and
                // goes to OnBroadcastResponse; e.g. next ID 5 becomes 0xFF000005, a negative int.
                int messageID = (int)(NextRequestID | 0xFF000000);
                bool sent;
                if (this.IsBroadcast(destinationRoutingKey))
                {
                    sent = this.SendBroadcast(this.udpClient, base64Cmd, messageID);
                }
                else
                {
                    sent = this.Send(this.udpClient, base64Cmd, messageID, destinationRoutingKey);
                }
                tcs.SetResult(sent);
                return sent;
            });
            return tcs.Task;
        }

        /// <summary>
        /// Exact string comparison, so only the literal broadcast text selects the broadcast path,
        /// and the packet then goes to the computed subnet broadcast address rather than to that
        /// literal.
        /// </summary>
        bool IsBroadcast(string destinationRoutingKey)
        {
            // 255.255.255.255 is used for broadcast
            return destinationRoutingKey == IPAddress.Broadcast.ToString();
        }

        object requestIDLock;
        int currentRequestID;
        /// <summary>
        /// Increments under requestIDLock and masks to 24 bits, so IDs run 1, 2, … 0x00FFFFFF and
        /// then wrap to 0 (0x00FFFFFF + 1 = 0x01000000, masked to 0).
        /// </summary>
        int NextRequestID
        {
            get
            {
                lock (requestIDLock)
                {
                    currentRequestID = (currentRequestID + 1) & 0x00FFFFFF;
                }
                return currentRequestID;
            }
        }

        /// <summary>
        /// Returns at once; the task completes with the matching reply, or with a negative
        /// acknowledgement after requestProcessingTimeoutInMilliseconds (30 s by default). If the
        /// send itself fails, the task is still left to the timeout.
        /// </summary>
        public Task<TransportMessage> Request(string requestType, string base64Cmd, string destinationRoutingKey, string replyTo, string correlationID, double delayInMillisecondsFromNow = 0.0, double requestProcessingTimeoutInMilliseconds = 30.0 * 1000.0)
        {
            TaskCompletionSource<TransportMessage> tcs = new TaskCompletionSource<TransportMessage>();
            activeObject.Enqueue(() =>
            {
                return this.DoRequest(tcs, requestType, base64Cmd, destinationRoutingKey, replyTo, correlationID, requestProcessingTimeoutInMilliseconds);
            });
            return tcs.Task;
        }

        private bool DoRequest(TaskCompletionSource<TransportMessage> tcs, string requestType, string base64Cmd, string destinationRoutingKey, string replyTo, string correlationID, double requestProcessingTimeoutInMilliseconds)
        {
            int messageID = NextRequestID;
            // If this ID is still pending from an earlier request after wrap-around, no handler is
            // added, so the earlier request's callback receives the reply.
            if (!this.dictWaitingRequests.ContainsKey(messageID))
                this.dictWaitingRequests.Add(messageID, (r) =>
                {
                    tcs.SetResult(r);
                });
            // A request nobody answers completes as a negative acknowledgement (a bare header)
            // after its timeout.
            activeObject.Schedule(() =>
            {
                // Remove returning false means the reply already arrived and DoResponseArrived
                // removed the entry, so the timeout does nothing.
                if (this.dictWaitingRequests.Remove(messageID))
                {
                    // The 10-byte acknowledgement mirrors the reply header: marker in bytes 0–3,
                    // message ID in bytes 4–7, byte 8 left at zero, and the command in byte 9, the
                    // offsets OnBroadcastResponse reads as count and command.
                    byte[] nack = new byte[10];
                    Array.Copy(BitConverter.GetBytes(unchecked((int)0xA2F4032F)), 0, nack, 0, 4);
                    Array.Copy(BitConverter.GetBytes(messageID), 0, nack, 4, 4);
                    nack[9] = (byte)Messages.Commands.NEGATIVE_ACKNOWLEDGE;
                    tcs.SetResult(new TransportMessage(nack));
                }
                return true;
            }, requestProcessingTimeoutInMilliseconds);
            // Sending happens after the handler and timeout are registered; the bool returned goes
            // back to the active object, not to the caller's task.
            if (this.IsBroadcast(destinationRoutingKey))
            {
                return this.SendBroadcast(this.udpClient, base64Cmd, messageID);
            }
            else
            {
                return this.Send(this.udpClient, base64Cmd, messageID, destinationRoutingKey);
            }
        }


        bool Send(UdpClient udpClient, string base64Cmd, Int32 messageID, string destinationRoutingKey)
        {
            try
            {
                // Invalid base64 throws FormatException, which the catch turns into false.
                Byte[] cmd = System.Convert.FromBase64String(base64Cmd);
                if (cmd == null)
                    return false;

                // Bytes 4–7 of the decoded command are overwritten with the message ID, so the
                // command must be at least 8 bytes; a shorter one makes Array.Copy throw and Send
                // return false.
                Array.Copy(BitConverter.GetBytes(messageID), 0, cmd, 4, 4);

                int bytesSent = cmd.Length;
                IPEndPoint EP = new IPEndPoint(IPAddress.Parse(destinationRoutingKey), ICRON_PORT);
                Debug("Send", "Send byte count: {0} To {1} Data: {2}", cmd.Length, EP.ToString(), BitConverter.ToString(cmd));
                // BeginSend only starts the send; completion or failure is seen in OnSendComplete,
                // after this method has already returned true.
                udpClient.BeginSend(cmd, bytesSent, EP, new AsyncCallback(this.OnSendComplete), udpClient);
                return true;
            }
            catch (Exception ex)
            {
                Debug("Send", ex);
                return false;
            }
        }

        bool Send(UdpClient udpClient, string base64Cmd, Int32 messageID, IPAddress address)
        {
            // A null address, such as an unset broadcast address, sends nothing yet reports
            // success.
            if (address == null)
                return true;
            return Send(udpClient, base64Cmd, messageID, address.ToString());
        }

        bool SendBroadcast(UdpClient udpClient, string base64Cmd, Int32 messageID)
        {
            return Send(udpClient, base64Cmd, messageID, broadcastAddress);
        }

        /// <summary>
        /// Runs on an I/O thread; a failed send closes the shared UdpClient, which also ends the
        /// receive loop, and later sends then fail inside Send's catch because the field is null.
        /// </summary>
        void OnSendComplete(IAsyncResult ar)
        {
            try
            {
                udpClient.EndSend(ar);
            }
            catch (Exception ex)
            {
                Debug("DoOnSendComplete", ex);
                this.CloseTranport();
            }
        }

        /// <summary>
        /// The list is created if the key is missing or holds null; adding the same action twice
        /// makes it run twice per event.
        /// </summary>
        public void Subscribe(string eventName, Action<TransportMessage> action)
        {
            activeObject.Enqueue(() =>
            {
                if (!dictEventSubscribers.ContainsKey(eventName) || dictEventSubscribers[eventName] == null)
                    dictEventSubscribers[eventName] = new List<MessageProcesorAction>();

                dictEventSubscribers[eventName].Add(new MessageProcesorAction(action));

                return true;
            });
        }


        public void SubscribeTask(string eventName, Func<TransportMessage, Task> actionTask, bool waitForTaskCompletion = true)
        {
            activeObject.Enqueue(() =>
            {
                if (!dictEventSubscribers.ContainsKey(eventName) || dictEventSubscribers[eventName] == null)
                    dictEventSubscribers[eventName] = new List<MessageProcesorAction>();

                dictEventSubscribers[eventName].Add(new MessageProcesorAction(actionTask, waitForTaskCompletion));
                return true;
            });
        }


        public void Unsubscribe(string eventName, Action<TransportMessage> action)
        {
            activeObject.Enqueue(() =>
            {
                if (dictEventSubscribers.ContainsKey(eventName))
                {
                    // ToList snapshots the matches first, because removing from the list while
                    // enumerating a query over it would throw; every entry holding the given
                    // delegate is removed, and an unknown event name changes nothing.
                    foreach (MessageProcesorAction subscriber in dictEventSubscribers[eventName].Where(a => a.Action == action).ToList())
                        dictEventSubscribers[eventName].Remove(subscriber);
                }
                return true;
            });
        }


        public void UnsubscribeTask(string eventName, Func<TransportMessage, Task> actionTask)
        {
            activeObject.Enqueue(() =>
            {
                if (dictEventSubscribers.ContainsKey(eventName))
                {
                    foreach (MessageProcesorAction subscriber in dictEventSubscribers[eventName].Where(a => a.ActionTask == actionTask).ToList())
                        dictEventSubscribers[eventName].Remove(subscriber);
                }
                return true;
            });
        }


        public string QueueName
        {
            get { throw new NotImplementedException(); }
        }

        public Icron()
        {
            requestIDLock = new object();
            currentRequestID = 0;

            string prefixName = "Icron";
            this.traceToNLog = new NLogWriter(prefixName);

            dictWaitingRequests = new Dictionary<int, Action<TransportMessage>>();
            dictEventSubscribers = new Dictionary<string, List<MessageProcesorAction>>();
            this.activeObject = Helper.ResolveActiveObject(prefixName);

            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;

            // Binding to port 6137 throws if the port is already in use, before the receive loop
            // is started.
            udpClient = new UdpClient(ICRON_PORT);
            // Subnet broadcasts need the broadcast option on Linux.
            udpClient.EnableBroadcast = true;
            // Computed from the local IP and subnet mask here, and recomputed on the active object
            // after every network address change, so sends queued after the change use the new
            // subnet.
            broadcastAddress = IPInformation.GetBroadcastAddress(WindowsManagement.GetLocalIPFromLocalMACRepository(this.traceToNLog), WindowsManagement.GetSubnetMaskFromLocalMACRepository(this.traceToNLog));
            // Starts the receive loop; the next BeginReceive is issued only from
            // DoOnReceiveComplete's finally, so at most one receive is pending and each datagram
            // is processed before the next is read.
            udpClient.BeginReceive(new AsyncCallback(this.OnReceiveComplete), udpClient);
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            activeObject?.Enqueue(() =>
            {
                return DoOnNetworkAvailabilityChanged();
            });
        }
        private bool DoOnNetworkAvailabilityChanged()
        {
            broadcastAddress = IPInformation.GetBroadcastAddress(WindowsManagement.GetLocalIPFromLocalMACRepository(this.traceToNLog), WindowsManagement.GetSubnetMaskFromLocalMACRepository(this.traceToNLog));
            return true;
        }

        void Debug(string functionName, string message, params Object[] args)
        {
            traceToNLog?.Trace(typeof(Icron).ToString(), functionName, message, args);
        }

        void Debug(string functionName, Exception ex)
        {
            traceToNLog?.Trace(typeof(Icron).ToString(), functionName, ex);
        }

        /// <summary>
        /// Runs on an I/O thread and only ends the receive and enqueues processing with this
        /// datagram's buffer and sender. A failure here, such as a closed socket, closes the
        /// transport and does not re-arm, ending the loop.
        /// </summary>
        void OnReceiveComplete(IAsyncResult ar)
        {
            UdpClient udpClient = (UdpClient)ar.AsyncState;
            System.Net.IPEndPoint remoteEP = null;
            try
            {
                byte[] buffer = udpClient.EndReceive(ar, ref remoteEP);

                activeObject?.Enqueue(() =>
                {
                    return this.DoOnReceiveComplete(udpClient, buffer, remoteEP);
                });
            }
            catch (Exception ex)
            {
                Debug("OnReceiveComplete", ex);
                this.CloseTranport();
            }
        }

        /// <summary>
        /// Same pattern as OnReceiveComplete for the raw path; rawSocketRemoteEP is updated by
        /// reference and rawSocketBuffer is reused, which works because the next receive starts
        /// only after processing finishes.
        /// </summary>
        void OnRawReceiveComplete(IAsyncResult ar)
        {
            Socket socket = (Socket)ar.AsyncState;
            int rawSocketBufferBytesReceived;

            try
            {
                rawSocketBufferBytesReceived = socket.EndReceiveFrom(ar, ref rawSocketRemoteEP);

                activeObject?.Enqueue(() =>
                {
                    return DoOnRawReceiveComplete(rawSocketBufferBytesReceived);
                });

            }
            catch (Exception ex)
            {
                Debug("OnReceiveComplete", ex);
                CloseTranport();
            }
        }

        object DoOnRawReceiveComplete(int rawSocketBufferBytesReceived)
        {
            bool nextReceiveNeeded = true;
            try
            {
                // Byte 9 of an IPv4 header is the protocol number; anything other than 17 is
                // skipped. A return inside try still runs finally, so filtered packets re-arm the
                // next receive.
                if (rawSocketBuffer.Length >= 10 && rawSocketBuffer[9] != 17)//only deal with UDP
                    return true;

                using (MemoryStream ms = new MemoryStream(rawSocketBuffer, 0, rawSocketBufferBytesReceived))
                {
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        // Reads the IPv4 header in order: version/IHL, TOS, total length,
                        // identification, flags/fragment offset, TTL, protocol, checksum, source
                        // address at offset 12 and destination at 16; discarded reads only advance
                        // the stream.
                        byte versionIpHeaderLength = br.ReadByte();
                        br.ReadByte();
                        IPAddress.NetworkToHostOrder(br.ReadInt16());
                        IPAddress.NetworkToHostOrder(br.ReadInt16());
                        IPAddress.NetworkToHostOrder(br.ReadInt16());
                        br.ReadByte();
                        br.ReadByte();
                        IPAddress.NetworkToHostOrder(br.ReadInt16());
                        UInt32 srcIP = (UInt32)br.ReadInt32();
                        // ReadInt32 is little-endian and GetBytes uses host order, so on a
                        // little-endian host srcIPBytes holds the address bytes as on the wire,
                        // matching GetAddressBytes for the comparison below.
                        Byte[] srcIPBytes = BitConverter.GetBytes(srcIP);
                        br.ReadInt32();
                        Byte versionIpHeaderLengthDivided4;
                        // Shifting left by 4 drops the version nibble when narrowed back to a
                        // byte, shifting right restores the header length in 32-bit words, and
                        // times 4 gives bytes: 0x45 → 0x50 → 0x05 → 20.
                        versionIpHeaderLengthDivided4 = versionIpHeaderLength;
                        versionIpHeaderLengthDivided4 <<= 4;
                        versionIpHeaderLengthDivided4 >>= 4;
                        versionIpHeaderLengthDivided4 *= 4;
                        // The stream sits at offset 20 whatever the computed header length, so
                        // this is the first UDP field, the sender's port, only for a 20-byte IP
                        // header; like remoteEP.Port in DoOnReceiveComplete, it filters on the
                        // sender's port.
                        UInt16 udpDstPort = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());

                        IPAddress localIP = WindowsManagement.GetLocalIPFromLocalMACRepository(this.traceToNLog);
                        if (localIP != null && Enumerable.SequenceEqual(srcIPBytes, localIP.GetAddressBytes()))
                        {
                            return true;
                        }
                        if (udpDstPort != ICRON_PORT)
                            return true;
                        IPAddress.NetworkToHostOrder(br.ReadInt16());
                        // UDP length includes its 8-byte header; e.g. header length 20 and UDP
                        // length 18 give a 10-byte payload copied from offset 28, and at least 38
                        // received bytes are needed to pass the check.
                        UInt16 wTotalLength = (UInt16)IPAddress.NetworkToHostOrder(br.ReadInt16());
                        IPAddress.NetworkToHostOrder(br.ReadInt16());
                        if (wTotalLength < 8 || versionIpHeaderLengthDivided4 + wTotalLength > rawSocketBufferBytesReceived)
                            return true;
                        Byte[] data = new Byte[wTotalLength - 8];
                        Array.Copy(rawSocketBuffer, versionIpHeaderLengthDivided4 + 8, data, 0, data.Length);

                        Debug("DoOnRawReceiveComplete",
                            "Received byte count: {0} from {1}:{2} {3}",
                            wTotalLength - 8,
                            String.Join(".", BitConverter.GetBytes(srcIP).Select(b => b.ToString())),
                            udpDstPort,
                            String.Join(" ", data.Select(b => String.Format("{0:X2}", b))));
                        // The payload takes the marker-checking overload, joining the normal UDP
                        // receive path.
                        DoResponseArrived(data);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Catch all exceptions to ensure thread continues pulling data
                Debug("DoOnReceiveComplete", ex);
                // An exception stops the raw receive loop, since finally then skips
                // BeginReceiveFrom.
                nextReceiveNeeded = false;
                traceToNLog.Error(GetType().Name, "DoOnReceiveComplete", ex);
                return false;
            }
            finally
            {
                if (nextReceiveNeeded)
                    rawSocket.BeginReceiveFrom(rawSocketBuffer, 0, rawSocketBuffer.Length, SocketFlags.None, ref rawSocketRemoteEP, new AsyncCallback(OnRawReceiveComplete), rawSocket);
            }
        }

        void CloseTranport()
        {
            // The null check makes repeat calls from send, receive and Dispose return early; the
            // field is nulled after closing.
            if (udpClient == null)
                return;
            try
            {
                this.udpClient.Close();
            }
            catch (Exception ex)
            {
                Debug("CloseTranport", ex);
            }
            udpClient = null;
        }

        bool DoOnReceiveComplete(UdpClient udpClient, byte[] buffer, System.Net.IPEndPoint remoteEP)
        {
            bool nextReceiveNeeded = true;
            try
            {
                IPAddress localIP = WindowsManagement.GetLocalIPFromLocalMACRepository(this.traceToNLog);

                // Datagrams from this host's own address, such as its own broadcasts arriving on
                // the bound port, and from any port other than 6137 are ignored; these early
                // returns still re-arm the receive in finally.
                if (localIP != null && remoteEP.Address.Equals(localIP))
                {
                    return true;
                }
                if (remoteEP.Port != ICRON_PORT)
                    return true;

                Debug("DoOnReceiveComplete", "Received byte count: {0} from {1} Data: {2}", buffer.Length, remoteEP.ToString(), BitConverter.ToString(buffer));

                using (MemoryStream ms = new MemoryStream(buffer))
                {
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        int index = 0;
                        int Marker = br.ReadInt32();
                        index += 4;
                        // A wrong marker logs and returns false but leaves nextReceiveNeeded true,
                        // so the loop continues; only an exception stops it.
                        if (Marker != unchecked((int)0xA2F4032F))
                        {
                            this.traceToNLog.Error(this.GetType().Name, "DoOnReceiveComplete", "Unknown magicNumber {0:X}", Marker);
                            return false;
                        }
                        int messageId = br.ReadInt32();
                        index += 4;
                        // Offset 8 tells OnBroadcastResponse where the count and command bytes
                        // begin.
                        DoResponseArrived(buffer, messageId, index);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Catch all exceptions to ensure thread momitor continue pulling data
                Debug("DoOnReceiveComplete", ex);
                // A datagram shorter than 8 bytes, a reply shorter than 10 bytes, or a throwing
                // subscriber downstream lands here and stops the UDP receive loop.
                nextReceiveNeeded = false;
                traceToNLog.Error(GetType().Name, "DoOnReceiveComplete", ex);
                return false;
            }
            finally
            {
                if (nextReceiveNeeded)
                    udpClient.BeginReceive(new AsyncCallback(this.OnReceiveComplete), udpClient);
            }
        }

        /// <summary>
        /// Used by the raw path; same marker check and ID read as DoOnReceiveComplete, then
        /// dispatch with offset 8.
        /// </summary>
        bool DoResponseArrived(byte[] buffer)
        {
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    int index = 0;
                    int Marker = br.ReadInt32();
                    index += 4;
                    if (Marker != unchecked((int)0xA2F4032F))
                    {
                        this.traceToNLog.Error(this.GetType().Name, "DoOnReceiveComplete", "Unknown magicNumber {0:X}", Marker);
                        return false;
                    }
                    int messageId = br.ReadInt32();
                    index += 4;
                    DoResponseArrived(buffer, messageId, index);
                }
            }
            return true;
        }

        void DoResponseArrived(byte[] buffer, int messageID, int offset)
        {
            // The whole datagram, header included, becomes the TransportMessage; a waiting request
            // receives it and its entry is dropped so the timeout finds nothing, otherwise it is
            // handled as an unsolicited reply.
            TransportMessage tm = new TransportMessage(buffer);
            if (this.dictWaitingRequests.ContainsKey(messageID))
            {
                this.dictWaitingRequests[messageID].Invoke(tm);
                this.dictWaitingRequests.Remove(messageID);
            }
            else
            {
                this.OnBroadcastResponse(tm, offset);
            }
        }

        private void OnBroadcastResponse(TransportMessage tm, int offset)
        {
            Byte[] buffer = tm.Buffer;
            // With offset 8 this reads byte 8 as the count and byte 9 as the command; a datagram
            // shorter than 10 bytes throws here.
            int count = buffer[offset++];

            Messages.Commands command = (Messages.Commands)buffer[offset++];

            string tmTypeStr = string.Empty;
            // Only REPLY_DEVICE_INFORMATION maps to an event name; every other command is logged
            // and dropped.
            if (command == Messages.Commands.REPLY_DEVICE_INFORMATION)
            {
                tmTypeStr = "Echo.Messages.Icron.Responses.DeviceInformationResponse";
            }
            else
            {
                traceToNLog.Error(this.GetType().Name, "OnBroadcastResponse", "Unknown command {0}", command);
            }

            if (!string.IsNullOrEmpty(tmTypeStr))
            {
                this.PublishToSubcribers(tm, tmTypeStr);
            }
        }

        private void PublishToSubcribers(TransportMessage tm, string type)
        {
            if (!string.IsNullOrEmpty(type) && dictEventSubscribers.ContainsKey(type))
            {
                // Subscribers run in registration order on the active object; when
                // WaitForTaskCompletion is set, the wait blocks further queued work until the task
                // finishes, while plain actions run synchronously and return a completed task.
                foreach (MessageProcesorAction action in dictEventSubscribers[type])
                {
                    if (action.WaitForTaskCompletion)
                    {
                        action.Run(tm).Wait();
                    }
                    else
                    {
                        action.Run(tm);
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Icron()
        {
            Dispose(false);
        }

        bool _disposed = false;
        /// <summary>
        /// Only the disposing path releases resources; from the finalizer nothing is touched.
        /// Nulling activeObject makes later network-change and receive callbacks do nothing through
        /// their ?. calls.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // The transport is closed first, so the pending receive ends in failure rather
                // than enqueuing more work onto the active object being disposed.
                this.CloseTranport();
                activeObject.Dispose();
                activeObject = null;
                traceToNLog.Dispose();
                traceToNLog = null;
            }

            _disposed = true;
        }
    }

    /// <summary>
    /// Carries either the JSON-style fields or a raw datagram in Buffer; this transport fills only
    /// Buffer, with the full header kept at its start.
    /// </summary>
    public class TransportMessage
    {
        public string JSON { get; set; }
        public string CorrelationID { get; set; }
        public string ReplyTo { get; set; }
        public string Type { get; set; }
        public byte[] Buffer { get; set; }

        public TransportMessage(string json, string correlationID, string replyTo, string type)
        {
            this.JSON = json;
            this.CorrelationID = correlationID;
            this.ReplyTo = replyTo;
            this.Type = type;
            this.Buffer = null;
        }

        public TransportMessage(byte[] buffer)
        {
            this.Buffer = buffer;
        }

        public override string ToString()
        {
            // Null members print as empty strings and Buffer as dash-separated hex.
            return string.Format("TransportMessage: {0} {1} {2} {3} {4}", this.JSON == null ? string.Empty : this.JSON, this.CorrelationID == null ? string.Empty : this.CorrelationID, this.ReplyTo == null ? string.Empty : this.ReplyTo, this.Type == null ? string.Empty : this.Type, this.Buffer == null ? string.Empty : BitConverter.ToString(this.Buffer));
        }
    }

    /// <summary>
    /// Wraps one subscriber of either shape; Unsubscribe and UnsubscribeTask find entries by
    /// comparing the stored delegate.
    /// </summary>
    public class MessageProcesorAction
    {
        public Action<TransportMessage> Action { get; private set; }
        public Func<TransportMessage, Task> ActionTask { get; private set; }
        /// <summary>
        /// Stays true for entries made from a plain Action; Run then returns an already completed
        /// task, so the wait in PublishToSubcribers returns at once.
        /// </summary>
        public bool WaitForTaskCompletion { get; private set; } = true;

        public MessageProcesorAction()
        {
        }

        public MessageProcesorAction(Action<TransportMessage> action)
        {
            this.Action = action;
        }

        public MessageProcesorAction(Func<TransportMessage, Task> actionTask, bool waitForTaskCompletion = true)
        {
            this.ActionTask = actionTask;
            this.WaitForTaskCompletion = waitForTaskCompletion;
        }

        /// <summary>
        /// Action takes precedence when both are set; with neither, Run does nothing and returns a
        /// completed task.
        /// </summary>
        public Task Run(TransportMessage tm)
        {
            if (this.Action != null)
            {
                this.Action(tm);
            }
            else if (this.ActionTask != null)
            {
                return this.ActionTask(tm);
            }

            return Task.FromResult(true);
        }
    }
}
