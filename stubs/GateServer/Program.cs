// Stand-in's console start: runs the relay server + gate controller (TCP) and REST API (HTTP)
// stand-in on 127.0.0.1 until killed; not the real device or service.
using System;
using System.Globalization;
using System.Threading;

namespace GateServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int tcp = 2016;
            int http = 2030;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--tcp": tcp = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--http": http = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    default:
                        Console.Error.WriteLine("usage: GateServer [--tcp PORT] [--http PORT]");
                        return 2;
                }
            }

            using (var server = new GateServer())
            {
                server.Trace = command => Console.WriteLine("<- " + command.Replace("\r\n", "\\r\\n"));
                server.Start(tcp, http);
                Console.WriteLine("GateServer TCP  127.0.0.1:" + server.TcpPort);
                Console.WriteLine("GateServer HTTP http://127.0.0.1:" + server.HttpPort + "/gatecontrol/v1");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
