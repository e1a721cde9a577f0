using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Baseline execution index (DCMA #14): tasks finished over the tasks the baseline has
    /// finishing by the status date, which the missed tasks check reads too. Flags the tasks due by
    /// then that are not finished.
    /// </summary>
    public class TestBEI : TestMissedTasks
    {
        public TestBEI(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Baseline execution index";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 14)";
            }
            return sText;
        }

        protected override bool IsRatio()
        {
            return true;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            object oFinish;
            bool bFinished = p_task.ActualFinish is DateTime;
            if (bFinished)
            {
                ++m_nCount;
            }
            if (p_inspector.GetBaselineFinish(p_task, out oFinish) && !p_inspector.AfterStatusDate((DateTime)oFinish, false))
            {
                ++m_nTotal;
                return !bFinished;
            }
            return false;
        }
    }
}
