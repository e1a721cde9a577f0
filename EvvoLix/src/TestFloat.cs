/*
 * Holds four threshold tests on task slack and durations that share one shape. ApplyTestInternal
 * adds each task to m_nTotal, and also to m_nCount when its value passes the threshold. GetDetail
 * supplies the value shown in the detail column, and GetSortColumn orders that column so the
 * largest or most negative values come first. TestFloat and TestNegativeFloat read total slack.
 * TestDuration reads the baseline duration and TestPlannedDuration the planned duration, both
 * through the Checker. Each threshold is shown through Duration.DurationToStoredString, and every
 * class reports no task-detail tab.
 */
using Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;
using System.ComponentModel;

namespace EvvoLix
{
    public class TestFloat : DCMATest
    {
        public TestFloat(Tests p_eTest)
            : base(p_eTest)
        {
        }

        protected override string GetThresholdString()
        {
            return (Duration.DurationToStoredString(m_nThreshold));
        }

        public override string GetDetailHeader()
        {
            return ("Slack");
        }


        public override object GetDetail(Task p_task, Checker p_inspector)
        {
            // Uses the same slack helper as TestNegativeFloat, so both tests show the same column
            // value for a task.
            return (GetSlackAsDurationObject(p_task));
        }


        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            // Descending order puts the tasks with the largest slack at the top.
            p_sortDirection = ListSortDirection.Descending;

            return (p_dlg.GetDetailColumn());		// Sort on the slack column
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Slack exceeds threshold";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 6)";
            }
            else if (p_bCIOB)
            {
                // For CIOB the label is replaced, while DCMA only appends its metric number.
                sText = "Slack/Float exceeds threshold";
                sText += " (CIOB metric # 6)";
            }

