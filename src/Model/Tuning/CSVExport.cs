using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Builds CSV text row by row: AddRow starts a row, the indexer sets a column of the current
    /// row, and Export writes a header line with every column seen, then the rows.
    /// </summary>
    public class CSVExport
    {
        private readonly List<string> _fields = new List<string>();
        private readonly List<Dictionary<string, object>> _rows = new List<Dictionary<string, object>>();

        public void AddRow()
        {
            _rows.Add(new Dictionary<string, object>());
        }

        public object this[string field]
        {
            set
            {
                if (!_fields.Contains(field))
                    _fields.Add(field);
                _rows[_rows.Count - 1][field] = value;
            }
        }

        public string Export()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(",", _fields.Select(Escape)));
            foreach (var row in _rows)
            {
                sb.AppendLine(string.Join(",", _fields.Select(f => row.ContainsKey(f) ? Escape(row[f]) : "")));
            }
            return sb.ToString();
        }

        private static string Escape(object value)
        {
            if (value == null)
                return "";
            string s = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString();
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            return s;
        }
    }
}
