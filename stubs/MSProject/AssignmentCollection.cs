// Stands in for Microsoft Project: the resource assignments of a task.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>The assignments of one task to resources.</summary>
    public class AssignmentCollection : Assignments
    {
        private readonly List<TaskAssignment> m_listAssignments;

        internal AssignmentCollection(ProjectDocument p_project, ProjectTask p_task)
        {
            m_listAssignments = p_project.AssignmentList.FindAll(a => a.TaskUID == p_task.m_nUniqueID && a.ResourceUID != TaskAssignment.UnassignedResourceUID);
        }

        public int Count
        {
            get { return m_listAssignments.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_listAssignments.GetEnumerator();
        }
    }
}
