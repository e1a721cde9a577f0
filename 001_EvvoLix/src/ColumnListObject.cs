using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ColumnListObject
    {
        public List<int> m_listColumnIndices;

        public List<int> m_listColumnWidths;

        public void Add(int p_nColumnIndex)
        {
            throw new NotImplementedException();
        }

        public void SetColumnWidths(DataGridView p_grid, int p_nAllottedWidth)
        {
            throw new NotImplementedException();
        }
    }
}
