/*
 * Shows a centered "Graph" button in a grid column for task rows whose project text field holds
 * data, and a plain text cell on every other row. The constructor records the field and its
 * integer index, and sets the header from the data access object's two strings for that field.
 * GetCell asks HasData for each task row. The other methods pass the stored field to the data
 * access object for mapping checks and expected-value lookups.
 */
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class GraphButtonColumn : ZenvilioColumn
    {
        private MSPDataAccess.TextFields m_eField;

        public GraphButtonColumn(MSPDataAccess.TextFields p_eField, MSPDataAccess p_dataAccess)
        {
            // Tags this column's data type as 'G', where the other columns use 'N', 'T' and 'S'.
            m_cDataType = 'G';
            m_nIndex = (int)p_eField;
            m_eField = p_eField;

            SetHeaderText(p_dataAccess.GetTextFieldUserString(p_eField), p_dataAccess.GetTextFieldMSPString(p_eField));
        }

        public MSPDataAccess.TextFields GetFieldNumber()
        {
            return m_eField;
        }

        public bool HasData(MSPDataAccess p_dataAccess, Task p_task)
        {
            return Report.HasData(p_dataAccess.GetTextField(p_task, m_eField));
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            // Rows without a task get a plain text cell, so they never show a button.
            if (p_taskCellValue.m_task == null)
            {
                return new DataGridViewTextBoxCell();
            }
            else
            {
                // A task whose field holds no data also gets a text cell with no value instead of
                // a button.
                if (HasData(p_dataAccess, p_taskCellValue.m_task))
                {
                    return new DataGridViewButtonCell()
                    {
                        Value = "Graph",
                        Style =
                        {
                            Alignment = DataGridViewContentAlignment.MiddleCenter
                        }
                    };
                }
                else
                {
                    return new DataGridViewTextBoxCell();
                }
            }
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsTextFieldMapped(m_eField);
        }

        public object GetEquivalentExpectedValue(Task p_task, MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.GetEquivalentExpectedValue(p_task, m_eField);
        }

        public string GetEquivalentExpectedValueAsString(Task p_task, MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.GetEquivalentExpectedValueAsString(p_task, m_eField);
        }
    }
}
