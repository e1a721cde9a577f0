using System;
using System.Windows.Forms;

namespace EvvoLix
{
    /// <summary>
    /// Base of the report's field columns. Each column knows its spec code (type letter and
    /// index, e.g. "D1"), its two header names, and builds one cell per task row. Bar chart
    /// columns are not ZenvilioColumns; they paint their own cells.
    /// </summary>
    public abstract class ZenvilioColumn : DataGridViewColumn
    {
        protected char m_cDataType;
        protected int m_nIndex;

        private string m_sUserName = String.Empty;
        private string m_sMSPName = String.Empty;

        /// <summary>
        /// A text box template lets the grid build cells for rows added before the column, and the
        /// automatic sort mode lets a header click sort the grid on the cells' IComparable values.
        /// </summary>
        protected ZenvilioColumn()
            : base(new DataGridViewTextBoxCell())
        {
            SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>
        /// The column's code in a report spec: the type letter followed by the index.
        /// </summary>
        public virtual string GetSpec()
        {
            return m_cDataType.ToString() + m_nIndex.ToString();
        }

        /// <summary>
        /// Keeps the user name and the Project field name, and shows the user name.
        /// </summary>
        protected void SetHeaderText(string p_sUserName, string p_sMSPName)
        {
            m_sUserName = (p_sUserName == null) ? String.Empty : p_sUserName;
            m_sMSPName = (p_sMSPName == null) ? String.Empty : p_sMSPName;
            SetHeaderText(false);
        }

        /// <summary>
        /// With Project field names shown, the name of the field that holds the data follows the
        /// user name in brackets, e.g. "Early Finish Expected Value (Finish1)". Built-in Project
        /// columns have no second name and always show their own.
        /// </summary>
        public void SetHeaderText(bool p_bShowMSPFieldNames)
        {
            if (p_bShowMSPFieldNames && m_sMSPName != String.Empty)
            {
                HeaderText = m_sUserName + " (" + m_sMSPName + ")";
            }
            else
            {
                HeaderText = m_sUserName;
            }
        }

        public abstract DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue);

        public virtual bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            return true;
        }

        public virtual bool IsMSPIDField()
        {
            return false;
        }

        public virtual bool IsMSPNameField()
        {
            return false;
        }

        public virtual bool IsNumeric()
        {
            return false;
        }

        public virtual bool IsRightJustified()
        {
            return false;
        }
    }
}
