/*
 * Flags the links that the checker's IsRedundant reports for a predecessor and successor pair. The
 * link loop is the base class's ApplyLinkTest, and the detail lists the flagged links the way the
 * lag tests do.
 */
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

        protected override bool FlagsLink(CheckerRelationship p_rel, MSP.Task p_task, Checker p_inspector)
        {
            // The link's unique ID is the predecessor's, which TestOutOfSequence resolves with
            // GetTaskFromUID. It is paired with this task's own unique ID, so the question is
            // whether the link from that predecessor to this task is redundant.
            return p_inspector.IsRedundant(p_rel.GetUniqueID(), p_task.UniqueID);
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
            return "Redundant";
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
