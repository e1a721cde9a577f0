/*
 * Resets every row's result to not-available when the baseline choice changes, then refreshes
 * which controls are enabled.
 */
using System;
using System.Windows.Forms;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {

        private void checkBoxBaseline_CheckedChanged(object sender, EventArgs e)
        {
            for (int row = 0; row < dataGridView1.RowCount; ++row)
            {
                InvalidateRow(row);
            }
            EnableControls();
        }

    }
}
