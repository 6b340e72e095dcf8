using System;
using System.Collections.Generic;
using System.Linq;
using Echo.IxtaRio.Requestor;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Interprocess;
using Echo.Messages.Interprocess.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Tracing;
using Echo.Utilities;
using TranslatorHelper = Echo.IxtaRioTranslatorServerHelper.Helper;

namespace VideoControlExample
{
    /// <summary>
    /// Starts the single and aggregate (display array) command translators from the server options, asks for every device
    /// through the helper's requestor, and prints them.
    /// Usage: VideoControlExample &lt;broker password&gt; [server options, e.g. -p 6970]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string usage;
            ServerOptions options = Echo.Utilities.ServerOptionsHelper.Helper.GetServerOptions(args.Skip(1).ToArray(), out usage);
            if (args.Length == 0 || options == null)
            {
                Console.WriteLine("VideoControlExample <broker password> [server options]");
                Console.WriteLine(usage);
                return 2;
            }
            options.SetAllServerPassword(args[0]);

            // The translator asks the controller whether the configuration server runs before it
            // handles device events; on a full controller the application monitor answers that.
            using (var controller = Echo.Interprocess.ServerHelper.Helper.ResolveListenerNullLogger(options, "controller", server: true))
            using (var interprocess = Echo.Interprocess.ServerHelper.Helper.ResolveRequestorNullLogger(options, "VideoControlExample"))
            {
                controller.GetControllerStatusEvent += (s, e) => controller.SendResponse(new GetControllerStatusResponse(Response.Statuses.SUCCESS, null, null,
                    new ControllerInfo(options.IxtaRioAPIServer, string.Empty, Environment.MachineName, "example", ControllerType.ACTIVE,
                        new List<ServerStatusInfo> { new ServerStatusInfo("configuration", ServerStatus.STARTED) }, false)), e.ReplyTo, e.CorrelationID);

                using (var translator = TranslatorHelper.ResolveSingleCommandTranslator(options, interprocess, new NullLogger()))
                using (var aggregate = TranslatorHelper.ResolveAggregateCommandTranslator(options, new NullLogger(), new Echo.Messages.GlobalSettings.Settings(),
                    TranslatorHelper.ResolveCommandRequestorNullLogger(options)))
                using (ITranslatorRequestor requestor = TranslatorHelper.ResolveCommandRequestorNullLogger(options))
                {
                    DeviceOrDeviceGroupInformationResponse response = requestor.GetDevicesSync(new DeviceOrDeviceGroupInformationRequest(TargetGroups.ALL, null, InformationSubsets.device));
                    if (!response.IsSuccess)
                    {
                        Console.WriteLine("{0}: {1}", response.Status, response.ErrorMessage);
                        return 1;
                    }

                    foreach (DeviceObject device in response.ResponseResult.Devices)
                    {
                        Console.WriteLine("{0,-12} {1,-11} {2}", device.DeviceID, device.IsTransmitter ? "transmitter" : "receiver", device.DeviceState);
                    }
                }
            }
            return 0;
        }
    }
}
