using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks scheduled as late as possible, which consume their own slack and that of
    /// their successors.
    /// </summary>
    public class TestScheduleMode : CheckerTest
    {
        public TestScheduleMode(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Tasks scheduled as late as possible";
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            if ((MSP.PjConstraint)p_task.ConstraintType == MSP.PjConstraint.pjALAP)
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
    }
}
