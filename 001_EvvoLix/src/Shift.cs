using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Shift
    {
        public int m_nStart;

        public int m_nFinish;

        public Shift(int p_nStart, int p_nFinish)
        {
            throw new NotImplementedException();
        }

        public Shift(Shift p_other)
        {
            throw new NotImplementedException();
        }

        public bool IsEmpty()
        {
            throw new NotImplementedException();
        }

        public int GetWorkingMinutes()
        {
            throw new NotImplementedException();
        }
    }
}
