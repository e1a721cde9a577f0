/*
 * Flags a task whose link count is above the configured threshold, and every task it is applied to
 * enters the total. GetLinkCount feeds both the test and the detail column, so TestManySuccs only
 * swaps that one method to check successors instead. The detail list sorts the largest counts
 * first.
 */
using System.ComponentModel;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks with more predecessors than the threshold, a plain count.
    /// </summary>
    public class TestManyPreds : CheckerTest
    {
        public TestManyPreds(CheckerTest.Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Number of predecessors exceeds threshold";
        }

        public override bool UsesThreshold()
        {
            return true;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            // The comparison is strict: with a threshold of 5, a task with 5 predecessors passes
            // and one with 6 is flagged.
            if (GetLinkCount(p_task) > m_nThreshold)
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
            return "# of Predecessors";
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            return GetLinkCount(p_task);
        }

        /// <summary>
        /// The count the threshold limits: the task's predecessors.
        /// </summary>
        protected virtual int GetLinkCount(MSP.Task p_task)
        {
            return p_task.PredecessorTasks.Count;
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            // Descending order puts the tasks furthest over the threshold at the top of the detail
            // list.
            p_sortDirection = ListSortDirection.Descending;
            return p_dlg.GetDetailColumn();
        }
    }
}
