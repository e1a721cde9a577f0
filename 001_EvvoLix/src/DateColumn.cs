using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class DateColumn : ZenvilioColumn
    {
        public DateColumn(MSPDataAccess.DateFields p_eField, MSPDataAccess p_dataAccess)
        {
            throw new NotImplementedException();
        }
    }
}
