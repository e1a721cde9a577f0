using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public static class FakeHelp
    {
        public static void ShowFormHelp(string p_sTopic)
        {
            throw new NotImplementedException();
        }

        public static void LoadHelpProvider(Form p_form, HelpProvider p_helpProvider)
        {
            throw new NotImplementedException();
        }

        public static void WriteHelpStuff(Form p_form)
        {
            throw new NotImplementedException();
        }
    }
}
