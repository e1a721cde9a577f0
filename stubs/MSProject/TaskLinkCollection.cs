// Stands in for Microsoft Project: the links of a task, predecessors first.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The links of one task, both those from its predecessors and those to its successors.
    /// </summary>
    public class TaskLinkCollection : TaskDependencies
    {
        private readonly ProjectTask m_task;

        internal TaskLinkCollection(ProjectTask p_task)
        {
            m_task = p_task;
        }

        /// <summary>
        /// Links p_from to this task: finish-to-start unless a type is given; a lag given as a
        /// number is minutes shown in the project's default duration units, one given as text is
        /// read as duration text.
        /// </summary>
        public TaskDependency Add(Task p_from, dynamic p_type = null, dynamic p_lag = null)
        {
            ProjectTask from = (ProjectTask)p_from;
            ProjectDocument project = m_task.Owner;
            var eType = (p_type == null || p_type is Missing) ? PjTaskLinkType.pjFinishToStart : (PjTaskLinkType)(int)p_type;
            PjFormatUnit eUnits = (PjFormatUnit)(int)project.DefaultDurationUnits;
            DurationValue lag = (p_lag == null || p_lag is Missing) ? new DurationValue(0, eUnits) : DurationValue.FromObject((object)p_lag, eUnits, project);
            return TaskLink.Add(from.m_source ?? from, m_task, eType, lag);
        }

        public IEnumerator GetEnumerator()
        {
            var list = new List<TaskLink>(m_task.m_listPredecessors);
            list.AddRange(m_task.m_listSuccessors);
            return list.GetEnumerator();
        }
    }
}
