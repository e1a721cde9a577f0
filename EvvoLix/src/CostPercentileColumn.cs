/*
 * Builds a grid column for a task's cost at one percentile. Both constructors reduce their input
 * to a data code and a percentile for Initialize. GetCell asks the data access for that cost and
 * wraps it in a CostCell. The column counts as mapped whenever the HIST_COST text field is.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// A cost at one percentile, read from the task's cost histogram. The spec is the code and the
    /// percentile, e.g. "R0,80".
    /// </summary>
    public class CostPercentileColumn : PercentileColumn
    {
        private MSPDataAccess.PercentileCostFields m_eField;

        public CostPercentileColumn(MSPDataAccess p_dataAccess, string p_spec)
        {
            string[] arrParts = p_spec.Split(',');
            // The invariant culture reads "R0,80" as code "R0" and percentile 80 in any locale. A
            // spec with no comma throws when arrParts[1] is read.
            Initialize(p_dataAccess, arrParts[0], double.Parse(arrParts[1], CultureInfo.InvariantCulture));
        }

        public CostPercentileColumn(MSPDataAccess p_dataAccess, string p_sDataCode, string p_sPercentile)
        {
            // The percentile text, such as "80%", loses trailing percent signs and is parsed in
            // the current culture.
            Initialize(p_dataAccess, p_sDataCode, double.Parse(p_sPercentile.TrimEnd('%')));
        }

        private void Initialize(MSPDataAccess p_dataAccess, string p_sDataCode, double p_dPercentile)
        {
            m_cDataType = 'R';
            // The code's first letter is dropped and the rest is parsed, so "R0" gives index 0.
            m_nIndex = int.Parse(p_sDataCode.Substring(1));
            m_eField = (MSPDataAccess.PercentileCostFields)m_nIndex;
            m_dPercentile = p_dPercentile;

            SetHeaderText(p_dataAccess.GetPercentileCostFieldUserString(m_eField) + " " + m_dPercentile.ToString() + "%",
                p_dataAccess.GetTextFieldMSPString(MSPDataAccess.TextFields.HIST_COST));

            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if (p_taskCellValue.m_task != null)
            {
                int nCost = p_dataAccess.GetPercentileCostField(p_taskCellValue.m_task, m_eField, m_dPercentile);
                // int.MinValue from the data access becomes NaN, which CostCell shows as not
                // available.
                cell.Value = new CostCell((nCost == int.MinValue) ? Double.NaN : nCost);
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsTextFieldMapped(MSPDataAccess.TextFields.HIST_COST);
        }
    }
}
