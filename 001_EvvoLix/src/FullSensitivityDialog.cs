using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class FullSensitivityDialog : ZenvilioForm
    {
        public FullSensitivityDialog(RiskAnalysis p_ra, MSP.Task p_task, string p_sTitle, bool p_bIsCost)
        {
            throw new NotImplementedException();
        }
    }
}
