using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags milestones, by the configured milestone definition, that have resource
    /// assignments; the fix removes those assignments, as for summary tasks. Only milestones count
    /// in the total.
    /// </summary>
    public class TestMilestoneResources : TestSummaryResources
    {
        public TestMilestoneResources(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Milestones with resources";
        }

        /// <summary>
        /// Excluding milestones ("M") would leave nothing to check.
        /// </summary>
        public override string AllowedExclusions()
        {
            return "CLSPNX";
        }

        protected override bool IsCounted(MSP.Task p_task, Checker p_inspector)
        {
            return p_inspector.MatchesExclusion('M', p_task);
        }

        public override string GetDenomString()
        {
            return " milestones";
        }
    }
}
