using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Configuration : ZenvilioForm
    {
        public Configuration(MSP.Project p_project, ConfigurationObject p_config)
        {
            throw new NotImplementedException();
        }

        public ConfigurationObject m_config;
    }
}
