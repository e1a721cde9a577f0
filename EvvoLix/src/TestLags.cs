/*
 * Flags links whose lag is above zero. Counting links and tasks is left to the base class's
 * ApplyLinkTest; this class supplies only the rule, the texts and the detail layout. The detail
 * shows the flagged links on the predecessors tab. TestLeads derives from it and changes only the
 * title, the rule and the header.
 */
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Counts predecessor links with a positive lag among all links (DCMA #3) and flags their
    /// successor tasks.
    /// </summary>
    public class TestLags : DCMATest
    {
        public TestLags(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Lags";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 3)";
            }
            return sText;
        }

        protected override bool FlagsLink(CheckerRelationship p_rel, MSP.Task p_task, Checker p_inspector)
        {
            // Zero lag passes, and negative lags are left to TestLeads. So a lag of 0 is not
            // flagged and any positive value is.
            return p_rel.GetLag() > 0;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            return ApplyLinkTest(p_task, p_inspector, p_bFromTaskDetail);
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
            return "Lags";
        }

        public override int GetDetailWidth()
        {
            return 120;
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            return GetFlaggedLinks(p_task, p_inspector);
        }
    }
}
