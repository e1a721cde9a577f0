using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace ScheduleInspector
{
    public class ThisAddIn
    {
        public static int m_nSerial;
    }
}
