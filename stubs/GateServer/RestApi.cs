// Stand-in for the REST API (POST /gatecontrol/v1/command and /gatecontrol/v1/locateDevice) over
// plain HTTP/1.1, sharing the gate state with the TCP side; not the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace GateServer
{
    /// <summary>One HTTP connection: requests in sequence (keep-alive) until the client closes.</summary>
    internal sealed class RestApi
    {
        private const string Prefix = "/gatecontrol/v1";
        private readonly GateServer server;
        private readonly TcpClient client;

        public RestApi(GateServer server, TcpClient client)
        {
            this.server = server;
            this.client = client;
        }

        public void Run()
        {
            var stream = new BufferedStream(client.GetStream());
            while (true)
            {
                string requestLine = ReadLine(stream);
                if (string.IsNullOrEmpty(requestLine))
                {
                    return;
                }
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
                if (headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                }
                // A body sent with Transfer-Encoding: chunked is not decoded here: with no
                // Content-Length it is read as empty, and its chunk bytes are then read as the
                // next request. An HTTP/1.1 server decodes such a body.
                int length = headers.TryGetValue("Content-Length", out string len) ? int.Parse(len, CultureInfo.InvariantCulture) : 0;
                byte[] body = new byte[length];
                for (int got = 0; got < length;)
                {
                    int n = stream.Read(body, got, length - got);
                    if (n <= 0)
                    {
                        return;
                    }
                    got += n;
                }

                string[] request = requestLine.Split(' ');
                string method = request[0];
                string path = request.Length > 1 ? request[1] : "";
                string text = Encoding.UTF8.GetString(body);
                server.Record(method + " " + path + " " + text);

                int status = Answer(method, path, text, out string json);
                byte[] content = Encoding.UTF8.GetBytes(json);
                bool close = headers.TryGetValue("Connection", out string conn) && conn.Equals("close", StringComparison.OrdinalIgnoreCase);
                string head = "HTTP/1.1 " + status + " " + Reason(status) + "\r\n" +
                              "Content-Type: application/json; charset=utf-8\r\n" +
                              "Content-Length: " + content.Length + "\r\n" +
                              "Connection: " + (close ? "close" : "keep-alive") + "\r\n\r\n";
                Write(stream, Encoding.ASCII.GetBytes(head), content);
                if (close)
                {
                    return;
                }
            }
        }

        private int Answer(string method, string path, string body, out string json)
        {
            json = "{}";
            if (path != Prefix + "/command" && path != Prefix + "/locateDevice")
            {
                return 404;
            }
            if (method != "POST")
            {
                return 405;
            }
            JsonElement request;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(body))
                {
                    request = doc.RootElement.Clone();
                }
            }
            catch (JsonException)
            {
                return 400;
            }
            if (request.ValueKind != JsonValueKind.Object)
            {
                return 400;
            }

            if (path == Prefix + "/locateDevice")
            {
                string hwId = Text(request, "hwId");
                if (!string.Equals(hwId, server.HardwareId, StringComparison.OrdinalIgnoreCase))
                {
                    json = Errors("device/not-found", "no device " + hwId);
                    return 200;
                }
                json = Json(new Dictionary<string, object>
                {
                    ["serverIp"] = "127.0.0.1",
                    ["serverPort"] = server.TcpPort.ToString(CultureInfo.InvariantCulture),
                    ["error"] = new object[0],
                });
                return 200;
            }

            switch (Text(request, "cmd"))
            {
                case "getStatus":
                    json = Status();
                    return 200;
                case "openGate":
                    json = OpenGate(Text(request, "gateNum"), Text(request, "reOpenTimeoutSec"));
                    return 200;
                default:
                    json = Errors("request/unknown-command", "unknown cmd");
                    return 200;
            }
        }

        private string Status()
        {
            lock (server.Sync)
            {
                string g1 = server.Gate1 ? "1" : "0";
                string g2 = server.Gate2 ? "1" : "0";
                return Json(new Dictionary<string, object>
                {
                    ["error"] = new object[0],
                    ["limitSwitch"] = new Dictionary<string, object>
                    {
                        ["limitSwitch1"] = g1,
                        ["limitSwitch2"] = g2,
                        ["timeStampEpochTimeMs"] = server.GateChangedAtMs.ToString(CultureInfo.InvariantCulture),
                    },
                    ["deviceStatus"] = new Dictionary<string, object>
                    {
                        ["gsm"] = server.Gsm.ToString(CultureInfo.InvariantCulture),
                        ["supplyVoltage"] = server.SupplyVoltage.ToString(CultureInfo.InvariantCulture),
                        ["in1"] = g1,
                        ["in2"] = g2,
                        ["in3"] = "0",
                        ["in4"] = "0",
                        ["out1"] = g1,
                        ["out2"] = g2,
                        ["if"] = "",
                    },
                    ["fwVersion"] = server.Version,
                    ["lastIp"] = "127.0.0.1",
                    ["ipOrganization"] = "loopback",
                    ["deviceFriendlyName"] = server.FriendlyName,
                    ["pingTimeMs"] = server.PingTimeMs.ToString(CultureInfo.InvariantCulture),
                    ["lastMsgEpochTimeMs"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture),
                });
            }
        }

        private string OpenGate(string gateNum, string reOpenTimeoutSec)
        {
            if (!int.TryParse(gateNum, NumberStyles.Integer, CultureInfo.InvariantCulture, out int gate) || gate < 1 || gate > 2)
            {
                return Errors("device/invalid-gate", "no gate " + gateNum);
            }
            lock (server.Sync)
            {
                // With reOpenTimeoutSec, a gate opened within that many seconds is not opened again.
                DateTime now = DateTime.UtcNow;
                if (int.TryParse(reOpenTimeoutSec, NumberStyles.Integer, CultureInfo.InvariantCulture, out int seconds) && now - server.OpenedAt[gate - 1] < TimeSpan.FromSeconds(seconds))
                {
                    return Errors("device/reopened", "gate " + gate + " was opened in the last " + seconds + " s");
                }
                server.OpenedAt[gate - 1] = now;
                server.ToggleGate(gate);
            }
            return Json(new Dictionary<string, object> { ["error"] = new object[0] });
        }

        private static string Errors(string code, string message)
        {
            return Json(new Dictionary<string, object>
            {
                ["error"] = new[] { new Dictionary<string, object> { ["code"] = code, ["message"] = message } },
            });
        }

        private static string Text(JsonElement obj, string name)
        {
            if (!obj.TryGetProperty(name, out JsonElement value))
            {
                return null;
            }
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        private static string Json(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                default: return "Error";
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return line.Length == 0 ? null : line.ToString();
                }
                if (b == '\n')
                {
                    return line.ToString().TrimEnd('\r');
                }
                line.Append((char)b);
            }
        }

        private static void Write(Stream stream, params byte[][] parts)
        {
            foreach (byte[] part in parts)
            {
                stream.Write(part, 0, part.Length);
            }
            stream.Flush();
        }
    }
}
