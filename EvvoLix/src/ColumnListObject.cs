using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// The columns printed side by side on one page, with the printed width of each.
    /// </summary>
    public class ColumnListObject
    {
        public List<int> m_listColumnIndices = new List<int>();

        public List<int> m_listColumnWidths = new List<int>();

        public void Add(int p_nColumnIndex)
        {
            m_listColumnIndices.Add(p_nColumnIndex);
        }

        /// <summary>
        /// Fits the columns to the allotted width. Bar charts take up the whole difference when
        /// they can; otherwise every column is scaled. Widths are handed out from the scaled
        /// running total, so rounding never leaves a gap at the right edge.
        /// </summary>
        public void SetColumnWidths(DataGridView p_grid, int p_nAllottedWidth)
        {
            m_listColumnWidths = new List<int>();
            int nBarWidth = 0;
            int nOtherWidth = 0;
            foreach (int nIndex in m_listColumnIndices)
            {
                DataGridViewColumn column = p_grid.Columns[nIndex];
                if (column is BarchartColumn)
                {
                    nBarWidth += column.Width;
                }
                else
                {
                    nOtherWidth += column.Width;
                }
            }
            if (nBarWidth + nOtherWidth <= 0)
            {
                return;
            }
            double dBarFactor = 1.0;
            double dOtherFactor = 1.0;
            if (nBarWidth > 0 && p_nAllottedWidth > nOtherWidth)
            {
                dBarFactor = (double)(p_nAllottedWidth - nOtherWidth) / nBarWidth;
            }
            else
            {
                dBarFactor = dOtherFactor = (double)p_nAllottedWidth / (nBarWidth + nOtherWidth);
            }
            double dRunning = 0.0;
            int nHandedOut = 0;
            foreach (int nIndex in m_listColumnIndices)
            {
                DataGridViewColumn column = p_grid.Columns[nIndex];
                dRunning += column.Width * ((column is BarchartColumn) ? dBarFactor : dOtherFactor);
                int nWidth = (int)(dRunning + 0.5) - nHandedOut;
                m_listColumnWidths.Add(nWidth);
                nHandedOut += nWidth;
            }
        }
    }
}
