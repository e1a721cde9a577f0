/*
 * Grid column for one duration field of each task, read through MSPDataAccess; the field also
 * gives the header and the mapping.
 */
using System;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Column for a duration result. Cells sort by minutes and show the field as Project
    /// formats it.
    /// </summary>
    public class DurationColumn : ZenvilioColumn
    {
        private MSPDataAccess.DurationFields m_eField;

        public DurationColumn(MSPDataAccess.DurationFields p_eField, MSPDataAccess p_dataAccess)
        {
            m_cDataType = 'U';
            m_nIndex = (int)p_eField;
            m_eField = p_eField;

            SetHeaderText(p_dataAccess.GetDurationFieldUserString(p_eField), p_dataAccess.GetDurationFieldMSPString(p_eField));

            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        public override DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if (p_taskCellValue.m_task != null)
            {
                int nDuration = p_dataAccess.GetDurationField(p_taskCellValue.m_task, m_eField);
                // Int32.MinValue from GetDurationField means no value. The cell shows the local
                // not-available text but keeps Int32.MinValue, so DurationCell's minute comparison
                // sorts it before every real duration.
                string sDuration = (nDuration == Int32.MinValue)
                    ? MSPDataAccess.NotAvailableStringLocal
                    : p_dataAccess.GetDurationFieldMSPFormat(p_taskCellValue.m_task, m_eField);
                // The cell holds both the minutes and Project's own text, so it shows what Project
                // shows but sorts by minutes, not by text.
                cell.Value = new DurationCell(nDuration, sDuration);
            }

            return cell;
        }

        public override bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return p_dataAccess.IsDurationFieldMapped(m_eField);
        }
    }
}
