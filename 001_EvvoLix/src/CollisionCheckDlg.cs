using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class CollisionCheckDlg : Form
    {
        public void Initialize(MSP.Project p_project, int p_nPos)
        {
            throw new NotImplementedException();
        }

        public ProgressBar GetProgressBar()
        {
            throw new NotImplementedException();
        }
    }
}
