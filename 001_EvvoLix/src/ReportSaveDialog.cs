using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ReportSaveDialog : ZenvilioForm
    {
        public ReportSaveDialog(Form1 p_form)
        {
            throw new NotImplementedException();
        }

        public string m_sReportName;
    }
}
