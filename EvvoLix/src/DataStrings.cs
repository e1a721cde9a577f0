using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The input data kept in Project's text fields.
    ///
    /// Each task's DURN_DIST field holds ';'-separated segments: the duration distribution (as
    /// Sampler.CreateSamplerFromString reads it), the branching data, the correlation source and
    /// the correlation coefficient in percent, e.g. "t80,100,150,1;;Weather;60". The branching
    /// data lists the probability in percent of each finish-to-start successor by unique ID, as
    /// "12:70,14:30".
    ///
    /// The project summary task holds one record "FMSRA,1;mappings;preferences;correlation
    /// sources" in a text field, which MSPDataAccess.FindProjectMappings and
    /// Options.SetFromProject read back.
    /// </summary>
    public class DataStrings
    {
        const string SUMMARY_TAG = "FMSRA,";
        const string SUMMARY_VERSION = "1";
        const char SEGMENT_SEPARATOR = ';';

        MSPDataAccess m_dataAccess;
        MSP.Project m_project;
        // The text field (1 to 30) of the summary task that held the record read, or 0.
        int m_nSummaryField;

        public string m_sPreferences;

        public string m_sMappings;

        public string m_sCorrelationSources;

        string m_sDistribution;
        string m_sBranching;
        string m_sCorrelationGroup;
        string m_sCorrelationPercent;

        /// <summary>
        /// With p_bRead the summary record of the project is read, so that a later
        /// SetSummaryDataStrings writes back what was not changed. p_project may be null when only
        /// task data is read.
        /// </summary>
        public DataStrings(MSPDataAccess p_dataAccess, MSP.Project p_project, bool p_bRead)
        {
            m_dataAccess = p_dataAccess;
            m_project = p_project;
            m_sPreferences = string.Empty;
            m_sMappings = string.Empty;
            m_sCorrelationSources = string.Empty;
            m_nSummaryField = 0;
            if (p_bRead && p_project != null)
            {
                ReadSummaryDataStrings();
            }
        }

        /// <summary>
        /// Finds the first text field of the summary task that starts with the tag, scanning
        /// Text1 to Text30 as FindProjectMappings does.
        /// </summary>
        void ReadSummaryDataStrings()
        {
            MSP.Task taskSummary = m_project.ProjectSummaryTask;
            for (int i = 1; i <= MSPDataAccess.TEXT_FIELD_COUNT; i++)
            {
                string s = m_dataAccess.GetTextField(taskSummary, i);
                if (s != null && s.StartsWith(SUMMARY_TAG))
                {
                    string[] ss = s.Split(SEGMENT_SEPARATOR);
                    m_sMappings = (ss.Length > 1) ? ss[1].Trim() : string.Empty;
                    m_sPreferences = (ss.Length > 2) ? ss[2] : string.Empty;
                    m_sCorrelationSources = (ss.Length > 3) ? ss[3] : string.Empty;
                    m_nSummaryField = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the record to the summary task: into the field it was read from, otherwise into
        /// the summary task's DURN_DIST field, which a summary task does not use for input data.
        /// </summary>
        public void SetSummaryDataStrings()
        {
            if (m_project == null)
            {
                return;
            }
            string s = SUMMARY_TAG + SUMMARY_VERSION + SEGMENT_SEPARATOR + m_sMappings + SEGMENT_SEPARATOR
                + m_sPreferences + SEGMENT_SEPARATOR + m_sCorrelationSources;
            MSP.Task taskSummary = m_project.ProjectSummaryTask;
            if (m_nSummaryField > 0)
            {
                m_dataAccess.SetTextField(taskSummary, m_nSummaryField, s);
            }
            else
            {
                m_dataAccess.SetTextField(taskSummary, MSPDataAccess.TextFields.DURN_DIST, s);
            }
        }

        /// <summary>
        /// Splits the task's input data into its segments; missing segments are empty.
        /// </summary>
        public void GetAllDataStrings(MSP.Task p_task)
        {
            string s = m_dataAccess.GetTextField(p_task, MSPDataAccess.TextFields.DURN_DIST);
            string[] ss = (s == null) ? new string[0] : s.Split(SEGMENT_SEPARATOR);
            m_sDistribution = (ss.Length > 0) ? ss[0].Trim() : string.Empty;
            m_sBranching = (ss.Length > 1) ? ss[1].Trim() : string.Empty;
            m_sCorrelationGroup = (ss.Length > 2) ? ss[2].Trim() : string.Empty;
            m_sCorrelationPercent = (ss.Length > 3) ? ss[3].Trim() : string.Empty;
        }

        public string GetDistribution()
        {
            return m_sDistribution;
        }

        /// <summary>
        /// The name of the distribution type, from its letter in either case; empty when there is
        /// no input data or the letter is no type.
        /// </summary>
        public string GetDistributionType()
        {
            if (m_sDistribution.Length == 0)
            {
                return string.Empty;
            }
            char c = char.ToUpper(m_sDistribution[0]);
            foreach (string sType in Sampler.arrDistributionTypeStrings)
            {
                char cType = (sType[0] == '(') ? char.ToUpper(sType[1]) : char.ToUpper(sType[0]);
                if (cType == c)
                {
                    return sType;
                }
            }
            return string.Empty;
        }

        public string GetOptimistic(MSP.Task p_task)
        {
            return GetPercentOfRemaining(p_task, 0);
        }

        public string GetMostLikely(MSP.Task p_task)
        {
            return GetPercentOfRemaining(p_task, 1);
        }

        public string GetPessimistic(MSP.Task p_task)
        {
            return GetPercentOfRemaining(p_task, 2);
        }

        /// <summary>
        /// One of the three values as a duration: the percent given times the task's remaining
        /// duration. A constant shows the remaining duration for all three; a value left empty
        /// (the most likely of a normal, lognormal or uniform) or not a number shows nothing.
        /// </summary>
        string GetPercentOfRemaining(MSP.Task p_task, int p_nField)
        {
            if (m_sDistribution.Length == 0)
            {
                return string.Empty;
            }
            int nRemaining = (int)p_task.RemainingDuration;
            if (char.ToUpper(m_sDistribution[0]) == 'C')
            {
                return Duration.DurationToString(nRemaining);
            }
            string[] ss = m_sDistribution.Substring(1).Split(',');
            double dPercent;
            if (ss.Length <= p_nField || !Sampler.ParsePercent(ss[p_nField], out dPercent))
            {
                return string.Empty;
            }
            return Duration.DurationToString((int)(dPercent * 0.01 * nRemaining + 0.5));
        }

        public string GetBranchingData()
        {
            return m_sBranching;
        }

        public string GetCorrelationGroups()
        {
            return m_sCorrelationGroup;
        }

        public string GetCorrelationPercent()
        {
            return m_sCorrelationPercent;
        }
    }
}
