/*
 * Builds a right-aligned grid column for one cost field. The constructor records type 'C', uses
 * the field's enum value as the index and takes the header from the field's user and Project
 * names. GetCell then reads that field from the row's task into a CostCell.
 */
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Column for a cost result, right-aligned and found by value.
    /// </summary>
    public class CostColumn : ZenvilioColumn
    {
        private MSPDataAccess.CostFields m_eField;

        public CostColumn(MSPDataAccess.CostFields p_eField, MSPDataAccess p_dataAccess)
        {
            m_cDataType = 'C';
            // The index is the integer value of the CostFields enum, so it identifies the field
            // among the cost fields.
            m_nIndex = (int)p_eField;
            m_eField = p_eField;

            SetHeaderText(p_dataAccess.GetCostFieldUserString(p_eField), p_dataAccess.GetCostFieldMSPString(p_eField));

            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            // A row without a task gets a cell with no value.
            if (p_taskCellValue.m_task != null)
            {
                cell.Value = new CostCell(p_dataAccess.GetCostField(p_taskCellValue.m_task, m_eField));
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsCostFieldMapped(m_eField);
        }

        public override bool IsNumeric()
        {
            return true;
        }
    }
}
