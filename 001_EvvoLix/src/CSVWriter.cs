using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public static class CSVWriter
    {
        public static void CreateDisplayIndexMap(DataGridView p_grid, int p_n)
        {
            throw new NotImplementedException();
        }

        public static void SaveToCSV(string p_sFileName, DataGridView p_grid)
        {
            throw new NotImplementedException();
        }
    }
}
