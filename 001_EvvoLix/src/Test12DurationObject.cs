using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Test12DurationObject : DurationObject
    {
        public static string s_sCaption;

        public Test12DurationObject(int p_nSlack)
        {
            throw new NotImplementedException();
        }
    }
}
