using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Echo.Interprocess.Listener;
using Echo.IxtaRio.Requestor;
using Echo.IxtaRioTranslatorServer;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Interprocess;
using Echo.Messages.Interprocess.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Tracing;
using Echo.Utilities;
using IxtaRioControlServer;
using Xunit;
using TranslatorHelper = Echo.IxtaRioTranslatorServerHelper.Helper;

namespace Echo.Tests
{
    /// <summary>
    /// The video control chain as a service builds it: the control server stand-in on a free port, a
    /// controller answering that the configuration server runs, the single command translator and a
    /// TranslatorRequestor from IxtaRioTranslatorServerHelper.
    /// </summary>
    internal sealed class VideoControl : IDisposable
    {
        public readonly ControlServer Server;
        public readonly ServerOptions Options;
        public readonly SingleCommandTranslator Translator;
        public readonly ITranslatorRequestor Requestor;
        private readonly Listener controller;
        private readonly Echo.Interprocess.Requestor.Requestor interprocess;

        public VideoControl(string devicesFile = "devices.json")
        {
            Server = new ControlServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, devicesFile));
            Options = new ServerOptions("127.0.0.1", Broker.Password, "token");
            Options.IxtaRioAPIPort = Server.Start(0);

            controller = Echo.Interprocess.ServerHelper.Helper.ResolveListenerNullLogger(Options, "controller", server: true);
            controller.GetControllerStatusEvent += (s, e) => controller.SendResponse(new GetControllerStatusResponse(Response.Statuses.SUCCESS, null, null,
                new ControllerInfo("127.0.0.1", "02FC00000001", "controller", "1.0", ControllerType.ACTIVE,
                    new List<ServerStatusInfo> { new ServerStatusInfo("configuration", ServerStatus.STARTED) }, false)), e.ReplyTo, e.CorrelationID);
            interprocess = Echo.Interprocess.ServerHelper.Helper.ResolveRequestorNullLogger(Options, "translator");

            Translator = TranslatorHelper.ResolveSingleCommandTranslator(Options, interprocess, new NullLogger());
            Requestor = TranslatorHelper.ResolveCommandRequestorNullLogger(Options);
        }

        /// <summary>
        /// One device as the translator answers for it (which also puts it in the translator's cache).
        /// </summary>
        public DeviceObject Device(string id)
        {
            DeviceOrDeviceGroupInformationResponse response = Broker.Wait(Requestor.GetDevices(new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE, id, InformationSubsets.device)));
            Assert.True(response.IsSuccess, response.ErrorMessage);
            return Assert.Single(response.ResponseResult.Devices);
        }

        public void Dispose()
        {
            Requestor.Dispose();
            Translator.Dispose();
            interprocess.Dispose();
            controller.Dispose();
            Server.Dispose();
        }
    }
}
