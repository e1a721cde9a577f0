using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class RiskAnalysisDialog : ZenvilioForm
    {
        public RiskAnalysisDialog(MSP.Project p_project, MSPDataAccess p_dataAccess, TopLevelObject p_tlo)
        {
            throw new NotImplementedException();
        }
    }
}
