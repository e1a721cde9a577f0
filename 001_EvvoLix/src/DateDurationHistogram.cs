using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    abstract class DateDurationHistogram : Histogram
    {
        public DateDurationHistogram(int p_nAdjust) : base(p_nAdjust)
        {
            throw new NotImplementedException();
        }

        protected abstract int[] GetGoodIntervalArray();

        protected abstract int AdjustStart(int p_nStart, int p_nInterval);

        protected override void CreateHistogram(int p_nNewValue, bool p_bIncludeValue)
        {
            throw new NotImplementedException();
        }
    }
}
