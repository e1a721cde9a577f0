using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class FilterLanguageDialog : ZenvilioForm
    {
        public string m_textEquals;

        public string m_textYes;
    }
}
