using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags summary tasks that have predecessors or successors of their own; logic belongs on
    /// the detail tasks. Only summary tasks count in the total.
    /// </summary>
    public class TestSummaryRelationships : CheckerTest
    {
        public TestSummaryRelationships(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Summary tasks with relationships";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            if (!p_task.Summary)
            {
                return false;
            }
            ++m_nTotal;
            if (p_task.PredecessorTasks.Count > 0 || p_task.SuccessorTasks.Count > 0)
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

        public override string GetDenomString()
        {
            return " summary tasks";
        }
    }
}
