using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class DateObject
    {
        public DateObject(object dt)
        {
            throw new NotImplementedException();
        }

        public virtual string EmptyString()
        {
            throw new NotImplementedException();
        }
    }
}
