using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Writes a grid to a CSV file the way the report window does: visible columns but buttons,
    /// in display order, and visible rows only.
    /// </summary>
    public static class CSVWriter
    {
        /// <summary>
        /// Maps the display index (method of display) to the true index (location in the grid).
        /// Keys are DisplayIndex - p_nHiddenColumns, so a grid whose first p_nHiddenColumns
        /// columns are hidden starts its visible columns at key 0. Hidden columns get no key, and
        /// callers step over the gaps.
        /// </summary>
        public static Dictionary<int, int> CreateDisplayIndexMap(DataGridView p_grid, int p_nHiddenColumns)
        {
            Dictionary<int, int> mapDisplayIndexToIndex = new Dictionary<int, int>();
            foreach (DataGridViewColumn column in p_grid.Columns)
            {
                if (column.Visible)
                {
                    mapDisplayIndexToIndex.Add(column.DisplayIndex - p_nHiddenColumns, column.Index);
                }
            }
            return mapDisplayIndexToIndex;
        }

        /// <summary>
        /// A value containing a comma is quoted, with its double quotes turned into single
        /// quotes; other values are written as they are.
        /// </summary>
        public static void SaveToCSV(string p_sFileName, DataGridView p_grid)
        {
            System.IO.TextWriter w;
            try
            {
                w = System.IO.File.CreateText(p_sFileName);
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, p_sFileName);
                return;
            }

            string s = String.Empty;
            Dictionary<int, int> mapDisplayIndexToIndex = CreateDisplayIndexMap(p_grid, 0);
            // A button column holds only its button's text, so the file leaves it out.
            foreach (DataGridViewColumn column in p_grid.Columns)
            {
                if (column is DataGridViewButtonColumn)
                {
                    mapDisplayIndexToIndex.Remove(column.DisplayIndex);
                }
            }
            int nIndex;
            bool bFirst = true;
            for (int n = 0; n < p_grid.ColumnCount; n++)
            {
                if (mapDisplayIndexToIndex.TryGetValue(n, out nIndex))
                {
                    s += (bFirst ? string.Empty : ",") + ComposeCell(p_grid.Columns[nIndex].HeaderText);
                    bFirst = false;
                }
            }
            // Some spreadsheet programs read a file whose text begins with "ID" as a different
            // format, so the first header is written as "Id".
            if (s.StartsWith("ID,"))
            {
                s = "Id" + s.Substring(2);
            }
            w.WriteLine(s);

            foreach (DataGridViewRow row in p_grid.Rows)
            {
                if (row.Visible)
                {
                    s = String.Empty;
                    bFirst = true;
                    for (int j = 0; j < row.Cells.Count; j++)
                    {
                        if (mapDisplayIndexToIndex.TryGetValue(j, out nIndex))
                        {
                            // An empty first value still takes its place in the line.
                            s += (bFirst ? string.Empty : ",") + ComposeCell(row.Cells[nIndex].Value);
                            bFirst = false;
                        }
                    }
                    w.WriteLine(s);
                }
            }
            w.Close();
        }

        private static string ComposeCell(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            string s = o.ToString();
            if (s.IndexOf(',') >= 0)
            {
                s = s.Replace('"', '\'');
                s = "\"" + s + "\"";
            }
            return s;
        }
    }
}
