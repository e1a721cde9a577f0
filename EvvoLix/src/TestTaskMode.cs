/*
 * Flags each task whose Manual property is true, and every task it is applied to enters the total.
 * It offers a fix-all that, after the user answers Yes, passes this test to the checker's
 * SetAllAutomatic.
 */
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags manually scheduled tasks (task mode manual), whose dates logic does not drive; the
    /// fix makes them automatically scheduled.
    /// </summary>
    public class TestTaskMode : CheckerTest
    {
        public TestTaskMode(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Manually scheduled tasks";
        }

        public override bool CanFixAll()
        {
            return true;
        }

        public override bool FixAll(Checker p_inspector)
        {
            // The question defaults to No, and declining returns false without calling
            // SetAllAutomatic.
            return MessageBox.Show(FormText("Are you sure you want to make these tasks automatically scheduled"), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes
                && p_inspector.SetAllAutomatic(this);
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            // Only the task mode is checked here. An as-late-as-possible constraint, for example,
            // is left to TestScheduleMode.
            if (p_task.Manual)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }
    }
}
