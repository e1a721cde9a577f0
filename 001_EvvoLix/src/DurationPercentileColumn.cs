using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class DurationPercentileColumn : PercentileColumn
    {
        public DurationPercentileColumn(MSPDataAccess p_dataAccess, string p_spec)
        {
            throw new NotImplementedException();
        }

        public DurationPercentileColumn(MSPDataAccess p_dataAccess, string p_sDataCode, string p_sPercentile)
        {
            throw new NotImplementedException();
        }
    }
}
