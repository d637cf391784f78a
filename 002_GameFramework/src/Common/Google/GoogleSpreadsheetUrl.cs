/*
 * Splits a Google Sheets URL into its spreadsheet id and sheet gid, then rebuilds a CSV export URL
 * from them.
 */
using UnityEngine;

namespace GameFramework.Common.Google {
    public class GoogleSpreadsheetUrl  {
        public const string GoogleSpreadsheet = "https://docs.google.com/spreadsheets/d/";
        public string Table;
        public string Grid;

        /// <summary>
        /// The URL must begin with the GoogleSpreadsheet prefix, and must contain a "/" after it
        /// and "gid=". For example, ".../d/abc/edit#gid=42" gives Table "abc" and Grid "42".
        /// </summary>
        public GoogleSpreadsheetUrl(string url) {
            url   = url.Remove(0, GoogleSpreadsheet.Length);
            Table = url.Substring(0, url.IndexOf("/", System.StringComparison.Ordinal));
            Grid  = url.Substring(url.IndexOf("gid=", System.StringComparison.Ordinal) + 4,
                url.Length - url.IndexOf("gid=", System.StringComparison.Ordinal) - 4);
        }

        /// <summary>
        /// The rand parameter adds Random.value, so each export URL differs from the last.
        /// </summary>
        public string Export() {
            return string.Format("{0}{1}/export?format=csv&gid={2}&rand={3}", GoogleSpreadsheet, Table, Grid,
                Random.value);
        }
    }
}