            return (sText);
        }

        protected override bool ApplyTestInternal(Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            // Slack is fetched as an object, so a value that is not a DurationObject fails the
            // type check below and the task is counted but not flagged.
            object oSlack = MSPAddInDataPersister.GetMSPFieldValueAsObject(p_task, PjField.pjTaskTotalSlack);
            // ExceedsDays takes days, so the threshold is divided by Duration.m_nMinutesPerDay
            // first. The && also ensures the cast runs only after the is check succeeds.
            if ((oSlack is DurationObject) && (((DurationObject)oSlack).ExceedsDays(m_nThreshold / Duration.m_nMinutesPerDay)))
            {
                ++m_nCount;
                return (true);
            }
            return (false);

        }

        public override bool UsesThreshold()
        {
            return (true);
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return (SITaskDetail.Tabs.NONE);
        }
    }


    public class TestNegativeFloat : DCMATest
    {
        public TestNegativeFloat(Tests p_eTest)
            : base(p_eTest)
        {
        }

        protected override string GetThresholdString()
        {
            return (Duration.DurationToStoredString(m_nThreshold));
        }

        public override string GetDetailHeader()
        {
            return ("Slack");
        }


        public override object GetDetail(Task p_task, Checker p_inspector)
        {
            return (GetSlackAsDurationObject(p_task));
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            // Ascending order puts the most negative slack first.
            p_sortDirection = ListSortDirection.Ascending;

            return (p_dlg.GetDetailColumn());		// Sort on the slack column
        }


        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Negative slack exceeds threshold";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 7)";
            }
            else if (p_bCIOB)
            {
                sText = "Negative Slack/Float";
                sText += " (CIOB metric # 7)";
            }

            return (sText);
        }

        protected override bool ApplyTestInternal(Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            ++m_nTotal;
            // Compares the raw TotalSlack with the negated threshold, with no unit conversion,
            // unlike TestFloat. The test is strict: with a threshold of 0 any negative slack is
            // flagged, and slack exactly equal to minus the threshold is not.
            if (p_task.TotalSlack < -m_nThreshold)
            {
                ++m_nCount;
                return (true);
            }

            return (false);
        }

        public override bool UsesThreshold()
        {
            return (true);
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return (SITaskDetail.Tabs.NONE);
        }
    }





    public class TestDuration : DCMATest
    {
        public TestDuration(Tests p_eTest)
            : base(p_eTest)
        {
        }

        protected override string GetThresholdString()
        {
            return (Duration.DurationToStoredString(m_nThreshold));
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Baseline duration exceeds threshold";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 8)";
            }
            // Only DCMA adds a suffix; the CIOB flag leaves this label unchanged.
            return (sText);
        }

        public override string RequiredExclusions()
        {
            return ("S");
        }

        public override string GetDetailHeader()
        {
            return ("B/L Duration");
        }


        public override object GetDetail(Task p_task, Checker p_inspector)
        {
            DurationObject dur;

            // When the Checker yields no baseline duration an empty DurationObject is returned, so
            // the column always holds a DurationObject.
            if (p_inspector.GetBaselineDuration(p_task, out dur))
            {
                return (dur);
            }
            return (new DurationObject());
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            p_sortDirection = ListSortDirection.Descending;

            return (p_dlg.GetDetailColumn());		// Sort on the baseline duration column
        }

        public override bool GetToolTipText(out string sToolTipText, Checker p_inspector)
        {
            // Enable and the tooltip both depend on m_bBaselineExists. With no baseline the test
            // is disabled and true is returned with the explanation, otherwise false with an empty
            // string.
            if (!(p_inspector.m_bBaselineExists))
            {
                sToolTipText = "There is no baseline defined.";
                return (true);
            }
            sToolTipText = string.Empty;
            return (false);
        }

        public override bool Enable(Checker p_inspector)
        {
            return (p_inspector.m_bBaselineExists);
        }

        protected override bool ApplyTestInternal(Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            DurationObject dur;
            ++m_nTotal;
            // A task whose baseline duration cannot be read is counted in the total but never
            // flagged.
            if (p_inspector.GetBaselineDuration(p_task, out dur) && dur.ExceedsDays(m_nThreshold / Duration.m_nMinutesPerDay))
            {
                ++m_nCount;
                return (true);
            }

            return (false);
        }

        public override bool UsesThreshold()
        {
            return (true);
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return (SITaskDetail.Tabs.NONE);
        }

    }



    /// <summary>
    /// Derives from CheckerTest rather than DCMATest and carries no DCMA or CIOB label. It
    /// otherwise mirrors TestDuration using the planned duration, and it is enabled whether or not
    /// a baseline exists.
    /// </summary>
    public class TestPlannedDuration : CheckerTest
    {
        public TestPlannedDuration(Tests p_eTest)
            : base(p_eTest)
        {
        }

        protected override string GetThresholdString()
        {
            return (Duration.DurationToStoredString(m_nThreshold));
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return ("Planned duration exceeds threshold");
        }

        public override string RequiredExclusions()
        {
            return ("S");
        }


        public override string GetDetailHeader()
        {
            return ("Planned Duration");
        }


        public override object GetDetail(Task p_task, Checker p_inspector)
        {
            DurationObject dur;

            if (p_inspector.GetPlannedDuration(p_task, out dur))
            {
                return (dur);
            }
            return (new DurationObject());
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            p_sortDirection = ListSortDirection.Descending;

            return (p_dlg.GetDetailColumn());		// Sort on the planned duration column
        }

        public override bool GetToolTipText(out string sToolTipText, Checker p_inspector)
        {

            // Always returns true, with an empty tooltip text.
            sToolTipText = "";
            return (true);

        }

        public override bool Enable(Checker p_inspector)
        {
            return (true);
        }

        protected override bool ApplyTestInternal(Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            DurationObject dur;
            ++m_nTotal;
            // Same rule as TestDuration: the threshold is turned into days for ExceedsDays, and a
            // task without a planned duration is counted but not flagged.
            if (p_inspector.GetPlannedDuration(p_task, out dur) && dur.ExceedsDays(m_nThreshold / Duration.m_nMinutesPerDay))
            {
                ++m_nCount;
                return (true);
            }

            return (false);
        }

        public override bool UsesThreshold()
        {
            return (true);
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return (SITaskDetail.Tabs.NONE);
        }

    }
}
