/*
 * Flags every task that the checker's HasBaseline rejects, and every task it is applied to enters
 * the total. It offers a fix-all that, once the user confirms, passes this test to the checker's
 * AddMissingBaselines. The test is enabled only when a baseline exists; otherwise the tooltip
 * gives the reason.
 */
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks without a start or finish in the baseline the checker uses, such as tasks
    /// added after the baseline was set; the fix sets their baseline from the early dates.
    /// </summary>
    public class TestMissingBaseline : CheckerTest
    {
        public TestMissingBaseline(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Tasks missing from the baseline";
        }

        public override bool CanFixAll()
        {
            return true;
        }

        public override bool FixAll(Checker p_inspector)
        {
            // No is the default button, and short-circuiting means AddMissingBaselines runs only
            // after a Yes. Declining returns false.
            return MessageBox.Show(FormText("Are you sure you want to set the baseline of these tasks to their early dates"), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes
                && p_inspector.AddMissingBaselines(this);
        }

        public override bool GetToolTipText(out string sToolTipText, Checker p_inspector)
        {
            // The tooltip is offered only when there is no baseline, which mirrors Enable: a
            // disabled test gets the reason and an enabled one gets empty text.
            sToolTipText = p_inspector.m_bBaselineExists ? string.Empty : "There is no baseline defined.";
            return !p_inspector.m_bBaselineExists;
        }

        public override bool Enable(Checker p_inspector)
        {
            return p_inspector.m_bBaselineExists;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            if (!p_inspector.HasBaseline(p_task))
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return SITaskDetail.Tabs.DATES;
        }

        public override string GetDetailHeader()
        {
            return "B/L Finish";
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            object oFinish;
            // The return value is ignored and oFinish is wrapped whatever it holds, so a task
            // missing its baseline still gets a detail cell.
            p_inspector.GetBaselineFinish(p_task, out oFinish);
            return new BLDateObject(oFinish);
        }
    }
}
