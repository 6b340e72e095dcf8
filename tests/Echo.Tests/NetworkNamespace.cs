using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Echo.Tests
{
    /// <summary>
    /// A network namespace of the test's own (lo up), so that what a test sends stays on this machine.
    /// Sockets made by an action given to Run belong to the namespace. Needs root and iproute2.
    /// </summary>
    internal sealed class NetworkNamespace : IDisposable
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int setns(int fd, int nstype);

        public readonly string Name;

        public NetworkNamespace(string name)
        {
            Name = name + "-" + Process.GetCurrentProcess().Id;
            Exec("ip", "netns add " + Name);
            Ip("link set lo up");
        }

        /// <summary>
        /// An ip command inside the namespace, e.g. "route add default dev lo".
        /// </summary>
        public void Ip(string args)
        {
            Exec("ip", "-n " + Name + " " + args);
        }

        /// <summary>
        /// Runs the action on a thread that has joined the namespace, and waits for it.
        /// </summary>
        public void Run(Action action)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var ns = File.OpenRead("/var/run/netns/" + Name))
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

        public void Dispose()
        {
            Exec("ip", "netns del " + Name);
        }

        public static void Exec(string file, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException(file + " " + args + ": " + error);
            }
        }
    }
}
