// Stands in for Microsoft Project: the views of a project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The views of a project, by name or from 1: the Gantt Chart, which is the current one.
    /// </summary>
    public class ViewCollection : Views
    {
        private readonly List<ProjectView> m_listViews = new List<ProjectView> { new ProjectView("Gantt Chart") };

        internal ProjectView Current
        {
            get { return m_listViews[0]; }
        }

        public View this[object p_index]
        {
            get
            {
                string sName = p_index as string;
                ProjectView view = sName != null ? m_listViews.Find(v => v.Name == sName)
                    : m_listViews[Convert.ToInt32(p_index) - 1];
                if (view == null)
                {
                    throw new COMException("The view \"" + sName + "\" does not exist.");
                }

                return view;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_listViews.GetEnumerator();
        }
    }
}
