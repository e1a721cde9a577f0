/*
 * Flags each task with an empty predecessor collection, and every task it is applied to enters the
 * total. TestNoSuccessors applies the same rule to successors.
 */
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks without predecessors (DCMA #1, logic). The usual goal allows the one
    /// start of the project.
    /// </summary>
    public class TestNoPredecessors : DCMATest
    {
        public TestNoPredecessors(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Missing predecessors";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 1)";
            }
            return sText;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            // Any predecessor is enough to pass, whatever its link type or lag. Only a task with
            // no link at all is flagged.
            if (p_task.PredecessorTasks.Count == 0)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            // Shows the predecessors tab, where missing logic would be added.
            return SITaskDetail.Tabs.PREDECESSORS;
        }
    }
}
