using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ZenvilioColumn : DataGridViewColumn
    {
        protected char m_cDataType;

        public virtual string GetSpec()
        {
            throw new NotImplementedException();
        }

        protected int m_nIndex;

        protected void SetHeaderText(string p_sUserName, string p_sMSPName)
        {
            throw new NotImplementedException();
        }

        public void SetHeaderText(bool p_bShowMSPFieldNames)
        {
            throw new NotImplementedException();
        }

        public virtual DataGridViewCell GetCell(MSPDataAccess p_dataAccess, TaskCell p_taskCellValue)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsColumnMapped(MSPDataAccess p_dataAccess)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsMSPIDField()
        {
            throw new NotImplementedException();
        }

        public virtual bool IsMSPNameField()
        {
            throw new NotImplementedException();
        }

        public virtual bool IsNumeric()
        {
            throw new NotImplementedException();
        }

        public virtual bool IsRightJustified()
        {
            throw new NotImplementedException();
        }
    }
}
