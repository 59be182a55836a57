// Stand-in for the MIVEFEN.GoogleDriveAccess plug-in's TSVData: a downloaded sheet saved as tab-separated text, read by column name.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess {
    public class TSVData {
        public class Row {
            readonly TSVData data;
            readonly string[] cells;

            internal Row(TSVData data, string[] cells) {
                this.data = data;
                this.cells = cells;
            }

            // Null for a column the sheet lacks, empty for a cell the row lacks.
            public string this[string column] {
                get {
                    int i;
                    if (!data.columns.TryGetValue(column, out i)) return null;
                    return i < cells.Length ? cells[i] : string.Empty;
                }
            }
        }

        readonly Dictionary<string, int> columns = new Dictionary<string, int>();
        readonly List<Row> rows = new List<Row>();

        public int Count => rows.Count;
        public Row this[int index] => rows[index];

        // headerRow is the 1-based line holding the column names; the lines after it are the rows. A path in
        // "Assets/..." form is taken from the project folder (the parent of Application.dataPath).
        public static TSVData GetDataFromTSVFile(string path, int headerRow) {
            if (path.StartsWith("Assets/") || path.StartsWith("Assets\\")) {
                path = Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
            }
            string[] lines = File.ReadAllLines(path);
            TSVData data = new TSVData();
            string[] header = lines[headerRow - 1].Split('\t');
            for (int i = 0; i < header.Length; i++) {
                if (!data.columns.ContainsKey(header[i].Trim())) data.columns.Add(header[i].Trim(), i);
            }
            for (int i = headerRow; i < lines.Length; i++) {
                if (lines[i].Trim().Length > 0) data.rows.Add(new Row(data, lines[i].Split('\t')));
            }
            return data;
        }
    }
}
