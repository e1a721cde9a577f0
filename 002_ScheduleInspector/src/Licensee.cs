using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace ScheduleInspector
{
    public class Licensee : Form
    {
        public string m_sLicensee;
    }
}
