using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Baseline execution index (DCMA #14): tasks finished over tasks the baseline has finishing
    /// by the status date. Flags the tasks due by then that are not finished.
    /// </summary>
    public class TestBEI : DCMATest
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

        public override bool GetToolTipText(out string sToolTipText, Checker p_inspector)
        {
            return GetBaselineAndStatusToolTip(out sToolTipText, p_inspector);
        }

        public override bool UsesStatusDate()
        {
            return true;
        }

        public override bool Enable(Checker p_inspector)
        {
            return p_inspector.m_bBaselineExists && p_inspector.m_bStatusDateExists;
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
            p_inspector.GetBaselineFinish(p_task, out oFinish);
            return new BLDateObject(oFinish);
        }
    }
}
