/*
 * Grid column for the date at one percentile of a percentile date field, per task. Both
 * constructors end in Initialize, which takes the field from the data code and pairs it with a
 * histogram text field. That text field gives the header's second string and decides whether the
 * column is mapped.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// A date at one percentile, read from the task's date histogram. The spec is the code and the
    /// percentile, e.g. "P1,90" for the 90% early finish.
    /// </summary>
    public class DatePercentileColumn : PercentileColumn
    {
        private MSPDataAccess.PercentileDateFields m_eField;

        public DatePercentileColumn(MSPDataAccess p_dataAccess, string p_spec)
        {
            string[] arrParts = p_spec.Split(',');
            // The spec is parsed in the invariant culture, so "P1,90" gives code "P1" and 90 in
            // any locale.
            Initialize(p_dataAccess, arrParts[0], double.Parse(arrParts[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The percentile is the menu text, e.g. "90%".
        /// </summary>
        public DatePercentileColumn(MSPDataAccess p_dataAccess, string p_sDataCode, string p_sPercentile)
        {
            Initialize(p_dataAccess, p_sDataCode, double.Parse(p_sPercentile.TrimEnd('%')));
        }

        private void Initialize(MSPDataAccess p_dataAccess, string p_sDataCode, double p_dPercentile)
        {
            m_cDataType = 'P';
            // Only the digits after the code's first letter count: "P1" gives index 1, cast
            // straight to the field.
            m_nIndex = int.Parse(p_sDataCode.Substring(1));
            m_eField = (MSPDataAccess.PercentileDateFields)m_nIndex;
            m_dPercentile = p_dPercentile;

            SetHeaderText(p_dataAccess.GetPercentileDateFieldUserString(m_eField) + " " + m_dPercentile.ToString() + "%",
                p_dataAccess.GetTextFieldMSPString(GetHistogramField()));
        }

        private MSPDataAccess.TextFields GetHistogramField()
        {
            // This needs the histogram text fields to follow HIST_ES in PercentileDateFields
            // order: field 1 maps to HIST_ES + 1.
            return MSPDataAccess.TextFields.HIST_ES + (int)m_eField;
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if (p_taskCellValue.m_task != null)
            {
                int nDate = p_dataAccess.GetPercentileDateField(p_taskCellValue.m_task, m_eField, m_dPercentile);
                // Date.EARLIEST means no date, so the cell gets the not-available text instead of
                // a DateTime.
                cell.Value = new DateCell((nDate == Date.EARLIEST) ? (object)MSPDataAccess.NotAvailableString : Date.DateToDateTime(nDate));
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsTextFieldMapped(GetHistogramField());
        }
    }
}
