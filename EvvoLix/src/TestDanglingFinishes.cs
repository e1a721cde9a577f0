/*
 * Flags tasks that have successors but whose finish drives none of them. Each task counts toward
 * the total, and a task is counted and flagged only when every successor link is start-to-start or
 * start-to-finish.
 */
using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks whose finish drives no link: they have successors, but none finish-start or
    /// finish-finish from this task, so a late finish delays nothing.
    /// </summary>
    public class TestDanglingFinishes : CheckerTest
    {
        public TestDanglingFinishes(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Dangling finishes";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            List<CheckerRelationship> list = GetLinks(p_task);
            // A task with no successors is not flagged here, though it still counts toward the
            // total.
            if (list.Count == 0)
            {
                return false;
            }
            foreach (CheckerRelationship rel in list)
            {
                // One finish-to-start or finish-to-finish link is enough to clear the task, so the
                // loop stops at the first one.
                if (rel.GetRelType() == MSP.PjTaskLinkType.pjFinishToStart || rel.GetRelType() == MSP.PjTaskLinkType.pjFinishToFinish)
                {
                    return false;
                }
            }
            ++m_nCount;
            return true;
        }

        private List<CheckerRelationship> GetLinks(MSP.Task p_task)
        {
            return CheckerRelationship.ParseList(p_task.UniqueIDSuccessors);
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.PREDECESSORS;
        }

        public override string GetDetailHeader()
        {
            return "Successors";
        }

        public override int GetDetailWidth()
        {
            return 120;
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            // The detail column shows every successor link, joined with "; ", not only the links
            // that failed the test.
            return string.Join("; ", GetLinks(p_task));
        }
    }
}
