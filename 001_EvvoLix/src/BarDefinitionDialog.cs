using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class BarDefinitionDialog : ZenvilioForm
    {
        public BarDefinitionDialog(BarchartColumn p_column, MSPDataAccess p_dataAccess, MSPAddInDataPersister p_persister)
        {
            throw new NotImplementedException();
        }

        public BarchartColumn m_column;
    }
}
