using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class RiskAnalysis
    {
        public static DateTime s_dateRun;

        public bool m_bCancelled;

        public void Cancel()
        {
            throw new NotImplementedException();
        }

        public Activity GetActivityFromId(int p_nUID, bool p_b)
        {
            throw new NotImplementedException();
        }

        public Activity GetActivityFromTask(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public int GetStatusDate()
        {
            throw new NotImplementedException();
        }

        public static int GetFirstSelectedTaskUniqueID(bool p_b1, bool p_b2, bool p_b3)
        {
            throw new NotImplementedException();
        }

        public static List<MSP.Task> GetSelectedTaskList()
        {
            throw new NotImplementedException();
        }
    }
}
