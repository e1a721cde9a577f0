using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class DurationObject
    {
        public DurationObject()
        {
            throw new NotImplementedException();
        }

        public DurationObject(object p_oDuration, string p_sDuration)
        {
            throw new NotImplementedException();
        }

        public bool ExceedsDays(int p_nDays)
        {
            throw new NotImplementedException();
        }
    }
}
