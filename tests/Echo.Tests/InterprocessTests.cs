using System.Collections.Generic;
using System.IO;
using System.Threading;
using Echo.Messages.GlobalSettings;
using Echo.Messages.GlobalSettings.Requests;
using Echo.Messages.GlobalSettings.Responses;
using Echo.Messages.Interprocess;
using Echo.Messages.Interprocess.Enums;
using Echo.Messages.Interprocess.Requests;
using Echo.Messages.Interprocess.Responses;
using Echo.Messages.OLED;
using Echo.Messages.OLED.Requests;
using Echo.Messages.OLED.Responses;
using Echo.Messages.Responses;
using Echo.Tracing;
using Echo.Utilities;
using Xunit;
using InterprocessHelper = Echo.Interprocess.ServerHelper.Helper;
using SettingsHelper = Echo.Global.Settings.ServerHelper.Helper;

namespace Echo.Tests
{
    public class InterprocessTests
    {
        [Fact]
        public void ControllerListenerAcknowledgesAndAnswersLater()
        {
            ServerOptions options = Broker.Options();
            using (var controller = InterprocessHelper.ResolveListenerNullLogger(options, "controller", server: true))
            using (var app = InterprocessHelper.ResolveRequestorNullLogger(options, "app-1"))
            {
                var started = new List<string>();
                controller.AppStartedEvent += (s, e) => { lock (started) started.Add("started:" + e.ID); };
                controller.HeartbeatEvent += (s, e) => { lock (started) started.Add("beat:" + e.ID); };
                controller.GetControllerStatusEvent += (s, e) => ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(200);
                    controller.SendResponse(new GetControllerStatusResponse(Response.Statuses.SUCCESS, null, null,
                        new ControllerInfo("127.0.0.1", "02FC00000001", "controller-1", "1.0", Echo.Messages.Enums.ControllerType.ACTIVE, null, false)), e.ReplyTo, e.CorrelationID);
                });

                Assert.Equal(Response.Statuses.PROCESSING, Broker.Wait(app.AppStarted(new AppStartedRequest("app-1"))).Status);
                Assert.Equal(Response.Statuses.PROCESSING, Broker.Wait(app.Heartbeat(new HeartbeatRequest("app-1"))).Status);
                GetControllerStatusResponse status = Broker.Wait(app.GetControllerStatus(new GetControllerStatusRequest()));

                Assert.True(status.IsSuccess);
                Assert.Equal("controller-1", status.ControllerInfo.ComputerName);
                Broker.WaitFor(() => { lock (started) return started.Count == 2; });
                Assert.Contains("started:app-1", started);
                Assert.Contains("beat:app-1", started);
            }
        }

        [Fact]
        public void ClientListenerActsOnlyOnItsOwnShutdown()
        {
            ServerOptions options = Broker.Options();
            using (var first = InterprocessHelper.ResolveListenerNullLogger(options, "app-1"))
            using (var second = InterprocessHelper.ResolveListenerNullLogger(options, "app-2"))
            using (var controller = InterprocessHelper.ResolveRequestorNullLogger(options, "controller"))
            {
                var shut = new List<string>();
                first.ShutdownEvent += (s, e) => { lock (shut) shut.Add("app-1:" + e.ShutdownReason); };
                second.ShutdownEvent += (s, e) => { lock (shut) shut.Add("app-2:" + e.ShutdownReason); };

                Broker.Wait(controller.Shutdown(new ShutdownRequest("app-2", ShutdownReason.USER_99)));

                Broker.WaitFor(() => { lock (shut) return shut.Count == 1; });
                Thread.Sleep(300);
                Assert.Equal(new[] { "app-2:USER_99" }, shut);
            }
        }

        [Fact]
        public void GlobalSettingsRequestsReachTheListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = SettingsHelper.ResolveListenerNullLogger(options))
            using (var requestor = SettingsHelper.ResolveRequestorNullLogger(options))
            {
                var held = new Settings();
                listener.GetSettingsEvent += (s, e) =>
                    listener.SendResponse(new GetSettingsResponse(Response.Statuses.SUCCESS, null, null) { Settings = held }, e.ReplyTo, e.CorrelationID);
                listener.SetServerPropertiesEvent += (s, e) =>
                {
                    held.ServerPropertyList = e.ServerPropretyList;
                    listener.SendResponse(new SetServerPropertiesResponse(Response.Statuses.SUCCESS, null, null), e.ReplyTo, e.CorrelationID);
                };
                Settings changed = null;
                listener.SettingsChangedEvent += (s, e) => changed = e.Settings;

                Assert.True(Broker.Wait(requestor.SetServerProperties(new SetServerPropertiesRequest(new List<ServerProperty> { new ServerProperty("tagsserver", true) }))).IsSuccess);
                GetSettingsResponse got = Broker.Wait(requestor.GetSettings(new GetSettingsRequest()));
                requestor.FanoutSettingsChanged(got.Settings);

                Assert.Equal("tagsserver", Assert.Single(got.Settings.ServerPropertyList).ID);
                Broker.WaitFor(() => changed != null);
                Assert.True(changed.ServerPropertyList[0].Start);
            }
        }

        [Fact]
        public void GlobalSettingsStoreSavesAndReloads()
        {
            File.Delete(WelrolorPath.GlobalSettingsFilePath);
            using (var store = new Echo.Global.Settings.GlobalSettings(new NullLogger(), true))
            {
                store.EnableJsonApiTcp(!store.Settings.JsonApiTcpEnabled);
                store.SetServerProperties(new List<ServerProperty> { new ServerProperty("oledserver", true) });
            }

            Settings read = Echo.Global.Settings.GlobalSettings.StaticRead(new NullLogger());

            Assert.True(read.JsonApiTcpEnabled != new Settings().JsonApiTcpEnabled);
            Assert.Contains(read.ServerPropertyList, p => p.ID == "oledserver" && p.Start);
        }

        [Fact]
        public void OledMessagesReachThePanelListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = Echo.OLEDDisplay.RabbitMQ.Helper.ResolveRabbitMQOLEDListener(new NullLogger(), options, new List<string> { "Echo.Messages.OLED.Requests.#", "Echo.Messages.OLED.Fanout.#" }))
            using (var sender = Echo.OLEDDisplay.RabbitMQ.Helper.ResolveRabbitMQOLEDSender(new NullLogger(), options))
            {
                var shown = new List<string>();
                listener.DisplayMessageRequestEvent += (s, e) => { lock (shown) shown.Add("show:" + e.Message.Message); };
                listener.RemoveMessageEvent += (s, e) => { lock (shown) shown.Add("remove:" + e.Message); };
                listener.GetAllMessagesEvent += (s, e) =>
                {
                    var all = new GetAllMessagesResponse(Response.Statuses.SUCCESS, null, null);
                    lock (shown) all.MessageList.Add(new OLEDMessage { Message = string.Join(",", shown) });
                    listener.SendResponse(all, e.ReplyTo, e.CorrelationID);
                };

                sender.FanoutDisplayMessage("Booting", 5, 1, OLEDMessage.OLEDMessagePriority.Critical, true);
                sender.FanoutRemoveMessage("Booting");
                Broker.WaitFor(() => { lock (shown) return shown.Count == 2; });
                GetAllMessagesResponse response = Broker.Wait(sender.GetAllMessages(new GetAllMessagesRequest()));

                Assert.Equal("show:Booting,remove:Booting", Assert.Single(response.MessageList).Message);
            }
        }
    }
}
