using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ConfigurationObject
    {
        public ConfigurationObject(char p_cSplit)
        {
            throw new NotImplementedException();
        }

        public ConfigField m_cfFlagField;

        public bool m_bBaselineRequired;

        public int m_nNextParameter;

        public void InitializeFromString(string p_sOptions, MSP.Project p_project, bool p_bGeneric)
        {
            throw new NotImplementedException();
        }
    }
}
