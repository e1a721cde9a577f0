// Stands in for Microsoft Project: an open project, held in memory and read from or saved to
// Microsoft Project XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A project: its header values, calendars, rows of tasks (blank rows included), custom field
    /// names and properties, resources and assignments. A master project shows the tasks of its
    /// inserted projects once they are expanded.
    /// </summary>
    public class ProjectDocument : Project
    {
        /// <summary>Unique IDs of the tasks of each inserted project are shifted by a multiple of this in the master.</summary>
        public const int SubprojectOffset = 4194304;

        internal readonly MSProjectApplication m_app;
        private object m_dtStatus;
        private readonly List<ProjectTask> m_listRows = new List<ProjectTask>();
        private readonly ViewCollection m_views = new ViewCollection();

        /// <summary>Unique ID the next added task gets.</summary>
        internal int m_nNextUID = 1;

        /// <summary>A new project with Project's defaults and its "Standard" calendar.</summary>
        internal ProjectDocument(MSProjectApplication p_app, string p_sName)
        {
            m_app = p_app;
            Name = p_sName;
            FullName = p_sName;
            Path = string.Empty;
            MinutesPerDay = 480;
            MinutesPerWeek = 2400;
            DaysPerMonth = 20;
            DefaultDurationUnits = PjUnit.pjDay;
            CurrencySymbol = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
            CurrencySymbolPosition = (PjPlacement)CultureInfo.CurrentCulture.NumberFormat.CurrencyPositivePattern;
            ProjectCalendar = new ProjectCalendar();
            Calendars = new List<ProjectCalendar> { ProjectCalendar };
            FieldAliases = new Dictionary<int, string>();
            ComputedFields = new HashSet<int>();
            FieldFormulas = new Dictionary<int, string>();
            AssignmentList = new List<TaskAssignment>();
            ProjectSummaryTask = new ProjectTask(this, 0);
            ProjectSummaryTask.Name = System.IO.Path.GetFileNameWithoutExtension(p_sName);
            ProjectStart = DateTime.Today.AddHours(8);
            ProjectSummaryTask.Finish = ProjectStart;
        }

        #region Header

        public string Name { get; set; }

        /// <summary>Path and file name; a project never saved has its name only.</summary>
        public string FullName { get; internal set; }

        public string Path { get; internal set; }

        public dynamic Company { get; set; }

        public string CurrencySymbol { get; set; }

        public PjPlacement CurrencySymbolPosition { get; set; }

        public PjUnit DefaultDurationUnits { get; set; }

        public double MinutesPerDay { get; set; }

        public double MinutesPerWeek { get; set; }

        public double DaysPerMonth { get; set; }

        public double HoursPerDay
        {
            get { return MinutesPerDay / 60; }
        }

        public double HoursPerWeek
        {
            get { return MinutesPerWeek / 60; }
        }

        /// <summary>The status date, or "NA" when the project has none; "NA" clears it.</summary>
        public dynamic StatusDate
        {
            get { return m_dtStatus ?? MSProjectApplication.NotAvailable; }
            set
            {
                object o = value;
                m_dtStatus = (o == null || MSProjectApplication.NotAvailable.Equals(o)) ? null
                    : (object)Convert.ToDateTime(o, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>The start of the project: its summary task's start.</summary>
        public dynamic ProjectStart
        {
            get { return ProjectSummaryTask.Start; }
            set { ProjectSummaryTask.Start = value; }
        }

        /// <summary>The project calendar.</summary>
        public Calendar Calendar
        {
            get { return ProjectCalendar; }
        }

        internal ProjectCalendar ProjectCalendar { get; set; }

        /// <summary>Every calendar of the project: base calendars and resource calendars.</summary>
        public List<ProjectCalendar> Calendars { get; private set; }

        /// <summary>The base calendars, by name.</summary>
        public Calendars BaseCalendars
        {
            get { return new ProjectCalendars(Calendars); }
        }

        /// <summary>The day weeks start on; Sunday unless the file says otherwise.</summary>
        public PjWeekday StartWeekOn { get; set; } = PjWeekday.pjSunday;

        public Task ProjectSummaryTask { get; private set; }

        public Tasks Tasks
        {
            get { return new TaskCollection(this); }
        }

        public Subprojects Subprojects
        {
            get { return new SubprojectCollection(this); }
        }

        public Views Views
        {
            get { return m_views; }
        }

        public string CurrentView
        {
            get { return m_views.Current.Name; }
        }

        /// <summary>Makes this the active project of the application.</summary>
        public void Activate()
        {
            m_app.ActivateProject(this);
        }

        /// <summary>The name tasks give in their Project field: the file name without extension.</summary>
        internal string TaskProjectName
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(Name); }
        }

        internal ProjectCalendar FindCalendar(string p_sName)
        {
            return Calendars.Find(c => c.Name == p_sName);
        }

        #endregion

        #region Custom fields

        /// <summary>Names given to custom fields, by field constant.</summary>
        internal Dictionary<int, string> FieldAliases { get; private set; }

        /// <summary>Custom fields with a formula or a value list, by field constant.</summary>
        internal HashSet<int> ComputedFields { get; private set; }

        /// <summary>Formulas of custom fields as the file held them.</summary>
        internal Dictionary<int, string> FieldFormulas { get; private set; }

        /// <summary>A custom field with a formula or value list takes no values written to it.</summary>
        internal void CheckFieldWritable(int p_nField)
        {
            if (ComputedFields.Contains(p_nField))
            {
                throw new COMException("The field " + TaskField.Get(p_nField).Name + " has a formula or value list and cannot be edited.");
            }
        }

        #endregion

        #region Rows and outline

        /// <summary>The rows in ID order; a blank row is a task marked blank.</summary>
        internal List<ProjectTask> Rows
        {
            get { return m_listRows; }
        }

        /// <summary>The assignments of the project's tasks, as the file held them.</summary>
        internal List<TaskAssignment> AssignmentList { get; private set; }

        /// <summary>The resources of the file, kept to be written back.</summary>
        internal XElement ResourcesElement { get; set; }

        /// <summary>Adds a task named p_sName after the last row, at the outline level of that row.</summary>
        internal ProjectTask AddTask(string p_sName)
        {
            var task = new ProjectTask(this, m_nNextUID++);
            task.Name = p_sName;
            task.m_nOutlineLevel = m_listRows.Count == 0 ? (short)1 : Math.Max((short)1, m_listRows[m_listRows.Count - 1].m_nOutlineLevel);
            // The stand-in does not schedule: a new task starts and finishes at the project start.
            task.Start = ProjectStart;
            task.Finish = ProjectStart;
            m_listRows.Add(task);
            Renumber();
            return task;
        }

        /// <summary>Adds a row read from a file, in file order.</summary>
        internal void AddRow(ProjectTask p_task)
        {
            m_listRows.Add(p_task);
            m_nNextUID = Math.Max(m_nNextUID, p_task.m_nUniqueID + 1);
        }

        /// <summary>Deletes a task with its subtasks and their links, as Project does.</summary>
        internal void DeleteTask(ProjectTask p_task)
        {
            int nIndex = m_listRows.IndexOf(p_task);
            if (nIndex < 0)
            {
                return;
            }

            int nEnd = nIndex + 1;
            while (nEnd < m_listRows.Count && (m_listRows[nEnd].m_bBlank || m_listRows[nEnd].m_nOutlineLevel > p_task.m_nOutlineLevel))
            {
                nEnd++;
            }

            var listDeleted = m_listRows.GetRange(nIndex, nEnd - nIndex);
            m_listRows.RemoveRange(nIndex, nEnd - nIndex);
            foreach (ProjectTask task in listDeleted)
            {
                foreach (TaskLink link in task.m_listPredecessors.ToArray())
                {
                    link.Remove();
                }

                foreach (TaskLink link in task.m_listSuccessors.ToArray())
                {
                    link.Remove();
                }

                AssignmentList.RemoveAll(a => a.TaskUID == task.m_nUniqueID);
            }

            Renumber();
        }

        /// <summary>Rows get IDs 1, 2, ...; tasks of inserted projects keep their own.</summary>
        internal void Renumber()
        {
            int nID = 0;
            foreach (ProjectTask task in m_listRows)
            {
                if (task.m_source == null)
                {
                    task.m_nID = ++nID;
                }
            }
        }

        internal ProjectTask FindByUniqueID(int p_nUniqueID)
        {
            if (p_nUniqueID == 0)
            {
                return (ProjectTask)ProjectSummaryTask;
            }

            return m_listRows.Find(t => t.m_source == null && t.m_nUniqueID == p_nUniqueID);
        }

        /// <summary>The nearest task above with a lower outline level, else the project summary task.</summary>
        internal Task OutlineParent(ProjectTask p_task)
        {
            if (p_task == ProjectSummaryTask)
            {
                return null;
            }

            for (int nIndex = m_listRows.IndexOf(p_task) - 1; nIndex >= 0; nIndex--)
            {
                ProjectTask task = m_listRows[nIndex];
                if (!task.m_bBlank && task.m_nOutlineLevel < p_task.m_nOutlineLevel)
                {
                    return task;
                }
            }

            return ProjectSummaryTask;
        }

        /// <summary>The tasks one outline level below p_task up to the next task at its level or above.</summary>
        internal List<ProjectTask> OutlineChildren(ProjectTask p_task)
        {
            var list = new List<ProjectTask>();
            for (int nIndex = p_task == ProjectSummaryTask ? 0 : m_listRows.IndexOf(p_task) + 1; nIndex < m_listRows.Count; nIndex++)
            {
                ProjectTask task = m_listRows[nIndex];
                if (task.m_bBlank)
                {
                    continue;
                }

                if (task.m_nOutlineLevel <= p_task.m_nOutlineLevel)
                {
                    break;
                }

                if (task.m_nOutlineLevel == p_task.m_nOutlineLevel + 1)
                {
                    list.Add(task);
                }
            }

            return list;
        }

        /// <summary>The outline number of a task, e.g. "2.1.3".</summary>
        internal string OutlineNumber(ProjectTask p_task)
        {
            Task parent = OutlineParent(p_task);
            if (parent == null)
            {
                return "0";
            }

            int nPosition = OutlineChildren((ProjectTask)parent).IndexOf(p_task) + 1;
            return parent == ProjectSummaryTask ? nPosition.ToString(CultureInfo.InvariantCulture) : OutlineNumber((ProjectTask)parent) + "." + nPosition.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region Inserted projects

        /// <summary>The rows that insert another project: their Subproject field names its file.</summary>
        internal List<ProjectTask> InsertedRows()
        {
            return m_listRows.FindAll(t => t.m_source == null && !t.m_bBlank && t.Subproject.Length > 0);
        }

        /// <summary>The project a row inserts, opened when it is not open yet; null when its file is not found.</summary>
        internal ProjectDocument SourceProject(ProjectTask p_task)
        {
            string sFile = p_task.Subproject;
            ProjectDocument project = m_app.FindOpenProject(sFile);
            if (project != null)
            {
                return project;
            }

            string sPath = sFile.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (!File.Exists(sPath) && Path.Length > 0)
            {
                sPath = System.IO.Path.Combine(Path, System.IO.Path.GetFileName(sPath));
            }

            return File.Exists(sPath) ? m_app.Load(sPath) : null;
        }

        /// <summary>
        /// Shows the tasks of every inserted project under the row that inserts it, as Project
        /// shows them in the master: IDs of their own project, unique IDs shifted by the inserted
        /// project's position times 4194304, outline levels below the row. Files not found stay
        /// collapsed.
        /// </summary>
        internal void ExpandSubprojects()
        {
            List<ProjectTask> listInserted = InsertedRows();
            for (int nPosition = 0; nPosition < listInserted.Count; nPosition++)
            {
                ProjectTask inserted = listInserted[nPosition];
                int nIndex = m_listRows.IndexOf(inserted);
                if (nIndex + 1 < m_listRows.Count && m_listRows[nIndex + 1].m_source != null)
                {
                    continue;
                }

                ProjectDocument source = SourceProject(inserted);
                if (source == null || source == this)
                {
                    continue;
                }

                var listCopies = source.m_listRows.FindAll(t => t.m_source == null)
                    .ConvertAll(t => new ProjectTask(this, t, (nPosition + 1) * SubprojectOffset, inserted.m_nOutlineLevel));
                m_listRows.InsertRange(nIndex + 1, listCopies);
            }
        }

        #endregion
    }
}
