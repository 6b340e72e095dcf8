/*
 * Holds one TCP connection to a device and exchanges one-line commands for one-line JSON replies
 * with it. The constructor connects and sends a handshake before any other call can run. The
 * public setters build property or EDID requests, turn them into command text with
 * _ixtaRioSerializerDeserializer and pass that to SendMessage, whose semaphore keeps commands on
 * the shared stream one at a time. While a reply says PROCESSING, GetDevices and GetResponse poll
 * with "request <id>". Dispose closes the connection.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Ink;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Threading;
using Echo;

using Echo.Utilities.Discover;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Echo.Messages.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Enums;
using Echo.MessageSerializerDeserializer;
using System.Windows;

namespace WelrolorExtensionConfigUtility
{
    internal class WelrolorInteraction : IDisposable
    {
        /// <summary>
        /// Set true once Connect finishes and false after Disconnect; nothing inside this class
        /// reads it.
        /// </summary>
        public Boolean IsConnected;
        private TcpClient _tcpClient;
        private StreamReader _reader;
        /// <summary>
        /// Admits one command at a time, so each reply read from _reader belongs to the command
        /// just written.
        /// </summary>
        private readonly SemaphoreSlim _oneAtATime = new SemaphoreSlim(1, 1);
        private IxtaRio _ixtaRioSerializerDeserializer;
        
        public WelrolorInteraction(String ip)
        {
            IsConnected = false;
            _ixtaRioSerializerDeserializer = new IxtaRio();
            
            Connect(ip);
            // The handshake completes before the constructor returns, so it cannot overlap the
            // first request.
            InitializeConnection();
        }

        private void InitializeConnection()
        {
            // Running SendMessage on the thread pool keeps its continuations off the caller's
            // synchronization context, so blocking here from the UI thread does not deadlock; the
            // constructor waits until the reply line arrives.
            Response response = JsonConvert.DeserializeObject<Response>(Task.Run(() => SendMessage("require blueriver_api 2.14.0.0")).GetAwaiter().GetResult());
        }

        public async Task<DeviceOrDeviceGroupInformationResponse> GetDevices()
        {
            
            DeviceOrDeviceGroupInformationResponse result = JsonConvert.DeserializeObject<DeviceOrDeviceGroupInformationResponse>(await SendMessage("get ALL device"));

            // Sleeps 100 ms between polls while the device reports PROCESSING; with RequestID 12
            // the next command is "request 12", and its reply replaces result.
            while (result.Status == Echo.Messages.Responses.Response.Statuses.PROCESSING)
            {
                Thread.Sleep(100);
                if (result.RequestID > -1)
                {
                    result = JsonConvert.DeserializeObject<DeviceOrDeviceGroupInformationResponse>(await SendMessage("request " + result.RequestID.ToString()));
                }
            }
            return result;
        }

        public async Task<Echo.Messages.Responses.Response> EnableButton(String target, int value)
        {
            // The number is sent as its decimal text, e.g. 2 becomes "2"; the Boolean setters
            // below send "True" or "False".
            SetPropertyRequest req = new SetPropertyRequest(TargetGroups.NONE, target, "nodes[BUTTON:0].configuration.action.value", value.ToString());
            string requestXml;
            _ixtaRioSerializerDeserializer.Serialize(req, out requestXml);
            string result = await SendMessage(requestXml);
            return await GetResponse(result);
        }

        public async Task<Echo.Messages.Responses.Response> EnableHDCP(String target, Boolean value)
        {
            SetPropertyRequest req = new SetPropertyRequest(TargetGroups.NONE, target, "nodes[HDMI_DECODER:0].configuration.hdcp_support_enable", value.ToString());
            string requestXml;
            _ixtaRioSerializerDeserializer.Serialize(req, out requestXml);
            string result = await SendMessage(requestXml);
            return await GetResponse(result);
        }
        public async Task<Echo.Messages.Responses.Response> DisableDHCP22(String target, Boolean value)
        {
            SetPropertyRequest req = new SetPropertyRequest(TargetGroups.NONE, target, "nodes[HDMI_DECODER:0].configuration.hdcp_22_support_disable", value.ToString());
            string requestXml;
            _ixtaRioSerializerDeserializer.Serialize(req, out requestXml);
            string result = await SendMessage(requestXml);
            return await GetResponse(result);
        }

        public async Task<Echo.Messages.Responses.Response> SetEdid(String target, String edid)
        {
            SetEDIDRequest req = new SetEDIDRequest(TargetGroups.NONE, target, edid);
            string requestXml;
            _ixtaRioSerializerDeserializer.Serialize(req, out requestXml);
            string result = await SendMessage(requestXml);
            return await GetResponse(result);
        }

        public async Task<Echo.Messages.Responses.Response> SetVideoInput(String target, int value)
        {
            SetPropertyRequest req = new SetPropertyRequest(TargetGroups.NONE, target, "nodes[HDMI_DECODER:0].inputs[main:0].configuration.source.value", value.ToString());
            string requestXml;
            _ixtaRioSerializerDeserializer.Serialize(req, out requestXml);
            string result = await SendMessage(requestXml);
            return await GetResponse(result);
        }

        private async Task<Echo.Messages.Responses.Response> GetResponse(string result)
        {
            // Parses into the base Response type, since only the status and request ID are needed;
            // polling works as in GetDevices.
            Response response = JsonConvert.DeserializeObject<Response>(result);
            while (response.Status == Echo.Messages.Responses.Response.Statuses.PROCESSING)
            {
                Thread.Sleep(100);
                if (response.RequestID > -1)
                {
                    result = await SendMessage("request " + response.RequestID.ToString());
                    response = JsonConvert.DeserializeObject<Echo.Messages.Responses.Response>(result);
                }
            }
            return response;
        }

        private void Connect(String ip)
        {
            Disconnect();
            _tcpClient = new TcpClient();
            // Binds the local socket to the parsed address with port 0, so the system picks the
            // port, then connects to that address on port 6970; IPAddress.Parse throws
            // FormatException for text that is not an address.
            _tcpClient.Client.Bind(new IPEndPoint(IPAddress.Parse(ip), 0));
            _tcpClient.Connect(ip, 6970);
            _reader = new StreamReader(_tcpClient.GetStream());
            IsConnected = true;
        }

        private void Disconnect()
        {
            if (_tcpClient != null)
            {
                // Errors while closing are swallowed so teardown still clears the client and the
                // flag.
                try
                {
                    _tcpClient.GetStream().Close();
                    _tcpClient.Close();
                }
                catch { }
                _tcpClient = null;
            }
            IsConnected = false;
        }        

        private async Task<String> SendMessage(String command)
        {
            var stream = _tcpClient.GetStream();
            // A new writer is created on each call and is never disposed, because disposing it
            // would close the shared network stream. The reader is the connection's own, so what it
            // has buffered past one reply is not lost; calls take turns, and the notifications the
            // server pushes between replies are skipped.
            var writer = new StreamWriter(stream);
            writer.AutoFlush = true;
            await _oneAtATime.WaitAsync();
            try
            {
                await writer.WriteLineAsync(command);
                String result;
                // Reads until a line whose "status" field is not NOTIFICATION; a null line,
                // meaning the server closed the stream, ends the loop and is returned.
                do result = await _reader.ReadLineAsync();
                while (result != null && (string)JObject.Parse(result)["status"] == "NOTIFICATION");
                return result;
            }
            catch (Exception e)
            {
                // Any failure, including a JSON parse error on a reply line, comes back as the
                // exception's message text instead of being thrown, so callers receive it in place
                // of a reply.
                return e.Message;
            }
            finally
            {
                // Released in finally so a failed command cannot keep later calls waiting.
                _oneAtATime.Release();
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Makes repeated Dispose calls close the connection only once.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Disconnect();
                }                
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
