using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class RichTextOutput : Form
    {
        public RichTextOutput(string p_sTitle)
        {
            throw new NotImplementedException();
        }

        public void AddRichText(string p_sText, bool p_bBold, bool p_bHighlight)
        {
            throw new NotImplementedException();
        }
    }
}
