using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Echo.MessageProcessor;
using Echo.Messages.OLED.EventArgs.Fanout;
using Echo.Messages.Responses;
using Echo.OLEDDisplay.RabbitMQ;
using Echo.Tracing;
using Echo.Utilities;
using Xunit;
using ApiMsg = Echo.Messages.JsonApi;
using XYMsg = Echo.Messages.XYSwitch;

namespace Echo.Tests
{
    public class MessagingTests
    {
        [Fact]
        public void XYSwitchRequestIsAnsweredByItsListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = Echo.XYSwitch.ServerHelper.Helper.ResolveXYSwitchListenerNullLogger(options))
            using (var requestor = Echo.XYSwitch.ServerHelper.Helper.ResolveXYSwitchRequestorNullLogger(options))
            {
                XYMsg.EventArgs.Requests.EnableRS232RequestArgs seen = null;
                listener.EnableRS232Event += (s, e) =>
                {
                    seen = e;
                    listener.SendResponse(new XYMsg.Responses.EnableRS232Response(Response.Statuses.SUCCESS, 7, null), e.ReplyTo, e.CorrelationID);
                };

                var response = Broker.Wait(requestor.EnableRS232(new XYMsg.Requests.EnableRS232Request(true)));

                Assert.True(response.IsSuccess);
                Assert.Equal(7, response.RequestID);
                Assert.True(seen.Enable);
                Assert.False(string.IsNullOrEmpty(seen.ReplyTo));
                Assert.False(string.IsNullOrEmpty(seen.CorrelationID));
            }
        }

        [Fact]
        public void JsonApiRequestIsAnsweredByItsListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = Echo.JsonApi.ServerHelper.Helper.ResolveJsonApiListenerNullLogger(options))
            using (var requestor = Echo.JsonApi.ServerHelper.Helper.ResolveJsonApiRequestorNullLogger(options))
            {
                listener.EnableTcpEvent += (s, e) => listener.SendResponse(
                    new ApiMsg.Responses.EnableTcpResponse(e.Enable ? Response.Statuses.SUCCESS : Response.Statuses.ERROR, null, null), e.ReplyTo, e.CorrelationID);

                Assert.True(Broker.Wait(requestor.EnableTcp(new ApiMsg.Requests.EnableTcpRequest(true))).IsSuccess);
                Assert.False(Broker.Wait(requestor.EnableTcp(new ApiMsg.Requests.EnableTcpRequest(false))).IsSuccess);
            }
        }

        [Fact]
        public void XYSwitchHelperUsesTheXYSwitchServerPassword()
        {
            ServerOptions options = new ServerOptions("127.0.0.1");
            options.XYSwitchServerPassword = Broker.Password;
            using (var listener = Echo.XYSwitch.ServerHelper.Helper.ResolveXYSwitchListenerNullLogger(options))
            using (var requestor = Echo.XYSwitch.ServerHelper.Helper.ResolveXYSwitchRequestorNullLogger(options))
            {
                listener.GetStatusEvent += (s, e) => listener.SendResponse(new XYMsg.Responses.GetStatusResponse(Response.Statuses.SUCCESS, null, null), e.ReplyTo, e.CorrelationID);

                Assert.True(Broker.Wait(requestor.GetStatus(new XYMsg.Requests.GetStatusRequest())).IsSuccess);
            }
        }

        [Fact]
        public void UnansweredRequestTimesOut()
        {
            ServerOptions options = Broker.Options();
            var processor = new Echo.MessageProcessor.RabbitMQ(options.XYSwitchServer, "echo_xyswitch", "topic", new List<string> { "Echo.Messages.XYMsg.Responses.#" }, options.XYSwitchServerPassword);
            using (var handler = new RabbitHandler("test", new NullLogger(), processor, new Echo.MessageSerializerDeserializer.RabbitMQ()))
            {
                var watch = Stopwatch.StartNew();
                var response = Broker.Wait(handler.DoRequestAsync<XYMsg.Requests.EnableTcpRequest, XYMsg.Responses.EnableTcpResponse>(new XYMsg.Requests.EnableTcpRequest(true), 0, 500));

                Assert.Equal(Response.Statuses.TIMEOUT, response.Status);
                Assert.InRange(watch.ElapsedMilliseconds, 450, 5000);
            }
        }

        [Fact]
        public void FanoutReachesEveryListener()
        {
            ServerOptions options = Broker.Options();
            var keys = new List<string> { "Echo.Messages.OLED.Fanout.#" };
            using (var first = Helper.ResolveRabbitMQOLEDListener(new NullLogger(), options, keys))
            using (var second = Helper.ResolveRabbitMQOLEDListener(new NullLogger(), options, keys))
            using (var sender = Helper.ResolveRabbitMQOLEDSender(new NullLogger(), options))
            {
                var seen = new List<string>();
                first.DisplayMessageRequestEvent += (s, e) => { lock (seen) seen.Add("first:" + e.Message.Message); };
                second.DisplayMessageRequestEvent += (s, e) => { lock (seen) seen.Add("second:" + e.Message.Message); };

                sender.FanoutDisplayMessage("Hello panel", 5, 1, Echo.Messages.OLED.OLEDMessage.OLEDMessagePriority.Normal, false);

                Broker.WaitFor(() => { lock (seen) return seen.Count == 2; });
                Assert.Contains("first:Hello panel", seen);
                Assert.Contains("second:Hello panel", seen);
            }
        }

        [Fact]
        public void TracesReachTheLogListener()
        {
            ServerOptions options = Broker.Options();
            using (var listener = new RabbitMQLogListener(options.LoggingServer, TraceRabbitMQ.SOFTWARE_LOGGING_EXCHANGE, "topic", new List<string> { "#" }, options.LoggingServerPassword))
            using (var tracer = new TraceRabbitMQ(options.LoggingServer, TraceRabbitMQ.SOFTWARE_LOGGING_EXCHANGE, options.LoggingServerPassword))
            {
                var seen = new List<LogEventInfo>();
                listener.LogEvent += (s, e) => { lock (seen) seen.Add(e); };

                tracer.Warn("Parser", "Load", "file {0} is empty", "a.cfg");

                Broker.WaitFor(() => { lock (seen) return seen.Count == 1; });
                LogEventInfo info = seen[0];
                Assert.Equal((int)LogLevel.Warn, info.LevelOrdinal);
                Assert.Equal("Parser", info.ClassName);
                Assert.Equal("Load", info.FunctionName);
                Assert.Equal("file a.cfg is empty", info.FormattedMessage);
            }
        }
    }
}

