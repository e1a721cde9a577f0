// Stands in for Microsoft Project: the projects inserted in a master project.
using System.Collections;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>One entry per row of the master that inserts a project.</summary>
    public class SubprojectCollection : Subprojects
    {
        private readonly ProjectDocument m_project;

        internal SubprojectCollection(ProjectDocument p_project)
        {
            m_project = p_project;
        }

        public int Count
        {
            get { return m_project.InsertedRows().Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_project.InsertedRows().ConvertAll(t => new SubprojectEntry(m_project, t)).GetEnumerator();
        }
    }
}
