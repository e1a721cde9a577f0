using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class CheckerRelationship
    {
        public MSP.PjTaskLinkType GetRelType()
        {
            throw new NotImplementedException();
        }
    }
}
