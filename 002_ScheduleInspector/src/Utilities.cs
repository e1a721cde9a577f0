using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace ScheduleInspector
{
    public static class Utilities
    {
        public static string Hash512(string p_s)
        {
            throw new NotImplementedException();
        }

        public static int FromBase36(string p_s)
        {
            throw new NotImplementedException();
        }
    }
}
