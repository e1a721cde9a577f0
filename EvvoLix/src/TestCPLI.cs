using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Critical path length index (DCMA #13): (critical path length + total float) / critical
    /// path length, in days from the status date. The critical path length runs to the latest
    /// forecast finish and the float to the latest baseline finish, so the index is the days to
    /// the baseline finish over the days to the forecast finish. Flags no task.
    /// </summary>
    public class TestCPLI : DCMATest
    {
        private DateTime m_dateFinish;
        private DateTime m_dateBaselineFinish;

        public TestCPLI(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Critical path length index";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 13)";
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

        public override void Initialize()
        {
            base.Initialize();
            m_dateFinish = DateTime.MinValue;
            m_dateBaselineFinish = DateTime.MinValue;
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            object oFinish;
            if (p_task.Finish is DateTime && p_task.Finish > m_dateFinish)
            {
                m_dateFinish = p_task.Finish;
            }
            if (p_inspector.GetBaselineFinish(p_task, out oFinish) && (DateTime)oFinish > m_dateBaselineFinish)
            {
                m_dateBaselineFinish = (DateTime)oFinish;
            }
            DateTime dateStatus = p_inspector.GetStatusDate();
            m_nTotal = m_dateFinish > dateStatus ? (int)Math.Round((m_dateFinish - dateStatus).TotalDays) : 0;
            m_nCount = m_dateBaselineFinish > DateTime.MinValue ? (int)Math.Round((m_dateBaselineFinish - dateStatus).TotalDays) : 0;
            return false;
        }

        public override string GetDenomString()
        {
            return " days";
        }
    }
}
