using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class ConfigField
    {
        public bool IsFlag()
        {
            throw new NotImplementedException();
        }

        public MSP.PjField GetEnum()
        {
            throw new NotImplementedException();
        }
    }
}
