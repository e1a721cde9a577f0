using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class MyMessageBox : Form
    {
        public enum MyDialogResult
        {
            YES,
            NO,
            YES_TO_ALL,
        }

        public static MyMessageBox.MyDialogResult Show(string p_sText, string p_sCaption)
        {
            throw new NotImplementedException();
        }
    }
}
