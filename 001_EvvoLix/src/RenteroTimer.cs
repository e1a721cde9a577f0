using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public static class RenteroTimer
    {
        public static int nCountExceptions;

        public static void StartSpecialStatic()
        {
            throw new NotImplementedException();
        }

        public static void EndSpecialStatic()
        {
            throw new NotImplementedException();
        }
    }
}
