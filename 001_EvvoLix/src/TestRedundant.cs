using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Counts predecessor links that the deterministic pass found redundant (another chain of
    /// links already ties the two tasks) and flags their successor tasks.
    /// </summary>
    public class TestRedundant : CheckerTest
    {
        public TestRedundant(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Redundant relationships";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            bool bFail = false;
            GetPredecessors(p_task, p_bFromTaskDetail);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                ++m_nTotal;
                if (p_inspector.IsRedundant(rel.GetUniqueID(), p_task.UniqueID))
                {
                    ++m_nCount;
                    bFail = true;
                }
            }
            return bFail;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.PREDECESSORS;
        }

        public override string GetDenomString()
        {
            return " relationships";
        }

        public override string GetDetailHeader()
        {
            return "Redundant";
        }

        public override int GetDetailWidth()
        {
            return 120;
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            List<CheckerRelationship> list = new List<CheckerRelationship>();
            GetPredecessors(p_task, true);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                if (p_inspector.IsRedundant(rel.GetUniqueID(), p_task.UniqueID))
                {
                    list.Add(rel);
                }
            }
            return string.Join("; ", list);
        }
    }
}
