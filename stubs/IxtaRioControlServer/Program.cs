// Stand-in for the video control server (a server that commands video devices, which can't be had here),
// for development and tests. Runs the ControlServer until stdin is closed or "quit" is typed.
using System;
using System.IO;

namespace IxtaRioControlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 6970;
            string devices = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.json");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535)
                    i++;
                else if (args[i] == "--devices" && i + 1 < args.Length)
                    devices = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: IxtaRioControlServer [--port N] [--devices PATH]");
                    return 2;
                }
            }

            using (var server = new ControlServer(devices))
            {
                int bound = server.Start(port);
                Console.WriteLine("listening on 127.0.0.1:" + bound);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                }
            }
            return 0;
        }
    }
}
