// Stand-in for one table in the gate controller's memory (USER, SCHEMAS, FSCH, HOL, GPRML, LOG,
// TRANSL) with the reads and writes the app sends; not the real device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GateServer
{
    /// <summary>
    /// Named columns and rows of values. The first column is the key that writes address (name,
    /// date, uid, key). A row's index on the wire is its position in <see cref="Rows"/>.
    /// </summary>
    public sealed class Table
    {
        private static readonly Regex FieldRegex = new Regex("<([^<>=]+)=([^<>]*)>");
        private static readonly Regex TermRegex = new Regex(@"^\$\{(?<col>[^}]*)\}(?:->\w+)*&(?<op>\w)\$'(?<val>.*)'");
        private static readonly Regex RangeRegex = new Regex(@"^\[\+?(\d+),(\d+)\]$");

        public Table(string name, params string[] columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; }
        public string[] Columns { get; }
        public List<string[]> Rows { get; } = new List<string[]>();

        /// <summary>Rows deleted since start, reported by STAT as "deleted rows".</summary>
        public int DeletedRows { get; set; }

        /// <summary>Values a written row gets for the columns the write leaves out ("" if null).</summary>
        internal string[] Defaults { get; set; }

        /// <summary>Adds a row; values are in column order, missing ones take the table's defaults.</summary>
        public string[] Add(params string[] values)
        {
            string[] row = new string[Columns.Length];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = i < values.Length && values[i] != null ? values[i] : Defaults?[i] ?? "";
            }
            Rows.Add(row);
            return row;
        }

        /// <summary>The row whose key (first column) equals key, or null.</summary>
        public string[] Find(string key)
        {
            return Rows.FirstOrDefault(r => r[0] == key);
        }

        public string Get(string[] row, string column)
        {
            return row[Column(column)];
        }

        public void Set(string[] row, string column, string value)
        {
            row[Column(column)] = value;
        }

        private int Column(string column)
        {
            int i = Array.IndexOf(Columns, column);
            if (i < 0)
            {
                throw new ArgumentException(Name + " has no column " + column);
            }
            return i;
        }

        // ---- writes: each returns null on success or an "Error(n):text\r\n" reply ----

        internal static Dictionary<string, string> ParseFields(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match m in FieldRegex.Matches(text))
            {
                fields[m.Groups[1].Value] = m.Groups[2].Value;
            }
            return fields;
        }

        internal string Insert(Dictionary<string, string> fields, out string[] row)
        {
            row = null;
            if (!fields.TryGetValue(Columns[0], out string key) || key.Length == 0)
            {
                return Reply.Error(4, "missing " + Columns[0]);
            }
            if (Find(key) != null)
            {
                return Reply.Error(1, Columns[0] + " already exists: " + key);
            }
            row = new string[Columns.Length];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = fields.TryGetValue(Columns[i], out string v) ? v : Defaults?[i] ?? "";
            }
            Rows.Add(row);
            return null;
        }

        internal string Update(string key, Dictionary<string, string> fields)
        {
            string[] row = Find(key);
            if (row == null)
            {
                return Reply.Error(1, "no such " + Columns[0] + ": " + key);
            }
            foreach (var field in fields)
            {
                int i = Array.IndexOf(Columns, field.Key);
                if (i > 0)
                {
                    row[i] = field.Value;
                }
            }
            return null;
        }

        internal string Delete(string key)
        {
            string[] row = Find(key);
            if (row == null)
            {
                return Reply.Error(1, "no such " + Columns[0] + ": " + key);
            }
            Rows.Remove(row);
            DeletedRows++;
            return null;
        }

        // ---- reads ----

        internal string Stat()
        {
            return Name + "<00>STAT\r\nvalid rows: " + Rows.Count + "\r\ndeleted rows: " + DeletedRows + "\r\nOK\r\n";
        }

        /// <summary>
        /// A page: the matching rows at index >= start, at most count of them (and as many as fit
        /// one 1024-byte frame), one per line, then a blank line and OK; just OK when none.
        /// </summary>
        internal string Page(string filter, string range, string selector)
        {
            Match m = RangeRegex.Match(range);
            if (!m.Success)
            {
                return Reply.Error(3, "bad range " + range);
            }
            int start = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            int count = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            int room = Wire.MaxReply - 4 - "\r\nOK\r\n".Length;

            var text = new StringBuilder();
            int taken = 0;
            for (int i = start; i < Rows.Count && taken < count; i++)
            {
                if (!Matches(Rows[i], filter))
                {
                    continue;
                }
                string line = Render(i, Rows[i], selector) + "\r\n";
                if (Encoding.UTF8.GetByteCount(text.ToString() + line) > room)
                {
                    break;
                }
                text.Append(line);
                taken++;
            }
            return taken == 0 ? "OK\r\n" : text + "\r\nOK\r\n";
        }

        /// <summary>
        /// "{&lt;__INDEXL()?&gt;&lt;()?&gt;}" gives &lt;0003&gt;&lt;v1&gt;&lt;v2&gt;…; "&lt;?&gt;" (the old
        /// event-log query) and "&lt;type?&gt;&lt;uname?&gt;…" (firmware 8000's) give &lt;col=value&gt; pairs.
        /// </summary>
        private string Render(int index, string[] row, string selector)
        {
            var line = new StringBuilder();
            if (selector.Contains("__INDEXL"))
            {
                line.Append('<').Append(index.ToString("D4", CultureInfo.InvariantCulture)).Append('>');
            }
            bool named = !selector.Contains("<()?>");
            for (int i = 0; i < Columns.Length; i++)
            {
                line.Append('<');
                if (named)
                {
                    line.Append(Columns[i]).Append('=');
                }
                line.Append(row[i]).Append('>');
            }
            return line.ToString();
        }

        /// <summary>
        /// Terms ${col}&amp;op$'value' joined by &lt;AND&gt;/&lt;OR&gt;, read left to right. Ops: c/C
        /// contains (C ignores case), E equals, t/h text &gt;=, u/l text &lt;=. Unknown columns and
        /// ops match.
        /// </summary>
        internal bool Matches(string[] row, string filter)
        {
            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }
            bool result = true;
            bool and = true;
            foreach (string part in Regex.Split(filter, "(<AND>|<OR>)"))
            {
                if (part == "<AND>" || part == "<OR>")
                {
                    and = part == "<AND>";
                    continue;
                }
                bool term = Term(row, part);
                result = and ? result && term : result || term;
            }
            return result;
        }

        private bool Term(string[] row, string term)
        {
            Match m = TermRegex.Match(term);
            if (!m.Success)
            {
                return true;
            }
            int col = Array.IndexOf(Columns, m.Groups["col"].Value);
            if (col < 0)
            {
                return true;
            }
            string value = row[col];
            string wanted = m.Groups["val"].Value;
            switch (m.Groups["op"].Value)
            {
                case "c": return value.Contains(wanted, StringComparison.Ordinal);
                case "C": return value.Contains(wanted, StringComparison.OrdinalIgnoreCase);
                case "E": return value == wanted;
                case "t":
                case "h": return string.CompareOrdinal(value, wanted) >= 0;
                case "u":
                case "l": return string.CompareOrdinal(value, wanted) <= 0;
                default: return true;
            }
        }
    }

    internal static class Reply
    {
        public const string Ok = "OK\r\n";

        public static string Error(int code, string text)
        {
            return "Error(" + code.ToString(CultureInfo.InvariantCulture) + "):" + text + "\r\n";
        }
    }
}
