// Stands in for Microsoft Project: the tasks selected in the active view.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>The selected tasks, in the order they were selected.</summary>
    public class TaskSelection : Selection
    {
        private readonly List<ProjectTask> m_listTasks;

        internal TaskSelection(List<ProjectTask> p_listTasks)
        {
            m_listTasks = p_listTasks;
        }

        public Tasks Tasks
        {
            get { return new TaskCollection(m_listTasks); }
        }
    }
}
