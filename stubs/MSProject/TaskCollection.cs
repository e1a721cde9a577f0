// Stands in for Microsoft Project: a collection of tasks, such as a project's Tasks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// Tasks in order. A project's Tasks are its rows in ID order, giving null for blank rows, and
    /// grow through Add; other collections (outline children, links, a selection) are fixed lists.
    /// Items are indexed from 1.
    /// </summary>
    public class TaskCollection : Tasks
    {
        private readonly ProjectDocument m_project;
        private readonly List<ProjectTask> m_listTasks;

        /// <summary>The rows of a project.</summary>
        internal TaskCollection(ProjectDocument p_project)
        {
            m_project = p_project;
            m_listTasks = p_project.Rows;
        }

        /// <summary>A fixed list of tasks.</summary>
        internal TaskCollection(List<ProjectTask> p_listTasks)
        {
            m_listTasks = p_listTasks;
        }

        public int Count
        {
            get { return m_listTasks.Count; }
        }

        /// <summary>Adds a task named p_name at the end; the add-in gives no row to insert it before.</summary>
        public Task Add(dynamic p_name = null, dynamic p_before = null)
        {
            if (m_project == null)
            {
                throw new COMException("Tasks cannot be added to this collection.");
            }

            return m_project.AddTask((string)p_name);
        }

        [System.Runtime.CompilerServices.IndexerName("Item_")]
        public Task this[object p_index]
        {
            get { return get_Item(p_index); }
        }

        public Task get_Item(object p_index)
        {
            int nIndex = Convert.ToInt32(p_index);
            if (nIndex < 1 || nIndex > m_listTasks.Count)
            {
                throw new COMException("The index " + nIndex.ToString() + " is out of range.");
            }

            ProjectTask task = m_listTasks[nIndex - 1];
            return task.m_bBlank ? null : task;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (ProjectTask task in m_listTasks.ToArray())
            {
                yield return task.m_bBlank ? null : task;
            }
        }
    }
}
