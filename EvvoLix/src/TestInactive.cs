using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags inactive tasks, which stay in the plan but drive nothing; the fix makes them active.
    /// </summary>
    public class TestInactive : CheckerTest
    {
        public TestInactive(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Inactive tasks";
        }

        public override bool CanFixAll()
        {
            return true;
        }

        public override bool FixAll(Checker p_inspector)
        {
            return MessageBox.Show(FormText("Are you sure you want to make these tasks active"), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes
                && p_inspector.SetAllActive(this);
        }

        /// <summary>
        /// Excluding inactive tasks ("N") would leave nothing to check.
        /// </summary>
        public override string AllowedExclusions()
        {
            return "CLMSPX";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            if (!p_task.Active)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }
    }
}
