/*
 * Flags each task with an empty successor collection, and every task it is applied to enters the
 * total. TestNoPredecessors applies the same rule to predecessors.
 */
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks without successors (DCMA #1, logic). The usual goal allows the one
    /// finish of the project.
    /// </summary>
    public class TestNoSuccessors : DCMATest
    {
        public TestNoSuccessors(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Missing successors";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 1)";
            }
            return sText;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            // Any successor is enough to pass, whatever its link type or lag. Only a task with no
            // outgoing link is flagged.
            if (p_task.SuccessorTasks.Count == 0)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            // Shares the predecessors tab with TestNoPredecessors.
            return SITaskDetail.Tabs.PREDECESSORS;
        }
    }
}
