// Stands in for Microsoft Project: the open projects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The open projects, reached by name (with or without extension, or the full name).
    /// </summary>
    public class ProjectCollection : Projects
    {
        private readonly MSProjectApplication m_app;
        internal readonly List<ProjectDocument> m_listProjects = new List<ProjectDocument>();
        private int m_nNewProjects;

        internal ProjectCollection(MSProjectApplication p_app)
        {
            m_app = p_app;
        }

        /// <summary>A new empty project named Project1, Project2, ...; it becomes the active project.</summary>
        public Project Add(dynamic p_displayProjectInfo = null, dynamic p_template = null, dynamic p_fileNewDialog = null)
        {
            var project = new ProjectDocument(m_app, "Project" + (++m_nNewProjects).ToString());
            m_listProjects.Add(project);
            project.Activate();
            return project;
        }

        public Project this[object p_index]
        {
            get
            {
                string sName = (string)p_index;
                ProjectDocument project = m_listProjects.Find(p => string.Equals(p.Name, sName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(p.TaskProjectName, sName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(p.FullName, sName, StringComparison.OrdinalIgnoreCase));
                if (project == null)
                {
                    throw new COMException("The project \"" + sName + "\" is not open.");
                }

                return project;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_listProjects.GetEnumerator();
        }
    }
}
