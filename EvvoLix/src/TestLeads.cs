using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Counts predecessor links with a negative lag (lead) among all links (DCMA #2) and flags their
    /// successor tasks, as TestLags does for positive lags.
    /// </summary>
    public class TestLeads : TestLags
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

        protected override bool FlagsLink(CheckerRelationship p_rel, MSP.Task p_task, Checker p_inspector)
        {
            return p_rel.GetLag() < 0;
        }

        public override string GetDetailHeader()
        {
            return "Leads";
        }
    }
}
