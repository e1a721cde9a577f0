/*
 * Builds a grid column for one date field. The constructor records type 'D', uses the field's enum
 * value as the index and takes the header from the field's user and Project names. GetCell wraps
 * the task's date value in a DateCell, which then handles formatting and sorting.
 */
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Column for a date result; the column index is the enum value of the date field.
    /// </summary>
    public class DateColumn : ZenvilioColumn
    {
        private MSPDataAccess.DateFields m_eField;

        public DateColumn(MSPDataAccess.DateFields p_eField, MSPDataAccess p_dataAccess)
        {
            m_cDataType = 'D';
            m_nIndex = (int)p_eField;
            m_eField = p_eField;

            SetHeaderText(p_dataAccess.GetDateFieldUserString(p_eField), p_dataAccess.GetDateFieldMSPString(p_eField));
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            // A row without a task gets a cell with no value.
            if (p_taskCellValue.m_task != null)
            {
                cell.Value = new DateCell(p_dataAccess.GetDateField(p_taskCellValue.m_task, m_eField));
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsDateFieldMapped(m_eField);
        }
    }
}
