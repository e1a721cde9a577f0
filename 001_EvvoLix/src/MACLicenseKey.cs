using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace Zenvilio.Orion_NameSpace
{
    public class MACLicenseKey : Form
    {
        public MACLicenseKey(string p_sMACAddress, string p_sProductName)
        {
            throw new NotImplementedException();
        }

        public string m_sKey;

        public void ReCenter()
        {
            throw new NotImplementedException();
        }
    }
}
