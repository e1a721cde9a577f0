/*
 * Shows one project text field of each task as a grid text cell, with an empty string on rows
 * without a task. The field given to the constructor sets the header text, the column index and
 * the mapping check, all through the data access object.
 */
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
namespace EvvoLix
{
    public class TextColumn : ZenvilioColumn
    {
        private MSPDataAccess.TextFields m_eField;
   
        public TextColumn(MSPDataAccess.TextFields p_eField, MSPDataAccess p_dataAccess)
        {
            m_cDataType = 'T';
            m_eField = p_eField;
            m_nIndex = (int)p_eField;

            SetHeaderText(p_dataAccess.GetTextFieldUserString(p_eField), p_dataAccess.GetTextFieldMSPString(p_eField));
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
                cell.Value = p_dataAccess.GetTextField(p_taskCellValue.m_task, m_eField);
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsTextFieldMapped(m_eField);
        }
    }
}
