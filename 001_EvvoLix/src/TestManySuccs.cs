using System.ComponentModel;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks with more successors than the threshold, a plain count.
    /// </summary>
    public class TestManySuccs : CheckerTest
    {
        public TestManySuccs(CheckerTest.Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Number of successors exceeds threshold";
        }

        public override bool UsesThreshold()
        {
            return true;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            if (p_task.SuccessorTasks.Count > m_nThreshold)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.PREDECESSORS;
        }

        public override string GetDetailHeader()
        {
            return "# of Successors";
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            return p_task.SuccessorTasks.Count;
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            p_sortDirection = ListSortDirection.Descending;
            return p_dlg.GetDetailColumn();
        }
    }
}
