using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ResultsDialog : ZenvilioForm
    {
        public ResultsDialog(MSP.Project p_project, MSPAddInDataPersister p_persister, MSPDataAccess p_dataAccess, MSP.Task p_task, string p_sGraphOptions)
        {
            throw new NotImplementedException();
        }

        public bool GraphOptionsChanged(out string p_sGraphOptions)
        {
            throw new NotImplementedException();
        }
    }
}
