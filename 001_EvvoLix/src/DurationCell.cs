using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class DurationCell : ZenvilioCell
    {
        public DurationCell(int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public DurationCell(string p_sDuration)
        {
            throw new NotImplementedException();
        }

        public DurationCell(int p_nDuration, string p_sDuration)
        {
            throw new NotImplementedException();
        }

        public int GetDuration()
        {
            throw new NotImplementedException();
        }
    }
}
