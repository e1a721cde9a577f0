using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class EditDialog : ZenvilioForm
    {
        public EditDialog(MSP.Project p_project, MSPDataAccess p_dataAccess)
        {
            throw new NotImplementedException();
        }

        public static string PercentToDisplayString(double p_dPercent)
        {
            throw new NotImplementedException();
        }

        public static string PercentToStoredString(double p_dPercent)
        {
            throw new NotImplementedException();
        }

        public static bool ParsePercent(string p_sText, out double p_dPercent)
        {
            throw new NotImplementedException();
        }

        public static double ParseDouble(string p_sText)
        {
            throw new NotImplementedException();
        }

        public static void TextboxPercent_Leave(TextBox p_textBox, out string p_sDisplayText)
        {
            throw new NotImplementedException();
        }
    }
}