namespace Echo.Tests
{
    public class MessagingRulesTests
    {
        [Fact]
        public void ConcurrentRequestsGetTheirOwnAnswers()
        {
            ServerOptions options = Broker.Options();
            using (var listener = Echo.XYSwitch.ServerHelper.Helper.ResolveXYSwitchListenerNullLogger(options))
            using (var requestor = Echo.XYSwitch.ServerHelper.Helper.ResolveXYSwitchRequestorNullLogger(options))
            {
                var requests = new List<XYMsg.EventArgs.Requests.EnableRS232RequestArgs>();
                listener.EnableRS232Event += (s, e) =>
                {
                    lock (requests)
                    {
                        requests.Add(e);
                        if (requests.Count < 2)
                            return;
                    }
                    // Answered in reverse order; the answer says which request it is for.
                    foreach (var r in Enumerable.Reverse(requests))
                        listener.SendResponse(new XYMsg.Responses.EnableRS232Response(Response.Statuses.SUCCESS, r.Enable ? 1 : 0, null), r.ReplyTo, r.CorrelationID);
                };

                Task<XYMsg.Responses.EnableRS232Response> on = requestor.EnableRS232(new XYMsg.Requests.EnableRS232Request(true));
                Task<XYMsg.Responses.EnableRS232Response> sameAgain = requestor.EnableRS232(new XYMsg.Requests.EnableRS232Request(true));
                Task<XYMsg.Responses.EnableRS232Response> off = requestor.EnableRS232(new XYMsg.Requests.EnableRS232Request(false));

                Assert.Equal(1, Broker.Wait(on).RequestID);
                Assert.Equal(1, Broker.Wait(sameAgain).RequestID);
                Assert.Equal(0, Broker.Wait(off).RequestID);
                Assert.Equal(2, requests.Count);
            }
        }

