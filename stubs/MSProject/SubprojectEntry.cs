// Stands in for Microsoft Project: a project inserted in a master project.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>An inserted project: the master's row that inserts it, and the project it opens.</summary>
    public class SubprojectEntry : Subproject
    {
        private readonly ProjectDocument m_master;
        private readonly ProjectTask m_task;

        internal SubprojectEntry(ProjectDocument p_master, ProjectTask p_task)
        {
            m_master = p_master;
            m_task = p_task;
        }

        /// <summary>The inserted project, opened when needed; its file must exist.</summary>
        public Project SourceProject
        {
            get
            {
                ProjectDocument project = m_master.SourceProject(m_task);
                if (project == null)
                {
                    throw new COMException("The inserted project \"" + m_task.Subproject + "\" cannot be found.");
                }

                return project;
            }
        }
    }
}
