using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class SIDetail : ZenvilioForm
    {
        public SIDetail(Checker p_inspector, CheckerTest p_test, List<Relationship> p_listRedundant, RiskAnalysis p_ra, MSP.Project p_project)
        {
            throw new NotImplementedException();
        }

        public ConfigField m_cfFlagField;

        public DataGridViewColumn GetDetailColumn()
        {
            throw new NotImplementedException();
        }

        public uint GetRetestMask()
        {
            throw new NotImplementedException();
        }

        public void Populate(MSP.Tasks p_tasks, Dictionary<int, uint> p_map, uint p_uMask)
        {
            throw new NotImplementedException();
        }

        public void PopulateFlagFieldComboBox(ConfigurationObject p_config)
        {
            throw new NotImplementedException();
        }

        public void AddDetail(string p_sHeader, int p_nWidth)
        {
            throw new NotImplementedException();
        }

        public void ResizeGrid()
        {
            throw new NotImplementedException();
        }
    }
}
