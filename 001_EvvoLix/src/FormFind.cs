using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class FormFind : ZenvilioForm
    {
        public FormFind(string p_sText)
        {
            throw new NotImplementedException();
        }

        public string textToFind;
    }
}
