/*
 * Grid column for the slack at one percentile of a percentile duration field, per task. Initialize
 * takes the field from the data code and pairs it with the histogram text field at the same offset
 * from HIST_FF. That text field gives the header's second string and the mapping.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// A slack duration at one percentile, read from the task's free or total slack histogram. The
    /// spec is the code and the percentile, e.g. "Q1,10".
    /// </summary>
    public class DurationPercentileColumn : PercentileColumn
    {
        private MSPDataAccess.PercentileDurationFields m_eField;

        public DurationPercentileColumn(MSPDataAccess p_dataAccess, string p_spec)
        {
            string[] arrParts = p_spec.Split(',');
            // Invariant culture here, so "Q1,10" reads as code "Q1" and 10 in any locale; the
            // other constructor's menu text uses the user's culture.
            Initialize(p_dataAccess, arrParts[0], double.Parse(arrParts[1], CultureInfo.InvariantCulture));
        }

        public DurationPercentileColumn(MSPDataAccess p_dataAccess, string p_sDataCode, string p_sPercentile)
        {
            Initialize(p_dataAccess, p_sDataCode, double.Parse(p_sPercentile.TrimEnd('%')));
        }

        private void Initialize(MSPDataAccess p_dataAccess, string p_sDataCode, double p_dPercentile)
        {
            m_cDataType = 'Q';
            m_nIndex = int.Parse(p_sDataCode.Substring(1));
            m_eField = (MSPDataAccess.PercentileDurationFields)m_nIndex;
            m_dPercentile = p_dPercentile;

            SetHeaderText(p_dataAccess.GetPercentileDurationFieldUserString(m_eField) + " " + m_dPercentile.ToString() + "%",
                p_dataAccess.GetTextFieldMSPString(GetHistogramField()));

            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        private MSPDataAccess.TextFields GetHistogramField()
        {
            // Field 0 maps to HIST_FF itself and field 1 to the next, so the two enumerations must
            // stay in the same order.
            return MSPDataAccess.TextFields.HIST_FF + (int)m_eField;
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if (p_taskCellValue.m_task != null)
            {
                // DurationCell(int) writes the text with Duration.DurationToString, e.g. 1200
                // minutes at 480 a day gives "2.5 days" with the default labels.
                cell.Value = new DurationCell(p_dataAccess.GetPercentileDurationField(p_taskCellValue.m_task, m_eField, m_dPercentile));
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsTextFieldMapped(GetHistogramField());
        }
    }
}
