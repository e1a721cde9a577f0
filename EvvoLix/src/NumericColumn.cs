/*
 * Shows one numeric field of each task in a right-aligned grid column. GetCell wraps the field's
 * double in a NumberCell, so the grid sorts the values as numbers and a NaN value shows as the
 * not-available string. Rows without a task get a text cell with no value. IsNumeric and
 * IsRightJustified return true, which matches the alignment set in the constructor.
 */
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class NumericColumn : ZenvilioColumn
    {
        private MSPDataAccess.NumericFields m_eField;

        public NumericColumn(MSPDataAccess.NumericFields p_eField, MSPDataAccess p_dataAccess)
        {
            m_cDataType = 'N';
            m_nIndex = (int)p_eField;
            m_eField = p_eField;

            SetHeaderText(p_dataAccess.GetNumericFieldUserString(p_eField), p_dataAccess.GetNumericFieldMSPString(p_eField));

            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if (p_taskCellValue.m_task != null)
            {
                cell.Value = new NumberCell(p_dataAccess.GetNumericField(p_taskCellValue.m_task, m_eField));
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsNumericFieldMapped(m_eField);
        }

        public override bool IsNumeric()
        {
            return true;
        }

        public override bool IsRightJustified()
        {
            return true;
        }
    }
}
