/*
 * Counts only the tasks that IsCounted accepts, flags those with at least one resource assignment,
 * and offers a confirmed fix-all through the checker's RemoveAssignments. TestMilestoneResources
 * reuses the whole flow by overriding IsCounted and GetDenomString. As a result, the total and the
 * confirmation text follow the subclass.
 */
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags summary tasks with resource assignments; the fix removes those assignments.
    /// </summary>
    public class TestSummaryResources : CheckerTest
    {
        public TestSummaryResources(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Summary tasks with resources";
        }

        public override bool CanFixAll()
        {
            return true;
        }

        public override bool FixAll(Checker p_inspector)
        {
            // GetDenomString is appended to the question, so the text ends "these summary tasks"
            // here and "these milestones" in TestMilestoneResources. No is the default button, and
            // RemoveAssignments runs only after a Yes.
            return MessageBox.Show(FormText("Are you sure you want to remove the resource assignments of these" + GetDenomString()), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes
                && p_inspector.RemoveAssignments(this);
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            // Tasks outside the counted kind return before m_nTotal is raised, so the denominator
            // is the number of summary tasks, not all tasks.
            if (!IsCounted(p_task, p_inspector))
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

        /// <summary>
        /// True for a task of the kind the check counts, here a summary task.
        /// </summary>
        protected virtual bool IsCounted(MSP.Task p_task, Checker p_inspector)
        {
            return p_task.Summary;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.RESOURCES;
        }

        public override string GetDenomString()
        {
            return " summary tasks";
        }
    }
}
