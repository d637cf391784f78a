using System.Collections.Generic;
using System.Text;

namespace GameFramework.Common.Google {
    /// <summary>
    /// Reads CSV text into a [column, row] grid: comma separated, quoted fields may hold commas,
    /// line breaks and "" for a quote; rows end at \n or \r\n, and short rows are padded with "".
    /// </summary>
    public class CsvReader {
        public readonly string[,] data;

        public CsvReader(string text) {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            var quoted = false;

            for (var i = 0; i < text.Length; i++) {
                var c = text[i];
                if (quoted) {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') cell.Append(text[++i]);
                    else quoted = false;
                } else if (c == '"' && cell.Length == 0) {
                    quoted = true;
                } else if (c == ',') {
                    row.Add(cell.ToString());
                    cell.Clear();
                } else if (c == '\n' || c == '\r') {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row);
                    row = new List<string>();
                } else {
                    cell.Append(c);
                }
            }
            // The last row has no line break after it.
            if (cell.Length > 0 || row.Count > 0) {
                row.Add(cell.ToString());
                rows.Add(row);
            }

            var columns = 0;
            foreach (var r in rows) columns = System.Math.Max(columns, r.Count);
            data = new string[columns, rows.Count];
            for (var r = 0; r < rows.Count; r++) {
                for (var c = 0; c < columns; c++) {
                    data[c, r] = c < rows[r].Count ? rows[r][c] : "";
                }
            }
        }
    }
}
