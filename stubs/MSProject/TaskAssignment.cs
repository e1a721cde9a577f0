// Stands in for Microsoft Project: the assignment of a resource to a task.
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>An assignment as the file held it; deleting it drops it from the project.</summary>
    public class TaskAssignment : Assignment
    {
        private readonly ProjectDocument m_project;

        /// <summary>Unique ID of the resource Project gives assignments of tasks without resources.</summary>
        public const int UnassignedResourceUID = -65535;

        public int TaskUID { get; private set; }

        public int ResourceUID { get; private set; }

        /// <summary>The Assignment element of the file, written back as it was.</summary>
        internal XElement Element { get; private set; }

        internal TaskAssignment(ProjectDocument p_project, int p_nTaskUID, int p_nResourceUID, XElement p_element)
        {
            m_project = p_project;
            TaskUID = p_nTaskUID;
            ResourceUID = p_nResourceUID;
            Element = p_element;
        }

        public void Delete()
        {
            m_project.AssignmentList.Remove(this);
        }
    }
}
