// Stand-in for the gate controller's CM command layer (CMGC, CMPROP, CMTAB and table reads and
// writes) answering from the in-memory state; not the real device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GateServer
{
    public sealed partial class GateServer
    {
        private static readonly Regex RelayRegex = new Regex(@"^IO:REL(\d+)$");

        /// <summary>Runs one CM command (payload without framing) from the phone of appId and gives the reply text.</summary>
        internal string Execute(string command, string appId = null)
        {
            string cmd = command.EndsWith("\r\n", StringComparison.Ordinal) ? command.Substring(0, command.Length - 2) : command;
            lock (Sync)
            {
                if (cmd.StartsWith("CMGC => ", StringComparison.Ordinal))
                {
                    return GcCommand(cmd.Substring(8), appId);
                }
                if (cmd.StartsWith("CMPROP => ", StringComparison.Ordinal))
                {
                    return PropCommand(cmd.Substring(10));
                }
                if (cmd.StartsWith("CMTAB => ", StringComparison.Ordinal))
                {
                    return StatCommand(cmd.Substring(9));
                }
                if (cmd.Contains("::"))
                {
                    return TableCommand(cmd.Substring(2));
                }
                return Reply.Error(5, "unknown command");
            }
        }

        private string GcCommand(string body, string appId)
        {
            if (body == "PERM?")
            {
                return "PERM=" + Permission(appId) + "\r\nOK\r\n";
            }
            if (body.EndsWith("?", StringComparison.Ordinal) && !body.Contains('<'))
            {
                return GcRead(body.Substring(0, body.Length - 1));
            }
            if (body.StartsWith("OPEN,", StringComparison.Ordinal))
            {
                string[] parts = body.Split(',');
                int gate = parts.Length > 2 && int.TryParse(parts[2], out int g) ? g : 1;
                if (gate < 1 || gate > gates.Length)
                {
                    return Reply.Error(3, "no such gate " + gate);
                }
                ToggleGate(gate);
                return Reply.Ok;
            }
            if (body.StartsWith("ADDZ,", StringComparison.Ordinal))
            {
                return AddZ(body.Split(','));
            }
            if (body.StartsWith("APP.DEL:", StringComparison.Ordinal))
            {
                Phones.Remove(Value(Table.ParseFields(body), "appid"));
                return Reply.Ok;
            }
            if (body.StartsWith("USR.ADDX:", StringComparison.Ordinal))
            {
                // A registration request: the user waits for approval (inv=1) until USR.ADDY.
                var fields = Table.ParseFields(body);
                if (Users.Find(Value(fields, "name")) != null)
                {
                    return Reply.Ok;
                }
                return Register(appId, fields, "1");
            }
            if (body.StartsWith("USR.ADDY:", StringComparison.Ordinal))
            {
                // An approval: the user part before '~' is written and the user becomes approved;
                // the part after it names the requesting phone.
                string[] parts = body.Split('~');
                var fields = Table.ParseFields(parts[0]);
                string name = Value(fields, "name");
                string phone = parts.Length > 1 ? Value(Table.ParseFields(parts[1]), "appid") : null;
                if (Users.Find(name) == null)
                {
                    return Register(phone, fields, "0");
                }
                fields["inv"] = "0";
                string error = Users.Update(name, fields);
                if (error == null && !string.IsNullOrEmpty(phone))
                {
                    Phones[phone] = name;
                }
                return error ?? Reply.Ok;
            }
            if (body.StartsWith("USR.ADDN:", StringComparison.Ordinal))
            {
                // A denial: a user still waiting for approval is dropped.
                string[] row = Users.Find(Value(Table.ParseFields(body), "name"));
                if (row != null && Users.Get(row, "inv") != "0")
                {
                    Users.Delete(row[0]);
                }
                return Reply.Ok;
            }

            int colon = body.IndexOf(':');
            string op = colon < 0 ? body : body.Substring(0, colon);
            Table table;
            switch (op.Split('.')[0])
            {
                case "USR": table = Users; break;
                case "SCH": table = Schemes; break;
                case "TCN": table = Timers; break;
                case "THL": table = Holidays; break;
                default: return Reply.Error(5, "unknown command " + op);
            }
            string args = colon < 0 ? "" : body.Substring(colon + 1);
            switch (op.Substring(op.IndexOf('.') + 1))
            {
                case "ADD":
                    if (table == Users)
                    {
                        return AddUser(Table.ParseFields(args), "0");
                    }
                    return table.Insert(Table.ParseFields(args), out _) ?? Reply.Ok;
                case "MOD":
                    int star = args.IndexOf('*');
                    if (star < 0)
                    {
                        return Reply.Error(3, "missing *");
                    }
                    string key = Value(Table.ParseFields(args.Substring(0, star)), table.Columns[0]);
                    return table.Update(key, Table.ParseFields(args.Substring(star + 1))) ?? Reply.Ok;
                case "DEL":
                    return table.Delete(Value(Table.ParseFields(args), table.Columns[0])) ?? Reply.Ok;
                default:
                    return Reply.Error(5, "unknown command " + op);
            }
        }

        private string AddZ(string[] parts)
        {
            // ADDZ,<pwd>,<appid>,<hwname>,<name>[,<phone>]
            if (parts.Length < 5)
            {
                return Reply.Error(4, "missing fields");
            }
            if (parts[1] != RegistrationPassword)
            {
                return Reply.Error(0, "wrong password");
            }
            // The registration password is the installer's: the phone it registers is a master.
            var fields = new Dictionary<string, string> { ["name"] = parts[4], ["master"] = "M" };
            if (parts.Length > 5)
            {
                fields["phnr"] = parts[5];
            }
            return Register(parts[2], fields, "0");
        }

        /// <summary>Adds the user and links the phone's app id to it.</summary>
        private string Register(string appId, Dictionary<string, string> fields, string inv)
        {
            string error = AddUser(fields, inv);
            if (error == Reply.Ok && !string.IsNullOrEmpty(appId))
            {
                Phones[appId] = Value(fields, "name");
            }
            return error;
        }

        /// <summary>
        /// PERM? for a phone: the rights (U, A or M) of the user its app id is registered as, once
        /// approved; none for an app id the device does not know or a user still waiting.
        /// </summary>
        private string Permission(string appId)
        {
            string[] row = appId != null && Phones.TryGetValue(appId, out string name) ? Users.Find(name) : null;
            return row != null && Users.Get(row, "inv") == "0" ? Users.Get(row, "master") : "";
        }

        private string AddUser(Dictionary<string, string> fields, string inv)
        {
            int max = int.TryParse(Properties.GetValueOrDefault("GCP:UMAX"), out int m) ? m : 0;
            if (Users.Find(Value(fields, "name")) == null && Users.Rows.Count >= max)
            {
                return Reply.Error(501, "user table full");
            }
            fields["inv"] = inv;
            return Users.Insert(fields, out _) ?? Reply.Ok;
        }

        /// <summary>The firmware number as the app reads Version: its first four digits (2.23.03 is 2230).</summary>
        private int Firmware => int.Parse(new string(Version.Where(char.IsDigit).Take(4).ToArray()).PadRight(4, '0'), CultureInfo.InvariantCulture);

        private static string Value(Dictionary<string, string> fields, string name)
        {
            return fields.TryGetValue(name, out string value) ? value : "";
        }

        private string GcRead(string name)
        {
            if (name == "CAM")
            {
                return "CAM=1:" + Base64(Properties.GetValueOrDefault("CAM1")) + "\r\n2:" + Base64(Properties.GetValueOrDefault("CAM2")) + "\r\nOK\r\n";
            }
            if (!Properties.TryGetValue(name, out string value))
            {
                return Reply.Error(409, "no such property " + name);
            }
            // The app reads the phone number after "CMCALLID=".
            return (name == "CALLID" ? "CMCALLID" : name) + "=" + value + "\r\nOK\r\n";
        }

        private static string Base64(string text)
        {
            return string.IsNullOrEmpty(text) ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private string PropCommand(string body)
        {
            if (body.EndsWith("?", StringComparison.Ordinal))
            {
                string name = body.Substring(0, body.Length - 1);
                return Properties.TryGetValue(name, out string value)
                    ? name + "=" + value + "\r\nOK\r\n"
                    : Reply.Error(409, "no such property " + name);
            }
            int eq = body.IndexOf('=');
            if (eq < 0)
            {
                return Reply.Error(3, "bad property write");
            }
            string key = body.Substring(0, eq);
            string newValue = body.Substring(eq + 1);
            Match relay = RelayRegex.Match(key);
            if (relay.Success)
            {
                // Relay i drives gate i.
                int gate = int.Parse(relay.Groups[1].Value, CultureInfo.InvariantCulture);
                if (gate < 1 || gate > gates.Length || (newValue != "0" && newValue != "1"))
                {
                    return Reply.Error(3, "bad relay write");
                }
                SetGate(gate, newValue == "1");
                return Reply.Ok;
            }
            Properties[key] = newValue;
            return Reply.Ok;
        }

        private string StatCommand(string body)
        {
            int at = body.IndexOf("<00>STAT", StringComparison.Ordinal);
            if (at < 0)
            {
                return Reply.Error(5, "unknown command");
            }
            if (!Tables.TryGetValue(body.Substring(0, at), out Table table))
            {
                return Reply.Error(5, "no such table '" + body.Substring(0, at) + "'");
            }
            if (body.EndsWith("<==>valid=V", StringComparison.Ordinal))
            {
                return "valid=" + table.Rows.Count + "\r\nOK\r\n";
            }
            return table.Stat();
        }

        /// <summary>
        /// &lt;T&gt;::&lt;filter&gt;::[+start,count]::{selector} reads a page;
        /// &lt;T&gt;::ADD::&lt;fields&gt; adds; &lt;T&gt;::&lt;key=v&gt;::[*]::{fields|&lt;DEL&gt;} modifies or deletes.
        /// </summary>
        private string TableCommand(string body)
        {
            string[] parts = body.Split("::");
            if (!Tables.TryGetValue(parts[0], out Table table))
            {
                return Reply.Error(5, "no such table '" + parts[0] + "'");
            }
            if (parts.Length >= 3 && parts[1] == "ADD")
            {
                return table.Insert(Table.ParseFields(parts[2]), out _) ?? Reply.Ok;
            }
            if (parts.Length >= 4 && parts[2] == "[*]")
            {
                string key = Table.ParseFields(parts[1]).Values.FirstOrDefault() ?? "";
                string fields = parts[3].Trim('{', '}');
                return (fields == "<DEL>" ? table.Delete(key) : table.Update(key, Table.ParseFields(fields))) ?? Reply.Ok;
            }
            if (parts.Length >= 4)
            {
                string page = table.Page(parts[1], parts[2], parts[3]);
                // Firmware 8000 and later keep an event's result as a list, each item ending in ';'.
                return table == Log && Firmware >= 8000 ? page.Replace("><share=", ";><share=") : page;
            }
            return Reply.Error(3, "bad table command");
        }
    }
}
