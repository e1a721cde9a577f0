/*
 * Flags tasks that have predecessors but none that drives their start. Each task counts toward the
 * total, and a task is counted and flagged only when every predecessor link is finish-to-finish or
 * start-to-finish. The predecessors are read from the shared s_listPreds, which GetPredecessors
 * fills.
 */
using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks whose start no link drives: they have predecessors, but none finish-start or
    /// start-start, so a delay of the predecessors never moves the start.
    /// </summary>
    public class TestDanglingStarts : CheckerTest
    {
        public TestDanglingStarts(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Dangling starts";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            List<CheckerRelationship> list = GetLinks(p_task, p_bFromTaskDetail);
            // A task with no predecessors is not flagged here but still counts toward the total.
            if (list.Count == 0)
            {
                return false;
            }
            foreach (CheckerRelationship rel in list)
            {
                if (rel.GetRelType() == MSP.PjTaskLinkType.pjFinishToStart || rel.GetRelType() == MSP.PjTaskLinkType.pjStartToStart)
                {
                    return false;
                }
            }
            ++m_nCount;
            return true;
        }

        private List<CheckerRelationship> GetLinks(MSP.Task p_task, bool p_bForceRefresh)
        {
            // s_listPreds is read right after GetPredecessors fills it, so this call must come
            // first.
            GetPredecessors(p_task, p_bForceRefresh);
            return s_listPreds;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.PREDECESSORS;
        }

        public override string GetDetailHeader()
        {
            return "Predecessors";
        }

        public override int GetDetailWidth()
        {
            return 120;
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            // The detail always passes true for the refresh flag, while a test run passes it only
            // when called from the task detail.
            return string.Join("; ", GetLinks(p_task, true));
        }
    }
}
