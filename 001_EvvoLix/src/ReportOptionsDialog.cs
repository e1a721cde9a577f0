using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ReportOptionsDialog
    {
        public enum ConfidenceIntervals
        {
            TEN_FIFTY_NINETY,
        }

        public enum ConfidencePosition
        {
            VERTICAL,
        }
    }
}
