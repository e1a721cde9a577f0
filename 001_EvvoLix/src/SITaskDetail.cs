using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class SITaskDetail : ZenvilioForm
    {
        public enum Tabs
        {
            NONE,
            DATES,
            PREDECESSORS,
            RESOURCES,
        }

        public string GetUniqueString(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public void RemoveRelationship(int p_nSignedUID)
        {
            throw new NotImplementedException();
        }
    }
}
