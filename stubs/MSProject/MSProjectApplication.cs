// Stands in for Microsoft Project: the application, with its open projects, the active project, the
// selection, custom field names and properties, duration text and filters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The Project application over in-memory projects that are read from and saved to Microsoft
    /// Project XML files. Labels and texts are Project's English ones.
    /// </summary>
    public class MSProjectApplication : Application
    {
        /// <summary>Project's text for a date that is not set.</summary>
        public const string NotAvailable = "NA";

        private readonly ProjectCollection m_projects;
        private ProjectDocument m_projectActive;
        private ProjectDocument m_projectDefaults;

        public MSProjectApplication()
        {
            m_projects = new ProjectCollection(this);
            Calculation = PjCalculation.pjAutomatic;
            ScreenUpdating = true;
            Filters = new Dictionary<string, FilterDefinition>();
        }

        /// <summary>Version of the Project the stand-in plays.</summary>
        public string Version
        {
            get { return "16.0"; }
        }

        public Projects Projects
        {
            get { return m_projects; }
        }

        public Project ActiveProject
        {
            get { return m_projectActive; }
        }

        public Selection ActiveSelection { get; private set; }

        public Cell ActiveCell { get; private set; }

        public PjCalculation Calculation { get; set; }

        public bool ScreenUpdating { get; set; }

        #region Opening, saving and selecting (the host's part)

        /// <summary>Opens a Microsoft Project XML file; it becomes the active project.</summary>
        public Project Open(string p_sPath)
        {
            ProjectDocument project = Load(p_sPath);
            project.Activate();
            return project;
        }

        /// <summary>Saves the project as a Microsoft Project XML file, which becomes its file.</summary>
        public void Save(Project p_project, string p_sPath)
        {
            var project = (ProjectDocument)p_project;
            MspdiFile.Write(project, p_sPath);
            project.FullName = System.IO.Path.GetFullPath(p_sPath);
            project.Name = System.IO.Path.GetFileName(p_sPath);
            project.Path = System.IO.Path.GetDirectoryName(project.FullName);
        }

        /// <summary>Selects tasks of the active view; p_active is the task of the active cell.</summary>
        public void Select(IEnumerable<Task> p_tasks, Task p_active)
        {
            ActiveSelection = new TaskSelection(p_tasks.Cast<ProjectTask>().ToList());
            ActiveCell = p_active == null ? null : new SelectionCell(p_active);
        }

        /// <summary>
        /// Opens a project file as FileOpen does: a name without its extension finds the XML file;
        /// a file that is not there raises an error.
        /// </summary>
        public bool FileOpenEx(dynamic name, dynamic readOnly, dynamic merge, dynamic taskInformation, dynamic table, dynamic sheet, dynamic noAuto, dynamic userID,
            dynamic databasePassWord, dynamic formatID, dynamic map, dynamic openPool = null, dynamic password = null, dynamic writeResPassword = null,
            dynamic ignoreReadOnlyRecommended = null, dynamic xMLName = null, dynamic doNotLoadFromEnterprise = null)
        {
            // Like Project, a name without its extension finds the project file.
            string sPath = (string)name;
            foreach (string sExtension in new string[] { ".mpp", ".xml" })
            {
                if (!File.Exists(sPath) && File.Exists(sPath + sExtension))
                {
                    sPath += sExtension;
                }
            }

            if (!File.Exists(sPath))
            {
                throw new COMException("The file \"" + (string)name + "\" cannot be found.");
            }

            Open(sPath);
            return true;
        }

        internal ProjectDocument Load(string p_sPath)
        {
            ProjectDocument project = MspdiFile.Read(this, p_sPath);
            m_projects.m_listProjects.Add(project);
            return project;
        }

        internal void ActivateProject(ProjectDocument p_project)
        {
            m_projectActive = p_project;
            ActiveSelection = null;
            ActiveCell = null;
        }

        internal ProjectDocument FindOpenProject(string p_sFullName)
        {
            string sPath = p_sFullName.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            return m_projects.m_listProjects.Find(p => string.Equals(p.FullName, sPath, StringComparison.OrdinalIgnoreCase)
                || string.Equals(p.FullName, p_sFullName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The active project, or a new one's settings when none is open.</summary>
        private ProjectDocument Current
        {
            get
            {
                if (m_projectActive != null)
                {
                    return m_projectActive;
                }

                if (m_projectDefaults == null)
                {
                    m_projectDefaults = new ProjectDocument(this, "Project");
                }

                return m_projectDefaults;
            }
        }

        internal static bool IsMissing(object p_o)
        {
            return p_o == null || p_o is Missing;
        }

        #endregion

        #region Fields and durations

        /// <summary>The name of a field, e.g. "Flag7" or "Total Slack".</summary>
        public string FieldConstantToFieldName(PjField p_eField)
        {
            return TaskField.Get((int)p_eField).Name;
        }

        /// <summary>The name given to a custom field of the active project, or "".</summary>
        public string CustomFieldGetName(PjCustomField p_eField)
        {
            string sName;
            return Current.FieldAliases.TryGetValue((int)p_eField, out sName) ? sName : string.Empty;
        }

        /// <summary>
        /// Names a custom field of the active project; an empty name removes the name. A name that
        /// another field has raises an error.
        /// </summary>
        public bool CustomFieldRename(PjCustomField p_eField, dynamic p_newName = null, dynamic p_phonetic = null)
        {
            int nField = (int)p_eField;
            string sName = (string)p_newName;
            if (sName.Length == 0)
            {
                Current.FieldAliases.Remove(nField);
                return true;
            }

            if (Current.FieldAliases.Any(a => a.Key != nField && a.Value == sName))
            {
                throw new COMException("The name \"" + sName + "\" is already used by another field.");
            }

            Current.FieldAliases[nField] = sName;
            return true;
        }

        /// <summary>
        /// Sets the attribute of a custom field of the active project: none (the only one the
        /// add-in sets) takes away its formula or value list, so that values can be written to it
        /// again.
        /// </summary>
        public bool CustomFieldPropertiesEx(PjCustomField p_eField, dynamic p_attribute = null, dynamic p_summaryCalc = null, dynamic p_graphicalIndicators = null,
            dynamic p_required = null, dynamic p_automaticallyRolldownToAssn = null)
        {
            if (Convert.ToInt32(p_attribute) != 0)
            {
                throw new NotSupportedException("Only the attribute none is set here.");
            }

            Current.ComputedFields.Remove((int)p_eField);
            Current.FieldFormulas.Remove((int)p_eField);
            return true;
        }

        /// <summary>
        /// Duration text of minutes, or of duration text, in the given unit (the active project's
        /// default unit when none is given), e.g. "0 mins", "2 edays", "1 wk?".
        /// </summary>
        public string DurationFormat(dynamic p_duration, dynamic p_units = null)
        {
            ProjectDocument project = Current;
            var eUnits = IsMissing(p_units) ? (PjFormatUnit)(int)project.DefaultDurationUnits : (PjFormatUnit)Convert.ToInt32(p_units);
            DurationValue duration = DurationValue.FromObject((object)p_duration, eUnits, project);
            return DurationValue.Format(duration.Minutes, eUnits, project);
        }

        #endregion

        #region Filters

        /// <summary>The filters FilterEdit made, by name.</summary>
        public Dictionary<string, FilterDefinition> Filters { get; private set; }

        /// <summary>The filter applied by FilterApply, null when FilterClear shows all tasks again.</summary>
        public FilterDefinition AppliedFilter { get; private set; }

        /// <summary>True when the applied filter highlights the tasks it finds instead of hiding the others.</summary>
        public bool AppliedFilterHighlights { get; private set; }

        /// <summary>
        /// Creates a filter of one criterion, replacing one of the same name. A field, test or
        /// value Project does not know raises an error.
        /// </summary>
        public bool FilterEdit(string p_sName, bool p_bTaskFilter, dynamic p_create = null, dynamic p_overwriteExisting = null, dynamic p_parenthesis = null,
            dynamic p_newName = null, dynamic p_fieldName = null, dynamic p_newFieldName = null, dynamic p_test = null, dynamic p_value = null,
            dynamic p_operation = null, dynamic p_showInMenu = null, dynamic p_showSummaryTasks = null)
        {
            Filters[p_sName] = new FilterDefinition(p_sName, (string)p_fieldName, (string)p_test, Convert.ToString(p_value));
            return true;
        }

        /// <summary>Applies a filter made by FilterEdit, highlighting or showing only the tasks it finds.</summary>
        public bool FilterApply(dynamic p_name = null, dynamic p_highlight = null, dynamic p_value1 = null, dynamic p_value2 = null)
        {
            FilterDefinition filter;
            if (!Filters.TryGetValue((string)p_name, out filter))
            {
                throw new COMException("The filter \"" + (string)p_name + "\" does not exist.");
            }

            AppliedFilter = filter;
            AppliedFilterHighlights = (bool)p_highlight;
            return true;
        }

        /// <summary>Shows all tasks again.</summary>
        public bool FilterClear()
        {
            AppliedFilter = null;
            AppliedFilterHighlights = false;
            return true;
        }

        #endregion
    }
}
