/*
 * Decides whether an MS Project task counts as a milestone under one rule: its milestone flag, or
 * its current or baseline duration being at most zero, one or two days. The rule is fixed in the
 * constructor and kept in a public field. IsMilestone applies it to each task, while GetText and
 * ToString turn a rule into its label through the Text array, indexed by the enum's integer value.
 */
using System;

namespace EvvoLix
{
    public class MilestoneDefinition
    {
        public enum MilestoneDef
        {
            FLAG,
            DURATION0,
            DURATION1,
            DURATION2,
            BASELINE0,
            BASELINE1,
            BASELINE2,
            COUNT,
            /// <summary>
            /// Works out to 0 + 1 + 3 = 4, the number of rules that need no baseline: FLAG and the
            /// three DURATION values.
            /// </summary>
            COUNT_NO_BASELINE = FLAG + 1 + (int)DURATION2
        }

        /// <summary>
        /// Entries must stay in enum order because lookups index by the enum's integer value, so
        /// COUNT and COUNT_NO_BASELINE have no label and would index past the end.
        /// </summary>
        public static string[] Text = 
	    { 
		    "Milestone Flag",
		    "Duration Zero",
		    "Duration <= 1 Day",
		    "Duration <= 2 Days",
            "Baseline Duration Zero",
		    "Baseline Duration <= 1 Days",
		    "Baseline Duration <= 2 Days",
	    };

        public static string GetText( MilestoneDef p_e )
	    {
		    return Text[ (int) p_e ];
	    }

        public MilestoneDefinition(MilestoneDef p_e)
	    {
		    m_eMilestoneDefinition = p_e;
	    }

        public bool IsMilestone(Microsoft.Office.Interop.MSProject.Task p_task, int p_nBaselineNumber)
        {
            // FLAG is tested before the summary check, so it is the only rule under which a
            // summary task can be a milestone.
            if (m_eMilestoneDefinition == MilestoneDef.FLAG) return p_task.Milestone;

            // other values don't count for summaries, use FLAG for summaries
            if (p_task.Summary) return false;

            switch (m_eMilestoneDefinition)
            {
                case MilestoneDef.DURATION0:
                    return CheckDuration(p_task, 0);
                case MilestoneDef.DURATION1:
                    return CheckDuration(p_task, 1);
                case MilestoneDef.DURATION2:
                    return CheckDuration(p_task, 2);
                case MilestoneDef.BASELINE0:
                    return CheckBaselineDuration(p_task, 0, p_nBaselineNumber);
                case MilestoneDef.BASELINE1:
                    return CheckBaselineDuration(p_task, 1, p_nBaselineNumber);
                case MilestoneDef.BASELINE2:
                    return CheckBaselineDuration(p_task, 2, p_nBaselineNumber);
            }

            return false; // shouldn't happen
        }

        private bool CheckDuration(Microsoft.Office.Interop.MSProject.Task p_task, int p_nDays)
        {
            object objDuration = MSPAddInDataPersister.GetMSPFieldValueAsObject(p_task,
                Microsoft.Office.Interop.MSProject.PjField.pjTaskDuration);

            // A missing value, or one that is not a DurationObject, means the task is not a
            // milestone.
            if (objDuration == null || false == (objDuration is DurationObject)) return false;

            DurationObject dob = (DurationObject)objDuration;

            return false == dob.ExceedsDays(p_nDays);
        }

        private bool CheckBaselineDuration(Microsoft.Office.Interop.MSProject.Task p_task, int p_nDays, int p_nBaselineNumber)
        {
            // A negative baseline number gives false without reading any baseline field.
            if (p_nBaselineNumber < 0)       return false;

            object objBase;

            DurationObject dob;

            bool fSuccess= Checker.GetBaselineFinish(p_nBaselineNumber, p_task, out objBase);

            // Short-circuiting means the baseline duration is read only after the baseline finish
            // was read successfully, and dob is used only when that read succeeded.
            return (fSuccess && Checker.GetBaselineDuration(p_nBaselineNumber, p_task, out dob)
                    && dob.ExceedsDays(p_nDays) == false);
        }

        public override String ToString()
        {
            return Text[(int) m_eMilestoneDefinition];
        }

        public MilestoneDef m_eMilestoneDefinition;

    }
}
