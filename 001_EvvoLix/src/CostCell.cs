using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class CostCell : ZenvilioCell
    {
        public CostCell(double p_dCost)
        {
            throw new NotImplementedException();
        }

        public double GetCost()
        {
            throw new NotImplementedException();
        }
    }
}
