// Stands in for Microsoft Project: the links of a task, to which predecessors are added.

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The links of one task.
    /// </summary>
    public class TaskLinkCollection : TaskDependencies
    {
        private readonly ProjectTask m_task;

        internal TaskLinkCollection(ProjectTask p_task)
        {
            m_task = p_task;
        }

        /// <summary>
        /// Links p_from to this task with the given type; a lag given as a number is minutes shown
        /// in the project's default duration units.
        /// </summary>
        public TaskDependency Add(Task p_from, dynamic p_type = null, dynamic p_lag = null)
        {
            ProjectDocument project = m_task.Owner;
            PjFormatUnit eUnits = (PjFormatUnit)(int)project.DefaultDurationUnits;
            DurationValue lag = MSProjectApplication.IsMissing((object)p_lag) ? new DurationValue(0, eUnits) : DurationValue.FromObject((object)p_lag, eUnits, project);
            return TaskLink.Add((ProjectTask)p_from, m_task, (PjTaskLinkType)(int)p_type, lag);
        }
    }
}
