/*
 * Read-only grid view over the 2D array a CsvReader produces. The first row serves as column names
 * and the first column as row names. Indexers accept names or numbers: names are resolved to
 * positions, and then everything goes through the integer indexer, which bounds-checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework.Common.Google {
    public class Spreadsheet  {
        public readonly string[] columns;
        public readonly string[] rows;

        /// <summary>
        /// Indexed as data[column, row]. GetLength(0) is the column count and GetLength(1) the row
        /// count. This array is shared with the reader, not copied.
        /// </summary>
        private readonly string[,] data;

        /// <summary>
        /// rows holds the first-column value of each row, and columns holds the header-row value of
        /// each column. So rows[0] and columns[0] are both data[0, 0].
        /// </summary>
        public Spreadsheet(CsvReader reader) {
            data = reader.data;
            rows = new string[data.GetLength(1)];
            columns = new string[data.GetLength(0)];
            for (var i = 0; i < rows.Length; i++) {
                rows[i] = data[0, i];
            }
            for (var i = 0; i < columns.Length; i++) {
                columns[i] = data[i, 0];
            }
        }

        /// <summary>
        /// Names are looked up in the header arrays. The first match is used when a name repeats.
        /// </summary>
        public string this[string c, string r] {
            get {
                var ri = rows.IndexOf(r);
                var ci = columns.IndexOf(c);
                return this[ci, ri];
            }
        }

        public string this[string c, int r] {
            get {
                var ci = columns.IndexOf(c);
                return this[ci, r];
            }
        }

        public string this[int c, string r] {
            get {
                var ri = rows.IndexOf(r);
                return this[c, ri];
            }
        }

        /// <summary>
        /// Out-of-range indices read as an empty string, and writes to them are ignored, so lookups
        /// never throw.
        /// </summary>
        public string this[int c, int r] {
            get { return ValidateIndex(c, r) ? data[c, r] : ""; }
            set {
                if (ValidateIndex(c, r)) data[c, r] = value;
            }
        }

        /// <summary>
        /// No bounds check here: r must be a valid row. With trim, null and empty cells are
        /// skipped, so list positions stop matching column positions.
        /// </summary>
        public List<string> GetRow(int r, bool trim) {
            var row = new List<string>(columns.Length);
            for (var i = 0; i < columns.Length; i++) {
                if (trim && string.IsNullOrEmpty(data[i, r])) continue;
                row.Add(data[i, r]);
            }
            return row;
        }

        /// <summary>
        /// Same as GetRow but along a column; c must be valid.
        /// </summary>
        public List<string> GetColumn(int c, bool trim) {
            var column = new List<string>(rows.Length);
            for (var i = 0; i < rows.Length; i++) {
                if (trim && string.IsNullOrEmpty(data[c, i])) {
                    continue;
                }
                column.Add(data[c, i]);
            }
            return column;
        }

        private bool ValidateIndex(int c, int r) {
            return r >= 0 && r < data.GetLength(1) && c >= 0 && c < data.GetLength(0);
        }

        /// <summary>
        /// Scans the given row, the header row by default, for an exact match. Returns -1 if the
        /// key is absent.
        /// </summary>
        public int GetColumnIndex(string key, int row = 0) {
            var cols = data.GetLength(0);
            for (var i = 0; i < cols; i++) {
                if (key == data[i, row]) return i;
            }
            return -1;
        }

        /// <summary>
        /// Scans the given column, the first by default. Returns -1 if the key is absent.
        /// </summary>
        public int GetRowIndex(string key, int col = 0) {
            var rows = data.GetLength(1);
            for (var i = 0; i < rows; i++) {
                if (key == data[col, i]) return i;
            }
            return -1;
        }
    }
}
