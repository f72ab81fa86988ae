// Stand-in for the relay server's side of one TCP connection: framing, the SR handshake and
// session commands, CM commands passed to the gate controller; not the real relay server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;

namespace GateServer
{
    /// <summary>One connection: requests in sequence, one framed write per reply, until the client closes.</summary>
    internal sealed class DeviceSession
    {
        private readonly GateServer server;
        private readonly TcpClient client;
        private string rnd1;
        private string rnd2;
        private bool authenticated;
        private string appId;

        public DeviceSession(GateServer server, TcpClient client)
        {
            this.server = server;
            this.client = client;
        }

        public void Run()
        {
            client.NoDelay = true;
            NetworkStream stream = client.GetStream();
            var pending = new List<byte>();
            var chunk = new byte[4096];
            while (true)
            {
                int read = stream.Read(chunk, 0, chunk.Length);
                if (read <= 0)
                {
                    return;
                }
                pending.AddRange(new ArraySegment<byte>(chunk, 0, read));
                while (Wire.TryTakeFrame(pending, out string payload, out bool crcOk))
                {
                    server.Record(payload.TrimEnd('\r', '\n'));
                    string reply = crcOk ? Handle(payload) : "ERROR\r\n";
                    byte[] frame = Wire.Frame(reply);
                    stream.Write(frame, 0, frame.Length);
                }
            }
        }

        private string Handle(string payload)
        {
            if (payload.StartsWith("CM", StringComparison.Ordinal))
            {
                return authenticated ? server.Execute(payload, appId) : "SRSTATUS=202";
            }
            int eq = payload.IndexOf('=');
            string name = eq < 0 ? payload : payload.Substring(0, eq);
            string value = eq < 0 ? "" : payload.Substring(eq + 1);
            switch (name)
            {
                case "SRID":
                    // SRID=CLIENT,<sid>,<appType>,<appId>,<devName>,<appVersion>: a new handshake.
                    authenticated = false;
                    rnd1 = rnd2 = null;
                    string[] parts = value.Split(',');
                    string sid = parts.Length > 1 ? parts[1] : "";
                    appId = parts.Length > 3 ? parts[3] : null;
                    bool known = sid.Length == 8 && sid != "00000000" && uint.TryParse(sid, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _);
                    return "SRSID=" + (known ? sid.ToUpperInvariant() : Wire.RandomHex8());
                case "SRDEVID":
                    rnd1 = Wire.RandomHex8();
                    rnd2 = Wire.RandomHex8();
                    return "SRDEVSEED=" + rnd1 + "," + rnd2;
                case "SRCAUTH":
                    if (rnd1 == null)
                    {
                        return "SRSTATUS=201";
                    }
                    authenticated = string.Equals(value, Wire.AuthAnswer(server.Password, rnd1, rnd2), StringComparison.OrdinalIgnoreCase);
                    return authenticated ? "SRSTATUS=0" : "SRSTATUS=202";
                case "SRGETDEVICEVERSION":
                    return "SRGETDEVICEVERSION=" + server.Version;
            }
            if (!authenticated)
            {
                return "SRSTATUS=202";
            }
            switch (name)
            {
                case "SROPEN":
                case "SRCLOSE":
                case "SRPUSH":
                    return "SRSTATUS=0";
                case "SRPING":
                    return "SRPING=OK";
                case "SRGETDEVICESTATUS":
                    // T=<stamp> (T=0 or "?" asks for the state at once).
                    long stamp = value.StartsWith("T=", StringComparison.Ordinal) && long.TryParse(value.Substring(2), out long t) ? t : 0;
                    return server.DeviceStatus(stamp);
                default:
                    return "ERROR\r\n";
            }
        }
    }
}
