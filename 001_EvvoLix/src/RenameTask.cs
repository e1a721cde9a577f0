using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class RenameTask : ZenvilioForm
    {
        public enum RenamingMethod
        {
            NONE,
            ID,
            UID,
            PARENT,
            GENERATE,
        }

        public RenameTask(CheckerTest p_test)
        {
            throw new NotImplementedException();
        }

        public RenameTask.RenamingMethod m_eMethod;

        public RenameTask.RenamingMethod m_eMethodChild;
    }
}
