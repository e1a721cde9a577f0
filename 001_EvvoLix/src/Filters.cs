using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Filters
    {
        public enum Filter
        {
            NONE,
            BAR_POSITIVE,
            GRAPHS_AVAILABLE,
            LOG_MESSAGE,
        }

        public static Filters GetFilter(Filters.Filter p_eFilter, Form1 p_form)
        {
            throw new NotImplementedException();
        }

        public bool Include(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public static List<MSP.Task> CreateHierarchicalFilteredTaskList(MSP.Project p_project, Filters.Filter p_eFilter, Form1 p_report)
        {
            throw new NotImplementedException();
        }
    }
}
