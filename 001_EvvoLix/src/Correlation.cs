using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public static class Correlation
    {
        public static double CorrelatedNextDouble(char p_cCorrelation)
        {
            throw new NotImplementedException();
        }

        public static double GetFactor(char p_cCorrelation)
        {
            throw new NotImplementedException();
        }

        public static double cdf(double p_x)
        {
            throw new NotImplementedException();
        }
    }
}
