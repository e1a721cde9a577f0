// Stands in for Microsoft Project: the views of a project.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The views of a project, by name: the Gantt Chart, which is the current one.
    /// </summary>
    public class ViewCollection : Views
    {
        private readonly ProjectView m_view = new ProjectView("Gantt Chart");

        internal ProjectView Current
        {
            get { return m_view; }
        }

        public View this[object p_index]
        {
            get
            {
                if ((string)p_index != m_view.Name)
                {
                    throw new COMException("The view \"" + (string)p_index + "\" does not exist.");
                }

                return m_view;
            }
        }
    }
}
