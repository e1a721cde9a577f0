using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The checker's configuration, the head of every saved settings string:
    /// "V6|FTF|0|0|60|0|n|0|(None)|LOE|(None)|X|(None)|PP|(None)|1|n". Field 1 begins with T when
    /// the baseline is required, then come the baseline number (0 for Baseline, 1 to 10 for
    /// Baseline1 to Baseline10), the milestone definition, the planning package cutoff in days
    /// after the status date, the LOE, user-excluded and planning package fields each with the
    /// value that marks a task, and the flag field. The other fields are kept as read. The
    /// checker's own options follow from field m_nNextParameter on.
    /// </summary>
    public class ConfigurationObject
    {
        private const int FIELD_COUNT = 17;

        private char m_cSplit;
        private string[] m_arrFields;

        public bool m_bBaselineRequired;

        public int m_nBaselineNumber;

        public MilestoneDefinition.MilestoneDef m_eMilestoneDef;

        public int m_nPlanningPackageDays;

        public ConfigField m_cfLOEField;

        public string m_sLOEValue;

        public ConfigField m_cfExcludeField;

        public string m_sExcludeValue;

        public ConfigField m_cfPPField;

        public string m_sPPValue;

        public ConfigField m_cfFlagField;

        /// <summary>
        /// Index of the first field after the configuration; -1 when the string was not a version
        /// this class reads.
        /// </summary>
        public int m_nNextParameter;

        public ConfigurationObject(char p_cSplit)
        {
            m_cSplit = p_cSplit;
            Read("V6|FTF|0|0|60|0|0|0|(None)|LOE|(None)|X|(None)|PP|(None)|1|0".Split('|'));
        }

        /// <summary>
        /// Reads the configuration from a settings string. Settings that are not this project's
        /// own (p_bGeneric) take the first baseline the project has, since the stored number may
        /// name a baseline it lacks.
        /// </summary>
        public void InitializeFromString(string p_sOptions, MSP.Project p_project, bool p_bGeneric)
        {
            string[] fields = p_sOptions.Split(m_cSplit);
            if (fields[0] != "V6" || fields.Length < FIELD_COUNT)
            {
                m_nNextParameter = -1;
                return;
            }
            Read(fields);
            if (p_bGeneric)
            {
                for (int n = 0; n <= 10; ++n)
                {
                    if (BaselineExists(p_project, n))
                    {
                        m_nBaselineNumber = n;
                        break;
                    }
                }
            }
        }

        private void Read(string[] p_fields)
        {
            m_arrFields = new string[FIELD_COUNT];
            Array.Copy(p_fields, m_arrFields, FIELD_COUNT);
            m_bBaselineRequired = m_arrFields[1].StartsWith("T");
            int.TryParse(m_arrFields[2], out m_nBaselineNumber);
            int nMilestone;
            int.TryParse(m_arrFields[3], out nMilestone);
            m_eMilestoneDef = nMilestone >= 0 && nMilestone < (int)MilestoneDefinition.MilestoneDef.COUNT ? (MilestoneDefinition.MilestoneDef)nMilestone : MilestoneDefinition.MilestoneDef.FLAG;
            int.TryParse(m_arrFields[4], out m_nPlanningPackageDays);
            m_cfLOEField = new ConfigField(m_arrFields[8]);
            m_sLOEValue = m_arrFields[9];
            m_cfExcludeField = new ConfigField(m_arrFields[10]);
            m_sExcludeValue = m_arrFields[11];
            m_cfPPField = new ConfigField(m_arrFields[12]);
            m_sPPValue = m_arrFields[13];
            m_cfFlagField = new ConfigField(m_arrFields[14]);
            m_nNextParameter = FIELD_COUNT;
        }

        /// <summary>
        /// True when some task of the project has a start and finish in baseline p_nBaseline.
        /// </summary>
        public static bool BaselineExists(MSP.Project p_project, int p_nBaseline)
        {
            foreach (MSP.Task task in p_project.Tasks)
            {
                object oFinish;
                if (task != null && Checker.GetBaselineFinish(p_nBaseline, task, out oFinish))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The configuration fields joined by the separator, without a trailing one.
        /// </summary>
        public override string ToString()
        {
            string[] fields = (string[])m_arrFields.Clone();
            fields[1] = (m_bBaselineRequired ? "T" : "F") + (fields[1].Length > 1 ? fields[1].Substring(1) : string.Empty);
            fields[2] = m_nBaselineNumber.ToString();
            fields[3] = ((int)m_eMilestoneDef).ToString();
            fields[4] = m_nPlanningPackageDays.ToString();
            fields[8] = m_cfLOEField.ToString();
            fields[9] = m_sLOEValue;
            fields[10] = m_cfExcludeField.ToString();
            fields[11] = m_sExcludeValue;
            fields[12] = m_cfPPField.ToString();
            fields[13] = m_sPPValue;
            fields[14] = m_cfFlagField.ToString();
            return string.Join(m_cSplit.ToString(), fields);
        }
    }
}
