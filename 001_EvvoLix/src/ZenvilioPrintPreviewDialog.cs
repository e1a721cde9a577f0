using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ZenvilioPrintPreviewDialog : PrintPreviewDialog
    {
        public bool m_bAllowPageSelection;

        public void InitializeComponent()
        {
            throw new NotImplementedException();
        }
    }
}
