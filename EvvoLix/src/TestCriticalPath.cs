using System;
using System.ComponentModel;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Critical path test (DCMA #12): a delay of the threshold on a task Project marks critical
    /// must move the project finish by as much. The deterministic pass registers each task's
    /// total slack by logic alone (Checker.RegisterTest12Slack); the part of the delay that slack
    /// absorbs is lost on the way to the finish, so a critical task with such slack is flagged
    /// and shows the delay absorbed.
    /// </summary>
    public class TestCriticalPath : DCMATest
    {
        public TestCriticalPath(Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Critical path test";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 12)";
            }
            return sText;
        }

        public override bool UsesThreshold()
        {
            return true;
        }

        protected override string GetThresholdString()
        {
            return Duration.DurationToStoredString(m_nThreshold);
        }

        protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            Test12DurationObject slack = p_inspector.GetTest12Slack(p_task.UniqueID) as Test12DurationObject;
            if (!p_task.Critical || slack == null)
            {
                return false;
            }
            ++m_nTotal;
            if (Math.Min(slack.GetSlack(), m_nThreshold) > 0)
            {
                ++m_nCount;
                return true;
            }
            return false;
        }

        public override string GetDenomString()
        {
            return " critical tasks";
        }

        public override string GetDetailHeader()
        {
            return Test12DurationObject.s_sCaption;
        }

        public override object GetDetail(MSP.Task p_task, Checker p_inspector)
        {
            Test12DurationObject slack = p_inspector.GetTest12Slack(p_task.UniqueID) as Test12DurationObject;
            return slack == null ? new DurationObject() : new Test12DurationObject(Math.Max(0, Math.Min(slack.GetSlack(), m_nThreshold)));
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            p_sortDirection = ListSortDirection.Descending;
            return p_dlg.GetDetailColumn();
        }
    }
}
