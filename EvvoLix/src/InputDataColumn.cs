/*
 * Shows one input-data field of each task as text in a grid column, with an empty string on rows
 * without a task. The header's second string and the mapping check both come from the DURN_DIST
 * text field, not from the input-data field. So the column counts as mapped only when that text
 * field is mapped.
 */
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class InputDataColumn : ZenvilioColumn
    {
        private MSPDataAccess.InputDataFields m_eField;
        
        public InputDataColumn(MSPDataAccess.InputDataFields p_eField, MSPDataAccess p_dataAccess)
        {
            m_cDataType = 'S';
            m_eField = p_eField;
            m_nIndex = (int)p_eField;

            SetHeaderText(
                p_dataAccess.GetInputDataFieldUserString(p_eField),
                p_dataAccess.GetTextFieldMSPString(MSPDataAccess.TextFields.DURN_DIST));
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if (p_taskCellValue.m_task == null)
            {
                cell.Value = string.Empty;
            }
            else
            {
                cell.Value = p_dataAccess.GetInputDataField(p_taskCellValue.m_task, m_eField);
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            // Mapping depends on DURN_DIST, whatever input-data field this column shows.
            return p_dataAccess.IsTextFieldMapped(MSPDataAccess.TextFields.DURN_DIST);
        }
    }
}
