/*
 * Checks tasks against their baseline finish once a status date exists. The test is enabled only
 * when the project has both a baseline and a status date. Only tasks whose baseline finish
 * AfterStatusDate does not place after the status date enter the total. Of those, tasks with no
 * actual finish, or an actual finish later than the baseline finish, are flagged. The detail
 * column shows the baseline finish.
 */
using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Among the tasks the baseline has finishing by the status date, flags those not finished
    /// by their baseline finish (DCMA #11). Needs a baseline and a status date.
    /// </summary>
    public class TestMissedTasks : DCMATest
    {
        public TestMissedTasks(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Missed tasks";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 11)";
            }
            return sText;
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
            // Tasks without a baseline finish, or due after the status date, return before
            // m_nTotal is raised, so they count neither way.
            if (!p_inspector.GetBaselineFinish(p_task, out oFinish) || p_inspector.AfterStatusDate((DateTime)oFinish, false))
            {
                return false;
            }
            ++m_nTotal;
            // An unfinished task whose baseline finish has passed is missed, as is one that
            // finished late. Finishing exactly on the baseline finish is not flagged.
            if (!(p_task.ActualFinish is DateTime) || p_task.ActualFinish > (DateTime)oFinish)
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
            p_inspector.GetBaselineFinish(p_task, out oFinish);
            return new BLDateObject(oFinish);
        }
    }
}
