using System;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Turns the Risk+ data of each task (minimum, most likely and maximum remaining durations,
    /// the curve type and the branch definition, read through the project's Risk+ mappings) into
    /// risk analysis input data: a distribution in percent of the remaining duration, in the form
    /// GlobalEditDialog2 writes, and the branching data.
    /// </summary>
    public class RiskPlusMigrator
    {
        // Risk+ curve types as stored in its curve field.
        private const int CURVE_FIXED = (int)MSPDataAccess.RiskPlusNumericFields.FIXED_TYPE;
        private const int CURVE_UNIFORM = 2;
        private const int CURVE_TRIANGULAR = 3;
        private const int CURVE_NORMAL = 4;
        private const int CURVE_BETA = 5;

        private MSP.Project m_project;
        private MSPDataAccess m_dataAccess;

        public RiskPlusMigrator(MSP.Project p_project)
        {
            m_project = p_project;
            MSPDataAccess.MappingStatus eMappingStatus;
            m_dataAccess = MSPDataAccess.GetDataAccess(p_project, out eMappingStatus);
        }

        /// <summary>
        /// Migrates every task of the project that has Risk+ data and reports how many were
        /// migrated.
        /// </summary>
        public void Migrate()
        {
            int nCount = 0;
            int nInvalid = 0;
            m_dataAccess.StartBulkUpdate();
            try
            {
                foreach (MSP.Task task in m_project.Tasks)
                {
                    if (task == null || task.Summary || Activity.IsForeign(task))
                    {
                        continue;
                    }
                    string sDistribution;
                    int nCurve = (int)m_dataAccess.GetRiskPlusNumericField(task, MSPDataAccess.RiskPlusNumericFields.TYPE);
                    if (!GetDistributionString(task, nCurve, out sDistribution))
                    {
                        // A task with a curve type but unusable durations is reported.
                        if (nCurve >= CURVE_FIXED && nCurve <= CURVE_BETA)
                            nInvalid++;
                        continue;
                    }
                    string[] saSegments = m_dataAccess.GetTextField(task, MSPDataAccess.TextFields.DURN_DIST).Split(';');
                    if (saSegments.Length < 2)
                        Array.Resize(ref saSegments, 2);
                    saSegments[0] = sDistribution;
                    saSegments[1] = m_dataAccess.GetRiskPlusTextField(task, MSPDataAccess.RiskPlusTextFields.BRANCHING).Trim();
                    if (m_dataAccess.SetTextField(task, MSPDataAccess.TextFields.DURN_DIST, string.Join(";", saSegments).TrimEnd(';')))
                        nCount++;
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Risk+ Migration");
            }
            m_dataAccess.FinishBulkUpdate();
            string sMessage = nCount.ToString() + " tasks migrated.";
            if (nInvalid > 0)
                sMessage += "  " + nInvalid.ToString() + " tasks with a Risk+ curve were left unchanged because their minimum, most likely and maximum durations are not in order.";
            MessageBox.Show(sMessage, "Risk+ Migration");
        }

        /// <summary>
        /// Builds the task's distribution string, or returns false when the task has no usable
        /// Risk+ data. Durations become percentages of the task's remaining duration.
        /// </summary>
        private bool GetDistributionString(MSP.Task p_task, int p_nCurve, out string p_sDistribution)
        {
            p_sDistribution = string.Empty;
            Sampler.DistributionTypeIndices eType;
            switch (p_nCurve)
            {
                case CURVE_FIXED:
                    p_sDistribution = "c";
                    return true;
                case CURVE_UNIFORM:
                    eType = Sampler.DistributionTypeIndices.DIST_UNIFORM;
                    break;
                case CURVE_TRIANGULAR:
                    eType = Sampler.DistributionTypeIndices.DIST_TRIANGULAR;
                    break;
                case CURVE_NORMAL:
                    eType = Sampler.DistributionTypeIndices.DIST_NORMAL;
                    break;
                case CURVE_BETA:
                    eType = Sampler.DistributionTypeIndices.DIST_BETA;
                    break;
                default:
                    return false;
            }
            int nRemaining = (int)p_task.RemainingDuration;
            int nMinimum = m_dataAccess.GetRiskPlusDurationField(p_task, MSPDataAccess.RiskPlusDurationFields.OPTIMISTIC);
            int nMostLikely = m_dataAccess.GetRiskPlusDurationField(p_task, MSPDataAccess.RiskPlusDurationFields.EXPECTED);
            int nMaximum = m_dataAccess.GetRiskPlusDurationField(p_task, MSPDataAccess.RiskPlusDurationFields.PESSIMISTIC);
            bool bMostLikely = (eType == Sampler.DistributionTypeIndices.DIST_TRIANGULAR || eType == Sampler.DistributionTypeIndices.DIST_BETA);
            if (nRemaining <= 0 || nMinimum < 0 || nMinimum >= nMaximum || (bMostLikely && (nMinimum > nMostLikely || nMostLikely > nMaximum)))
            {
                return false;
            }
            p_sDistribution = Sampler.arrDistributionTypeStrings[(int)eType].Substring(0, 1).ToLower()
                + ToPercent(nMinimum, nRemaining) + ","
                + (bMostLikely ? ToPercent(nMostLikely, nRemaining) : string.Empty) + ","
                + ToPercent(nMaximum, nRemaining) + ",1";
            return true;
        }

        private static string ToPercent(int p_nMinutes, int p_nRemaining)
        {
            return EditDialog.PercentToStoredString(Math.Round(100.0 * p_nMinutes / p_nRemaining, 1));
        }
    }
}
