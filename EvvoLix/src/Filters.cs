using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// The report's row filters. A filter keeps tasks with a bar of positive length in the
    /// report's filtering bar column, with a graph button, or with a log message. The hierarchical
    /// list adds the outline parents of every kept task, so the tree stays whole.
    /// </summary>
    public class Filters
    {
        public enum Filter
        {
            NONE,
            BAR_POSITIVE,
            GRAPHS_AVAILABLE,
            LOG_MESSAGE,
        }

        private Filter m_eFilter;
        private Form1 m_form;

        private Filters(Filter p_eFilter, Form1 p_form)
        {
            m_eFilter = p_eFilter;
            m_form = p_form;
        }

        public static Filters GetFilter(Filters.Filter p_eFilter, Form1 p_form)
        {
            return new Filters(p_eFilter, p_form);
        }

        /// <summary>
        /// Rows without a task never pass; with no filter every task does.
        /// </summary>
        public bool Include(MSP.Task p_task)
        {
            if (p_task == null)
            {
                return false;
            }
            switch (m_eFilter)
            {
                case Filter.BAR_POSITIVE:
                    return m_form.HasBars(p_task);
                case Filter.GRAPHS_AVAILABLE:
                    return m_form.HasGraphButtons(p_task);
                case Filter.LOG_MESSAGE:
                    return m_form.HasLogMessageData(p_task);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The kept tasks in project order, each preceded by those of its outline parents not
        /// already listed. Blank rows are left out.
        /// </summary>
        public static List<MSP.Task> CreateHierarchicalFilteredTaskList(MSP.Project p_project, Filters.Filter p_eFilter, Form1 p_report)
        {
            Filters filter = GetFilter(p_eFilter, p_report);
            List<MSP.Task> listTasks = new List<MSP.Task>();
            // listParents[k] is the latest task at outline level k + 1, and listAdded[k] says
            // whether it is in the list yet.
            List<MSP.Task> listParents = new List<MSP.Task>();
            List<bool> listAdded = new List<bool>();
            foreach (MSP.Task task in p_project.Tasks)
            {
                if (task == null)
                {
                    continue;
                }
                int nLevel = task.OutlineLevel;
                while (listParents.Count >= nLevel && listParents.Count > 0)
                {
                    listParents.RemoveAt(listParents.Count - 1);
                    listAdded.RemoveAt(listAdded.Count - 1);
                }
                listParents.Add(task);
                listAdded.Add(false);
                if (filter.Include(task))
                {
                    for (int k = 0; k < listParents.Count; k++)
                    {
                        if (!listAdded[k])
                        {
                            listTasks.Add(listParents[k]);
                            listAdded[k] = true;
                        }
                    }
                }
            }
            return listTasks;
        }
    }
}
