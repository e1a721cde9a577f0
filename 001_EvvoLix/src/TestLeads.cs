using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Counts predecessor links with a negative lag (lead) among all links (DCMA #2) and flags their
    /// successor tasks.
    /// </summary>
    public class TestLeads : DCMATest
    {
        public TestLeads(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Leads";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 2)";
            }
            return sText;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            bool bFail = false;
            GetPredecessors(p_task, p_bFromTaskDetail);
            foreach (CheckerRelationship rel in s_listPreds)
            {
                ++m_nTotal;
                if (rel.GetLag() < 0)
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
            return "Leads";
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
                if (rel.GetLag() < 0)
                {
                    list.Add(rel);
                }
            }
            return string.Join("; ", list);
        }
    }
}
