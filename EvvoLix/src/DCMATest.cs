using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Base of the checks that measure a metric of the DCMA 14-point assessment. They are the
    /// checks the DCMA reset and the DCMA view take, and with the baseline required they skip
    /// tasks that have no baseline.
    /// </summary>
    public abstract class DCMATest : CheckerTest
    {
        protected DCMATest(CheckerTest.Tests p_eTest) : base(p_eTest)
        {
            m_bDCMA = true;
        }

        /// <summary>
        /// The task's total slack with the text Project shows for it.
        /// </summary>
        protected DurationObject GetSlackAsDurationObject(MSP.Task p_task)
        {
            return MSPAddInDataPersister.GetMSPFieldValueAsObject(p_task, MSP.PjField.pjTaskTotalSlack) as DurationObject ?? new DurationObject();
        }
    }
}
