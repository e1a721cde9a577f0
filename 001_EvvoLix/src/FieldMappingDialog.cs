using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class FieldMappingDialog : ZenvilioForm
    {
        public static string s_sNone;

        public FieldMappingDialog(bool p_b, MSPDataAccess p_dataAccess)
        {
            throw new NotImplementedException();
        }

        public FieldMappingDialog(bool p_b, string p_s)
        {
            throw new NotImplementedException();
        }

        public void Initialize()
        {
            throw new NotImplementedException();
        }

        public bool GetApplyToCurrentProject()
        {
            throw new NotImplementedException();
        }
    }
}
