using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags milestones, by the configured milestone definition, that have resource
    /// assignments; the fix removes those assignments. Only milestones count in the total.
    /// </summary>
    public class TestMilestoneResources : CheckerTest
    {
        public TestMilestoneResources(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Milestones with resources";
        }

        public override bool CanFixAll()
        {
            return true;
        }

        public override bool FixAll(Checker p_inspector)
        {
            return MessageBox.Show(FormText("Are you sure you want to remove the resource assignments of these milestones"), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes
                && p_inspector.RemoveAssignments(this);
        }

        /// <summary>
        /// Excluding milestones ("M") would leave nothing to check.
        /// </summary>
        public override string AllowedExclusions()
        {
            return "CLSPNX";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            if (!p_inspector.MatchesExclusion('M', p_task))
            {
                return false;
            }
            ++m_nTotal;
            if (p_task.Assignments.Count > 0)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.RESOURCES;
        }

        public override string GetDenomString()
        {
            return " milestones";
        }
    }
}
