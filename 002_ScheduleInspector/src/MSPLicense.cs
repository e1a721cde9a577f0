using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace ScheduleInspector
{
    public class MSPLicense : Form
    {
        public string m_sKey;

        public string m_sLicensee;
    }
}