        [Fact]
        public void UnsubscribedActionsGetNothing()
        {
            ServerOptions options = Broker.Options();
            using (var processor = new Echo.MessageProcessor.RabbitMQ(options.RabbitServer, "echo_test", "topic", new List<string> { "Test.#" }, options.RabbitServerPassword))
            {
                var seen = new List<string>();
                Action<TransportMessage> action = tm => { lock (seen) seen.Add(tm.JSON); };
                processor.Subscribe("Test.Message", action);

                Assert.True(Broker.Wait(processor.Publish("Test.Message", "one", "Test.Message", string.Empty, string.Empty)));
                Assert.True(Broker.Wait(processor.Publish("Test.Other", "other", "Test.Other", string.Empty, string.Empty)));
                Broker.WaitFor(() => { lock (seen) return seen.Count == 1; });

                processor.Unsubscribe("Test.Message", action);
                processor.Publish("Test.Message", "two", "Test.Message", string.Empty, string.Empty).Wait();
                System.Threading.Thread.Sleep(500);

                Assert.Equal(new[] { "one" }, seen);
            }
        }

        [Fact]
        public void DisposeEndsPendingRequestsAndSending()
        {
            ServerOptions options = Broker.Options();
            var processor = new Echo.MessageProcessor.RabbitMQ(options.RabbitServer, "echo_test", "topic", new List<string> { "Test.#" }, options.RabbitServerPassword);
            Assert.True(processor.Connected);
            Task<TransportMessage> pending = processor.Request("Test.Request", "{}", "Nobody.Listens", processor.QueueName, string.Empty);

            processor.Dispose();

            Assert.Equal(Response.jsonTimeOut, Broker.Wait(pending).JSON);
            Assert.False(processor.Connected);
            Assert.False(Broker.Wait(processor.Publish("Test.Message", "late", "Test.Message", string.Empty, string.Empty)));
        }

        [Fact]
        public void AWrongPasswordConnectsNothing()
        {
            ServerOptions options = Broker.Options();
            using (var processor = new Echo.MessageProcessor.RabbitMQ(options.RabbitServer, "echo_test", "topic", new List<string> { "Test.#" }, "wrong"))
            {
                Assert.False(processor.Connected);
                Assert.False(Broker.Wait(processor.Publish("Test.Message", "x", "Test.Message", string.Empty, string.Empty)));
                Assert.Equal(Response.jsonTimeOut, Broker.Wait(processor.Request("Test.Request", "{}", "Test.Request", processor.QueueName, string.Empty)).JSON);
            }
        }

        [Fact]
        public void AFailedRequestIsNotLeftPending()
        {
            var processor = new FailingOnceProcessor();
            using (var handler = new RabbitHandler("test", new NullLogger(), processor, new Echo.MessageSerializerDeserializer.RabbitMQ()))
            {
                var request = new XYMsg.Requests.GetStatusRequest();

                Assert.Throws<AggregateException>(() => handler.DoRequestAsync<XYMsg.Requests.GetStatusRequest, XYMsg.Responses.GetStatusResponse>(request).Wait(5000));
                Assert.True(Broker.Wait(handler.DoRequestAsync<XYMsg.Requests.GetStatusRequest, XYMsg.Responses.GetStatusResponse>(request)).IsSuccess);
            }
        }

        /// <summary>
        /// A transport whose first request fails and whose later requests are answered with success.
        /// </summary>
        private class FailingOnceProcessor : IMessageProcessor
        {
            private int requests;

            public Task<TransportMessage> Request(string requestType, string json, string destinationRoutingKey, string replyTo, string correlationID, double delayInMillisecondsFromNow = 0, double requestProcessingTimeoutInMilliseconds = 30000)
            {
                if (requests++ == 0)
                    throw new InvalidOperationException("broker gone");
                return Task.FromResult(new TransportMessage("{\"Status\":\"SUCCESS\"}", "1", replyTo, requestType));
            }

            public Task<bool> Publish(string eventName, string json, string destinationRoutingKey, string replyToQueue, string correlationID, double delayInMillisecondsFromNow = 0, double requestProcessingTimeoutInMilliseconds = 30000) { return Task.FromResult(true); }
            public void Subscribe(string eventName, Action<TransportMessage> action) { }
            public void Unsubscribe(string eventName, Action<TransportMessage> action) { }
            public void SubscribeTask(string eventName, Func<TransportMessage, Task> action, bool waitForTaskCompletion = true) { }
            public void UnsubscribeTask(string eventName, Func<TransportMessage, Task> action) { }
            public bool Connected { get { return true; } }
            public string QueueName { get { return "queue"; } }
            public void Dispose() { }
        }
    }
}
