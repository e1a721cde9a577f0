/*
 * Provides button handlers for help and for hiding unchecked tests, plus day-boundary and
 * row-visibility helpers. The hide button flips m_bHideUnchecked and then reapplies row visibility
 * and the grid size.
 */
using System;
using System.Windows.Forms;

namespace EvvoLix
{
    public partial class Checker : ZenvilioForm
    {

        private DateTime GetNowRounded(bool p_bFinish)
        {
            DateTime now = DateTime.Now;
            // The time of day is dropped, so a call at 15:40 gives midnight that day, or the next
            // midnight when p_bFinish is true.
            now = new DateTime(now.Year, now.Month, now.Day);
            if (p_bFinish)
            {
                now = now.AddDays(1);
            }
            return now;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            FakeHelp.ShowFormHelp(this.Name);
        }

        private void buttonHide_Click(object sender, EventArgs e)
        {
            m_bHideUnchecked = !m_bHideUnchecked;
            HideOrShowRows();
        }

        private void HideOrShowRow(int p_nRow)
        {
            DataGridViewRow r = dataGridView1.Rows[p_nRow];
            // A row stays visible unless hiding is on and its Test cell holds the bool false; a
            // null or non-bool value keeps it shown.
            r.Visible = !m_bHideUnchecked
                      || !(r.Cells[ColumnTest.Index].Value is bool)
                      || (bool)(r.Cells[ColumnTest.Index].Value);
        }
        private void HideOrShowRows()
        {
            if (m_bHideUnchecked)
            {
                HideUncheckedRows();
            }
            else
            {
                ShowAllRows();
            }
            ResizeGrid();
        }

    }
}
