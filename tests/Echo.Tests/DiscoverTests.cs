using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Echo.Messages.Interprocess;
using Echo.Messages.Enums;
using Echo.Utilities.Discover;
using Xunit;

namespace Echo.Tests
{
    public class DiscoverTests
    {
        private const int Port = 47011;

        [Fact]
        public void PerformDiscoverFindsTheResponder()
        {
            var found = new List<DiscoverResponse>();
            EventHandler<Discover.DiscoverResponseArgs> onResponse = (s, e) => { lock (found) found.Add(e.DiscoverResponse); };
            Discover.DiscoverResponseEvent += onResponse;
            try
            {
                // Both ends broadcast to 255.255.255.255, so they run in a network namespace of
                // their own that has only a loopback interface.
                IsolatedNetwork.Run(() =>
                {
                    using (var responder = new Discover(Port))
                    {
                        responder.DiscoverMessageEvent += (s, e) => responder.SendResponse(
                            new ControllerInfo("127.0.0.1", "02FC00000001", "controller-1", "1.2.3", ControllerType.ACTIVE, null, false), Port);
                        Discover.PerformDiscover(Port, 1500);
                    }
                });
            }
            finally
            {
                Discover.DiscoverResponseEvent -= onResponse;
            }

            DiscoverResponse response = Assert.Single(found);
            Assert.Equal("controller-1", response.ControllerInfo.ComputerName);
            Assert.Equal("02FC00000001", response.ControllerInfo.MACAddress);
        }
    }

    /// <summary>
    /// Runs an action on a thread that has joined a fresh network namespace (lo up, default route on lo),
    /// so sockets made by the action see only this machine. Needs root and iproute2.
    /// </summary>
    internal static class IsolatedNetwork
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int setns(int fd, int nstype);

        public static void Run(Action action)
        {
            string name = "echo-test-" + Process.GetCurrentProcess().Id;
            Ip("netns add " + name);
            try
            {
                Ip("-n " + name + " link set lo up");
                Ip("-n " + name + " route add default dev lo");
                Exception failure = null;
                var thread = new Thread(() =>
                {
                    try
                    {
                        using (var ns = File.OpenRead("/var/run/netns/" + name))
                        {
                            if (setns((int)ns.SafeFileHandle.DangerousGetHandle(), 0x40000000) != 0)
                                throw new InvalidOperationException("setns failed: " + Marshal.GetLastWin32Error());
                        }
                        action();
                    }
                    catch (Exception e) { failure = e; }
                });
                thread.Start();
                thread.Join();
                if (failure != null) throw failure;
            }
            finally
            {
                Ip("netns del " + name);
            }
        }

        private static void Ip(string args)
        {
            using (var p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("ip " + args + ": " + error);
            }
        }
    }
}
