/*
 * Wraps one Microsoft Project project and builds, on first request, the collections an add-in
 * report works from. These include task lists per filter, the active selection, date formats read
 * from a file, and specs for built-in task fields and add-in user fields. Most getters test a
 * cached field, call the matching Create method when it is null, and return the cached object from
 * then on. The filtered and hierarchical task caches are the only ones that can be dropped,
 * through CancelFilter; nothing else in the class clears a cache. Static helpers turn a task field
 * into a comparable object and coerce boxed numbers to int or double. The constructor also sets
 * MSPTaskHierarchyNode's static project, which the outline tree built in CreateMSPTaskHierarchy
 * shares.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.MSProject;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

namespace EvvoLix
{
    /// <summary>
    /// One instance serves one project: each cache below is filled from m_project, so the content a
    /// cache holds is fixed by the project's state at the moment it was first built.
    /// </summary>
    public class MSPAddInDataPersister
    {
        // This is all the handling of saving and retrieving data 
        // that's been input into MSP for the tasks in the task list

        // Top-level objects for getting MSP data
        private Microsoft.Office.Interop.MSProject.Project m_project;
        /// <summary>
        /// Obtained in the constructor and used here only by HasLogMessageData to read the
        /// log-message text field.
        /// </summary>
        private MSPDataAccess m_dataAccess;
        
        /// <summary>
        /// One task list per filter, built at the first GetFilteredTaskList call for that filter. A
        /// filter that CreateFilteredTaskList does not handle stores a null value, and that null is
        /// returned on every later call until CancelFilter removes it.
        /// </summary>
        private Dictionary<Filters.Filter, List<Microsoft.Office.Interop.MSProject.Task>> m_mapFilteredTaskLists;
        /// <summary>
        /// Same caching pattern as m_mapFilteredTaskLists, but the lists come from
        /// Filters.CreateHierarchicalFilteredTaskList.
        /// </summary>
        private Dictionary<Filters.Filter, List<Microsoft.Office.Interop.MSProject.Task>> m_mapHierarchicalFilteredTaskLists;
        /// <summary>
        /// Stays null when there is no active selection, so GetSelectedTaskList tries again on each
        /// call until a selection is found.
        /// </summary>
        private List<Microsoft.Office.Interop.MSProject.Task> m_listSelectedTasks;
        /// <summary>
        /// Whatever m_project.Tasks returned on the first GetTaskList call.
        /// </summary>
        private Microsoft.Office.Interop.MSProject.Tasks m_listTasks;
        /// <summary>
        /// Master list of built-in field specs, sorted after it is built. The date, duration,
        /// numeric and cost lists are subsets of it, picked by the spec's type letter.
        /// </summary>
        private List<MSPFieldSpec> m_listMSPFields;
        /// <summary>
        /// Subset of m_listMSPFields with type letter 'D'.
        /// </summary>
        private List<MSPFieldSpec> m_listMSPDateFields;
        /// <summary>
        /// Subset with type letter 'U'.
        /// </summary>
        private List<MSPFieldSpec> m_listMSPDurationFields;
        /// <summary>
        /// Subset with type letter 'N'.
        /// </summary>
        private List<MSPFieldSpec> m_listMSPNumericFields;
        /// <summary>
        /// Subset with type letter 'C'.
        /// </summary>
        private List<MSPFieldSpec> m_listMSPCostFields;
        /// <summary>
        /// Add-in user fields of every kind in one sorted list, each spec tagged with a letter for
        /// its kind.
        /// </summary>
        private List<FullMonteFieldSpec> m_listFullMonteFields;
        /// <summary>
        /// Percentile fields, tagged 'P', 'Q' or 'R' for date, duration and cost.
        /// </summary>
        private List<FullMonteFieldSpec> m_listFullMontePercentileFields;
        /// <summary>
        /// Non-blank, trimmed lines of dateformats.txt, kept in file order.
        /// </summary>
        private List<String> m_listDateFormats;
        /// <summary>
        /// Looks a spec up by the index it was given in CreateMSPFieldList. This index stays fixed
        /// after the list is sorted, while the spec's list position does not.
        /// </summary>
        private Dictionary<int, MSPFieldSpec> m_mapMSPFields;

        // Top-level node in task hierarchy for calculating main path
        private MSPTaskHierarchyNode m_MSPTaskHierarchyTopLevelNode;

        /// <summary>
        /// Returns the value of one task field as an object, or null when the task is null or the
        /// field has no case below. Dates come back as the task's DateTime properties and counts as
        /// ints. Duration-like fields are wrapped so that the numeric value travels together with
        /// the text GetField gives for it.
        /// </summary>
        public static object GetMSPFieldValueAsObject(Microsoft.Office.Interop.MSProject.Task p_task, PjField p_eField)
        {
            if (p_task == null)
            {
                return null;
            }

            // Some fields need special conversion so they'll sort correctly
            switch (p_eField)
            {
                case PjField.pjTaskID: return p_task.ID;               // int
                case PjField.pjTaskName: return p_task.Name;             // string
                case PjField.pjTaskUniqueID: return p_task.UniqueID;         // int
                case PjField.pjTaskEarlyStart: return p_task.EarlyStart;        // DateTime
                case PjField.pjTaskEarlyFinish: return p_task.EarlyFinish;       // Datetime
                case PjField.pjTaskLateStart: return p_task.LateStart;         // DateTime
                case PjField.pjTaskLateFinish: return p_task.LateFinish;        // DateTime
                // DurationObject receives two things: the raw property value and the formatted
                // text Project shows for the same field.
                case PjField.pjTaskTotalSlack: return new DurationObject(p_task.TotalSlack, p_task.GetField(PjField.pjTaskTotalSlack));           // DurationObject
                case PjField.pjTaskFreeSlack: return new DurationObject(p_task.FreeSlack, p_task.GetField(PjField.pjTaskFreeSlack));            // DurationObject
                case PjField.pjTaskDuration: return new DurationObject(p_task.Duration, p_task.GetField(PjField.pjTaskDuration));            // DurationObject
                case PjField.pjTaskRemainingDuration: return new DurationObject(p_task.RemainingDuration, p_task.GetField(PjField.pjTaskRemainingDuration));    // DurationObject
                case PjField.pjTaskPercentComplete: return p_task.PercentComplete;   // int
                case PjField.pjTaskStatus: return p_task.Status;            // PjStatus
                case PjField.pjTaskActualStart: return p_task.ActualStart;        // DatetTime
                case PjField.pjTaskActualFinish: return p_task.ActualFinish;       // DateTime
                case PjField.pjTaskActualDuration: return new DurationObject(p_task.ActualDuration, p_task.GetField(PjField.pjTaskActualDuration));     // DurationObject
                case PjField.pjTaskCost: return p_task.Cost;                // double
                case PjField.pjTaskActualCost: return p_task.ActualCost;          // double
                case PjField.pjTaskRemainingCost: return p_task.RemainingCost;       // double
                case PjField.pjTaskBudgetCost: return p_task.BudgetCost;          // double
                case PjField.pjTaskConstraintType: return (PjConstraint)p_task.ConstraintType;       // PjConstraint
                case PjField.pjTaskConstraintDate: return p_task.ConstraintDate;      // DateTime
                case PjField.pjTaskPredecessors: return p_task.Predecessors;        // string (list of IDs)
                case PjField.pjTaskSuccessors: return p_task.Successors;          // string (list of IDs)
                case PjField.pjTaskResume: return p_task.Resume;              // DateTime
                case PjField.pjTaskBaselineStart: return p_task.BaselineStart;      // DateTime
                case PjField.pjTaskBaselineFinish: return p_task.BaselineFinish;     // DateTime
                case PjField.pjTaskBaselineDuration: return p_task.BaselineDuration;   // double
                case PjField.pjTaskBaselineCost: return p_task.BaselineCost;       // double
                case PjField.pjTaskCalendar: return p_task.Calendar;          // string
                case PjField.pjTaskSummary: return p_task.Summary;           // boolean (yes, no)
                case PjField.pjTaskMilestone: return p_task.Milestone;         // boolean (yes, no)
                // The parent is returned as its ID, so this field compares as a number. The 'N'
                // letter given to "Parent ID" in CreateMSPFieldList matches this.
                case PjField.pjTaskParentTask:
                    object oParent = p_task.OutlineParent;
                    // The type test also fails when OutlineParent is null, so that case falls
                    // through to 0 rather than throwing.
                    if (oParent is Microsoft.Office.Interop.MSProject.Task)
                    {
                        return ((Microsoft.Office.Interop.MSProject.Task)oParent).ID;
                    }
                    else
                    {
                        // A task whose outline parent is not a Task gets 0. Real task IDs of
                        // interest are positive, so 0 stands apart from every real parent ID.
                        return 0;
                    }
                case PjField.pjTaskOutlineLevel: return p_task.OutlineLevel;     // int
                case PjField.pjTaskFinishVariance: return new DurationObject(p_task.FinishVariance, p_task.GetField(PjField.pjTaskFinishVariance));     // DurationObject
                case PjField.pjTaskWBS: return p_task.WBS;                 // string
                case PjField.pjTaskCritical: return p_task.Critical;            // boolean (yes, no)
                case PjField.pjTaskSubproject: return p_task.Subproject;          // string
                case PjField.pjTaskProject: return p_task.Project;             // string
                case PjField.pjTaskExternalTask: return p_task.ExternalTask;        // boolean (y,n)
                case PjField.pjTaskUniquePredecessors: return p_task.UniqueIDPredecessors;  // string of ID's
                case PjField.pjTaskUniqueSuccessors: return p_task.UniqueIDSuccessors;    // string of UIDs
                case PjField.pjTaskStart: return p_task.Start;             // DateTime
                case PjField.pjTaskFinish: return p_task.Finish;            // DateTime
                case PjField.pjTaskDeadline: return p_task.Deadline;          // DateTime
                
                // Every field added in CreateMSPFieldList has a case in this switch. A new field
                // added there needs a case here too, or its values come back null.
                default: return null;
            }
        }

        /// <summary>
        /// True only for the eleven primitive numeric type codes. Strings holding digits such as
        /// "12", bools, DateTime values and null all give false. A boxed enum reports the type code
        /// of its underlying integer type, so it counts as numeric.
        /// </summary>
        public static bool IsNumeric( object o )
        {
            if (o == null)
            {
                return false;
            }
            // Type.GetTypeCode gives Object for any non-primitive class, such as DurationObject,
            // which sends it to the default branch.
            TypeCode eCode = Type.GetTypeCode(o.GetType());
            switch (eCode)
            {
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:

                    return true;

                default:

                    return false;
            }
        }
        
        /// <summary>
        /// Uses int.MinValue as the sentinel for null, non-numeric and failed input. Callers
        /// therefore cannot tell a real int.MinValue from a failure.
        /// </summary>
        public static int GetMSPNumberAsInt(Object o)
        {
            if (o == null)
            {
                return int.MinValue;
            }

            try
            {
                TypeCode eCode = Type.GetTypeCode(o.GetType());
                switch (eCode)
                {
                    case TypeCode.Byte:
                    case TypeCode.Decimal:
                    case TypeCode.Double:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.SByte:
                    case TypeCode.Single:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:

                        // Convert.ToInt32 rounds fractional values to the nearest even integer:
                        // 2.5 gives 2 and 3.5 gives 4. It throws OverflowException for NaN and for
                        // values outside the int range, such as 3e9, and the catch below handles
                        // that.
                        return Convert.ToInt32(o);

                    default:

                        return int.MinValue;

                }
            }
            catch (Exception e)
            {
                // The user sees the conversion error in a message, and the caller still gets the
                // sentinel rather than an exception.
                TopLevelObject.ShowMessage(e.Message, "Get MSP Number as Int");
                return int.MinValue;
            }
        }

        /// <summary>
        /// Same checks as GetMSPNumberAsInt, but the sentinel is NaN. Because NaN never equals
        /// itself, callers must test for it with double.IsNaN rather than ==.
        /// </summary>
        public static double GetMSPNumberAsDouble(Object o)
        {
            if (o == null)
            {
                return Double.NaN;
            }

            try
            {
                TypeCode eCode = Type.GetTypeCode(o.GetType());
                switch (eCode)
                {
                    case TypeCode.Byte:
                    case TypeCode.Decimal:
                    case TypeCode.Double:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.SByte:
                    case TypeCode.Single:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:

                        // Every listed type converts to double without overflow. A large long,
                        // decimal or ulong may lose low-order precision.
                        return Convert.ToDouble(o);

                    default:

                        return Double.NaN;

                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Get MSP Number as Double");
                return Double.NaN;
            }
        }


        public static void Tester()
        {
        }

#region CODE FOR CREATING FIELD LISTS
        /// <summary>
        /// Turns an enum name into a spaced label. Trace of "pjTaskEarlyStart": the prefix is
        /// removed to give "TaskEarlyStart", then spaces go before each inner capital to give "Task
        /// Early Start". A null argument throws at the first s.Length.
        /// </summary>
        public static string FormatMSPEnum(string p_s)
        {
            string s = p_s;

            // get rid of initial "pj"
            if (s.Length > 2 && s.Substring(0, 2) == "pj")
            {
                // Requiring a length over 2 leaves the bare string "pj" unchanged instead of
                // turning it into an empty string.
                s = s.Substring(2);
            }

            // space between words
            for (int i = s.Length - 1; i > 0; i--)
            {
                // The scan runs right to left so that an inserted space only shifts characters
                // already visited. Index 0 is never checked, so no leading space appears. Runs of
                // capitals are split letter by letter: "pjTaskWBS" gives "Task W B S".
                if (Char.IsUpper(s[i]))
                {
                    s = s.Insert(i, " ");
                }
            }
            return s;
        }

#endregion

        // Constructor
        public MSPAddInDataPersister(Microsoft.Office.Interop.MSProject.Project p_project)
        {
            // Kept for every later cache build; nothing in this class replaces it.
            m_project = p_project;
            // This field is static, so it is shared by all nodes, and the persister constructed
            // last decides which project it holds.
            MSPTaskHierarchyNode.s_project = m_project;

            MSPDataAccess.MappingStatus eStatus;
            // The mapping status is not checked here. m_dataAccess is used later for log-message
            // lookups.
            m_dataAccess = MSPDataAccess.GetDataAccess(p_project, out eStatus);
        }

#region DATE FORMATS
        /// <summary>
        /// If the file is missing or reading it fails, the result is an empty or partly filled
        /// list. That list is not null, so no second read is attempted.
        /// </summary>
        public List<String> GetDateFormatList()
        {
            if (m_listDateFormats == null)
            {
                CreateDateFormatList();
            }
            return m_listDateFormats;
        }

        private void CreateDateFormatList()
        {
            // The list is created before the try block, so an exception part way through the file
            // still leaves a usable, partly filled list in the cache.
            m_listDateFormats = new List<string>();
            try
            {
                string sFilePath = "dateformats.txt";
                // The file name is resolved against TopLevelObject.s_sLocalDir rather than the
                // process working directory.
                string sPath = Path.Combine(TopLevelObject.s_sLocalDir, sFilePath);
                if (File.Exists(sPath))
                {
                    using (FileStream aFile = File.OpenRead(sPath))
                    using (TextReader aReader = new StreamReader(aFile))
                    {
                        // Peek returns -1 at end of stream. The loop stops there, and every line
                        // read before that point is added.
                        while (aReader.Peek() > -1)
                        {
                            // Blank or whitespace-only lines are skipped. Duplicate formats are
                            // kept.
                            string sFormat = aReader.ReadLine().Trim();
                            if (sFormat != String.Empty)
                            {
                                m_listDateFormats.Add(sFormat);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Date Format List");
            }
        }
#endregion

#region TASK LISTS
        /// <summary>
        /// The first call for a filter decides that filter's list, including the p_report given on
        /// that call. Later calls return the stored list, whatever report they pass, until
        /// CancelFilter drops it.
        /// </summary>
        public List<Microsoft.Office.Interop.MSProject.Task> GetFilteredTaskList(Filters.Filter p_filter, Form1 p_report)
        {
            // Conditionally create the mapping of filters to task lists
            if (m_mapFilteredTaskLists == null)
            {
                m_mapFilteredTaskLists = new Dictionary<Filters.Filter, List<Microsoft.Office.Interop.MSProject.Task>>();
            }
            List<Microsoft.Office.Interop.MSProject.Task> listTasks;
            // Only the key's presence matters here; the value comes back through the indexer
            // below.
            if (!m_mapFilteredTaskLists.TryGetValue(p_filter, out listTasks))
            {
                m_mapFilteredTaskLists.Add(p_filter, CreateFilteredTaskList(p_filter, p_report));
            }
            // Can return null for a filter that CreateFilteredTaskList does not handle.
            return m_mapFilteredTaskLists[p_filter];
        }

        /// <summary>
        /// Three filters are handled here; any other filter yields null, and the caller caches that
        /// null.
        /// </summary>
        private List<Microsoft.Office.Interop.MSProject.Task> CreateFilteredTaskList(Filters.Filter p_filter, Form1 p_report)
        {
            switch (p_filter)
            {
                case Filters.Filter.GRAPHS_AVAILABLE: return CreateGraphTaskList(p_report);
                case Filters.Filter.BAR_POSITIVE: return CreateBarPositiveTaskList(p_report);
                case Filters.Filter.LOG_MESSAGE: return CreateLogMessageTaskList();
                default: return null;
            }
        }

        public Microsoft.Office.Interop.MSProject.Tasks GetTaskList()
        {
            if (m_listTasks == null)
            {
                CreateTaskList();
            }
            return m_listTasks;
        }

        private void CreateTaskList()
        {
            // Assigned once, on the first GetTaskList call.
            m_listTasks = m_project.Tasks;
        }

        /// <summary>
        /// Walks every task in the project in collection order, skips null entries, and keeps the
        /// tasks for which the report says it has graph buttons.
        /// </summary>
        private List<Microsoft.Office.Interop.MSProject.Task> CreateGraphTaskList(Form1 p_report)
        {
            List<Microsoft.Office.Interop.MSProject.Task> listTasks = new List<Microsoft.Office.Interop.MSProject.Task>();
            foreach (Microsoft.Office.Interop.MSProject.Task task in m_project.Tasks)
            {
                if (task != null && p_report.HasGraphButtons(task))
                {
                    listTasks.Add(task);
                }
            }
            return listTasks;
        }

        /// <summary>
        /// Removes the filter's entry from both the flat and the hierarchical caches, so the next
        /// request rebuilds it against the project's current state. A filter that is cached in
        /// neither map is ignored.
        /// </summary>
        public void CancelFilter(Filters.Filter p_eFilter)
        {
            List<Microsoft.Office.Interop.MSProject.Task> list;
            if (m_mapFilteredTaskLists != null && m_mapFilteredTaskLists.TryGetValue(p_eFilter, out list))
            {
                m_mapFilteredTaskLists.Remove(p_eFilter);
            }
            if (m_mapHierarchicalFilteredTaskLists != null && m_mapHierarchicalFilteredTaskLists.TryGetValue(p_eFilter, out list))
            {
                m_mapHierarchicalFilteredTaskLists.Remove(p_eFilter);
            }
        }

        /// <summary>
        /// Keeps, in collection order, each non-null task whose log-message text field is not the
        /// empty string.
        /// </summary>
        private List<Microsoft.Office.Interop.MSProject.Task> CreateLogMessageTaskList()
        {
            List<Microsoft.Office.Interop.MSProject.Task> listTasks = new List<Microsoft.Office.Interop.MSProject.Task>();
            foreach (Microsoft.Office.Interop.MSProject.Task task in m_project.Tasks)
            {
                if (task != null && HasLogMessageData(task))
                {
                    listTasks.Add(task);
                }
            }
            return listTasks;
        }

        public bool HasLogMessageData(Microsoft.Office.Interop.MSProject.Task p_task)
        {
            // The test is inequality with string.Empty, so any text at all, even a single space,
            // puts the task in the log-message filter.
            return m_dataAccess.GetTextField(p_task, MSPDataAccess.TextFields.LOG_MESSAGE) != string.Empty;
        }

        /// <summary>
        /// Same build-once-per-filter rule as GetFilteredTaskList, but the values are hierarchical
        /// lists kept in a separate map. The same filter can be cached in both maps independently.
        /// </summary>
        public List<Microsoft.Office.Interop.MSProject.Task> GetHierarchicalFilteredTaskList(Filters.Filter p_filter, Form1 p_report)
        {
            if (m_mapHierarchicalFilteredTaskLists == null)
            {
                m_mapHierarchicalFilteredTaskLists = new Dictionary<Filters.Filter, List<Microsoft.Office.Interop.MSProject.Task>>();
            }
            List<Microsoft.Office.Interop.MSProject.Task> listTasks;
            if (!m_mapHierarchicalFilteredTaskLists.TryGetValue(p_filter, out listTasks))
            {
                m_mapHierarchicalFilteredTaskLists.Add(p_filter, CreateHierarchicalFilteredTaskList(p_filter, p_report));
            }
            return m_mapHierarchicalFilteredTaskLists[p_filter];
        }

        private List<Microsoft.Office.Interop.MSProject.Task> CreateHierarchicalFilteredTaskList(Filters.Filter p_eFilter, Form1 p_report)
        {
            // Filters does the work here. This class passes it the project and decides only when
            // the list is built and how long it is kept.
            return Filters.CreateHierarchicalFilteredTaskList(m_project, p_eFilter, p_report);
        }

        /// <summary>
        /// With no report, an empty list is returned. GetFilteredTaskList caches that empty list,
        /// so a later call that does pass a report still gets it until CancelFilter is called.
        /// </summary>
        private List<Microsoft.Office.Interop.MSProject.Task> CreateBarPositiveTaskList(Form1 p_report)
        {
            List<Microsoft.Office.Interop.MSProject.Task> listTasks = new List<Microsoft.Office.Interop.MSProject.Task>();
            if (p_report == null)
            {
                return listTasks;
            }
            foreach (Microsoft.Office.Interop.MSProject.Task task in m_project.Tasks)
            {
                // HasBars decides membership. Order follows the project's task collection.
                if (task != null && p_report.HasBars(task))
                {
                    listTasks.Add(task);
                }
            }
            return listTasks;
        }

        /// <summary>
        /// Once a selection has been captured it is reused, so later changes to the selection in
        /// Project are not seen by callers of this method.
        /// </summary>
        public List<Microsoft.Office.Interop.MSProject.Task> GetSelectedTaskList()
        {
            if (m_listSelectedTasks == null)
            {
                CreateSelectedTaskList();
            }
            return m_listSelectedTasks;
        }

        private void CreateSelectedTaskList()
        {
            // Reset first, so that a missing selection or an early exception leaves the cache null
            // and the next call tries again.
            m_listSelectedTasks = null;
            try
            {
                // The selection is the application's active selection, read through
                // TopLevelObject. It is not looked up through m_project.
                Microsoft.Office.Interop.MSProject.Application application = TopLevelObject.GetApplication();
                Microsoft.Office.Interop.MSProject.Selection active = application.ActiveSelection;
                if (active != null)
                {
                    Microsoft.Office.Interop.MSProject.Tasks selectedTasks = active.Tasks;
                    if (selectedTasks != null)
                    {
                        // The list is created before the loop. An exception during iteration
                        // therefore leaves a partial but non-null list, and that list stays
                        // cached.
                        m_listSelectedTasks = new List<Microsoft.Office.Interop.MSProject.Task>();
                        foreach (Microsoft.Office.Interop.MSProject.Task task in selectedTasks)
                        {
                            if (task != null)
                            {
                                m_listSelectedTasks.Add(task);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TopLevelObject.ShowMessage(e.Message, "Create Selected Task List");
            }
        }
#endregion

#region FIELD LISTS
        public List<FullMonteFieldSpec> GetFullMonteFieldList()
        {
            if (m_listFullMonteFields == null)
            {
                CreateFullMonteFieldList();
            }
            return m_listFullMonteFields;
        }

        /// <summary>
        /// Each user-field kind gets its own letter, and indexes count up within that kind from the
        /// kind's first enum value. Names come from the MSPDataAccess name arrays at the same
        /// index, so each array must have at least as many entries as its COUNT member.
        /// </summary>
        private void CreateFullMonteFieldList()
        {
            m_listFullMonteFields = new List<FullMonteFieldSpec>();

            for (int i = 0; i < (int)MSPDataAccess.DateFields.DATEFIELD_COUNT; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('D', i, MSPDataAccess.DateUserFieldNames[i]));
            }
            for (int i = 0; i < (int)MSPDataAccess.DurationFields.DURNFIELD_COUNT; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('U', i, MSPDataAccess.DurationUserFieldNames[i]));
            }
            for (int i = 0; i < (int)MSPDataAccess.NumericFields.NUMFIELD_COUNT; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('N', i, MSPDataAccess.NumericUserFieldNames[i]));
            }
            for (int i = 0; i < (int)MSPDataAccess.CostFields.COSTFIELD_COUNT; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('C', i, MSPDataAccess.CostUserFieldNames[i]));
            }
            // Text fields below HIST_FIRST are tagged 'T'. Those from HIST_FIRST up to HIST_COUNT
            // are tagged 'G' and keep their TextFields ordinal as the index, so the 'G' numbers do
            // not restart at 0. Text fields from HIST_COUNT upward are not listed.
            for (int i = 0; i < (int)MSPDataAccess.TextFields.HIST_FIRST; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('T', i, MSPDataAccess.TextUserFieldNames[i]));
            }
            for (int i = (int)MSPDataAccess.TextFields.HIST_FIRST; i < (int)MSPDataAccess.TextFields.HIST_COUNT; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('G', i, MSPDataAccess.TextUserFieldNames[i]));
            }
            for (int i = 0; i < (int)MSPDataAccess.InputDataFields.IDF_COUNT; i++)
            {
                m_listFullMonteFields.Add(new FullMonteFieldSpec('S', i, MSPDataAccess.InputDataFieldNames[i]));
            }
            // List.Sort with no comparer uses FullMonteFieldSpec's own comparison, so the final
            // order depends on that type, not on the order in which entries were added.
            m_listFullMonteFields.Sort();
        }

        public List<FullMonteFieldSpec> GetFullMontePercentileFieldList()
        {
            if (m_listFullMontePercentileFields == null)
            {
                CreateFullMontePercentileFieldList();
            }
            return m_listFullMontePercentileFields;
        }

        /// <summary>
        /// Each loop steps an enum value from its starting member up to its PERC_COUNT member,
        /// exclusive. The enum ordinal is used both as the spec index and as the index into the
        /// matching name array.
        /// </summary>
        private void CreateFullMontePercentileFieldList()
        {
            m_listFullMontePercentileFields = new List<FullMonteFieldSpec>();
            for (MSPDataAccess.PercentileDateFields e = MSPDataAccess.PercentileDateFields.PERC_ES;
                    e < MSPDataAccess.PercentileDateFields.PERC_COUNT; e++)
            {
                m_listFullMontePercentileFields.Add(new FullMonteFieldSpec('P', (int)e,
                        MSPDataAccess.PercentileDateUserFieldNames[(int)e]));
            }
            for (MSPDataAccess.PercentileDurationFields e = MSPDataAccess.PercentileDurationFields.PERC_FF;
                    e < MSPDataAccess.PercentileDurationFields.PERC_COUNT; e++)
            {
                m_listFullMontePercentileFields.Add(new FullMonteFieldSpec('Q', (int)e,
                        MSPDataAccess.PercentileDurationUserFieldNames[(int)e]));
            }
            for (MSPDataAccess.PercentileCostFields e = MSPDataAccess.PercentileCostFields.PERC_COST;
                    e < MSPDataAccess.PercentileCostFields.PERC_COUNT; e++)
            {
                m_listFullMontePercentileFields.Add(new FullMonteFieldSpec('R', (int)e,
                        MSPDataAccess.PercentileCostUserFieldNames[(int)e]));
            }
            // As with the full field list, the order comes from FullMonteFieldSpec's comparison.
            m_listFullMontePercentileFields.Sort();
        }

        public List<MSPFieldSpec> GetMSPFieldList()
        {
            if (m_listMSPFields == null)
            {
                CreateMSPFieldList();
            }
            return m_listMSPFields;
        }

        /// <summary>
        /// Indexes 0 to 44 are handed out in the order the fields are added; the last entry,
        /// Deadline, takes 44 without incrementing. These indexes are what the "M" strings parsed
        /// by GetMSPFieldSpec(string) refer to, so inserting a field in the middle renumbers every
        /// field after it. Type letters used: 'N' number, 'T' text, 'D' date, 'U' duration, 'C'
        /// cost, 'E' enumerated or yes/no.
        /// </summary>
        private void CreateMSPFieldList()
        {
            m_listMSPFields = new List<MSPFieldSpec>();
            int iIndex = 0;
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskID, "ID", 'N', iIndex++));       // int
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskUniqueID, "Unique ID", 'N', iIndex++));    // int
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskName, "Name", 'T', iIndex++));   // string
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskEarlyStart, "Early Start", 'D', iIndex++));        // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskEarlyFinish, "Early Finish", 'D', iIndex++));       // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskLateStart, "Late Start", 'D', iIndex++));     // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskLateFinish, "Late Finish", 'D', iIndex++));    // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskTotalSlack, "Total Slack", 'U', iIndex++));    // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskFreeSlack, "Free Slack", 'U', iIndex++));   // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskDuration, "Duration", 'U', iIndex++));    // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskRemainingDuration, "Remaining Duration", 'U', iIndex++));  // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskPercentComplete, "Percent Complete", 'N', iIndex++));  // int
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskStatus, "Status", 'E', iIndex++));  // PjStatus
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskActualStart, "Actual Start", 'D', iIndex++));     // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskActualFinish, "Actual Finish", 'D', iIndex++));    // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskActualDuration, "Actual Duration", 'U', iIndex++));  // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskCost, "Cost", 'C', iIndex++));     // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskActualCost, "Actual Cost", 'C', iIndex++));    // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskRemainingCost, "Remaining Cost", 'C', iIndex++));  // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskBudgetCost, "Budget Cost", 'C', iIndex++));  // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskConstraintType, "Constraint Type", 'E', iIndex++));  // PjConstraint
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskConstraintDate, "Constraint Date", 'D', iIndex++));    // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskPredecessors, "Predecessors (ID)", 'T', iIndex++));    // string (list of IDs)
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskSuccessors, "Successors (ID)", 'T', iIndex++));  // string (list of IDs)
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskResume, "Resume", 'D', iIndex++));    // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskBaselineStart, "Baseline Start", 'D', iIndex++));     // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskBaselineFinish, "Baseline Finish", 'D', iIndex++));    // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskBaselineDuration, "Baseline Duration", 'U', iIndex++));  // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskBaselineCost, "Baseline Cost", 'C', iIndex++));  // double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskCalendar, "Calendar", 'T', iIndex++));  // string
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskSummary, "Summary", 'E', iIndex++));  // boolean (yes, no)
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskMilestone, "Milestone", 'E', iIndex++));    // boolean (yes, no)
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskParentTask, "Parent ID", 'N', iIndex++));    // string
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskOutlineLevel, "Outline Level", 'N', iIndex++));  // int
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskFinishVariance, "Finish Variance", 'U', iIndex++));// double
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskWBS, "WBS", 'T', iIndex++));    // string
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskCritical, "Critical", 'E', iIndex++));   // boolean (yes, no)
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskSubproject, "Subproject", 'T', iIndex++));   // string
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskProject, "Project", 'T', iIndex++));    // string
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskExternalTask, "External Task", 'E', iIndex++));    // boolean (y,n)
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskUniquePredecessors, "Predecessors (UID)", 'T', iIndex++));  // string of ID's
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskUniqueSuccessors, "Successors (UID)", 'T', iIndex++));  // string of UIDs
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskStart, "Start", 'D', iIndex++));      // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskFinish, "Finish", 'D', iIndex++));     // DateTime
            m_listMSPFields.Add(new MSPFieldSpec(PjField.pjTaskDeadline, "Deadline", 'D', iIndex));    // DateTime

            // After sorting, list position no longer matches m_nIndex, which is why the index map
            // is built below.
            m_listMSPFields.Sort();

            // Rebuilt on every call to this method. Two specs sharing an index would make Add
            // throw here.
            m_mapMSPFields = new Dictionary<int, MSPFieldSpec>();
            foreach (MSPFieldSpec spec in m_listMSPFields)
            {
                m_mapMSPFields.Add(spec.m_nIndex, spec);
            }
        }

        public List<MSPFieldSpec> GetMSPDateFieldList()
        {
            if (m_listMSPDateFields == null)
            {
                CreateMSPDateFieldList();
            }
            return m_listMSPDateFields;
        }

        /// <summary>
        /// Public and unconditional: calling it directly replaces the cached subset. The subset
        /// keeps the sorted order of the master list.
        /// </summary>
        public void CreateMSPDateFieldList()
        {
            m_listMSPDateFields = new List<MSPFieldSpec>();
            foreach (MSPFieldSpec o in GetMSPFieldList())
            {
                if (o.m_cDataType == 'D')
                {
                    m_listMSPDateFields.Add(o);
                }
            }
        }

        public List<MSPFieldSpec> GetMSPDurationFieldList()
        {
            if (m_listMSPDurationFields == null)
            {
                CreateMSPDurationFieldList();
            }
            return m_listMSPDurationFields;
        }

        /// <summary>
        /// Picks the 'U' specs: Total Slack, Free Slack, Duration, Remaining Duration, Actual
        /// Duration, Baseline Duration and Finish Variance.
        /// </summary>
        public void CreateMSPDurationFieldList()
        {
            m_listMSPDurationFields = new List<MSPFieldSpec>();
            foreach (MSPFieldSpec o in GetMSPFieldList())
            {
                if (o.m_cDataType == 'U')
                {
                    m_listMSPDurationFields.Add(o);
                }
            }
        }

        /// <summary>
        /// Without costs, the cached list itself is returned, so a caller that changes it changes
        /// the cache. With costs, a new list is built on every call, with numeric specs first and
        /// cost specs after, not re-sorted. With the fields listed above that is 5 numeric specs
        /// (ID, Unique ID, Percent Complete, Parent ID, Outline Level) followed by 5 cost specs, 10
        /// entries in all.
        /// </summary>
        public List<MSPFieldSpec> GetMSPNumericFieldList(bool p_bIncludeCost)
        {
            if (m_listMSPNumericFields == null)
            {
                CreateMSPNumericFieldList();
            }
            if (!p_bIncludeCost)
            {
                return m_listMSPNumericFields;
            }
            if (m_listMSPCostFields == null)
            {
                CreateMSPCostFieldList();
            }

            List<MSPFieldSpec> list = new List<MSPFieldSpec>();
            foreach (MSPFieldSpec spec in m_listMSPNumericFields)
            {
                list.Add(spec);
            }
            foreach (MSPFieldSpec spec in m_listMSPCostFields)
            {
                list.Add(spec);
            }
            return list;
        }

        /// <summary>
        /// Picks the 'N' specs, in master-list order.
        /// </summary>
        public void CreateMSPNumericFieldList()
        {
            m_listMSPNumericFields = new List<MSPFieldSpec>();
            foreach (MSPFieldSpec o in GetMSPFieldList())
            {
                if (o.m_cDataType == 'N')
                {
                    m_listMSPNumericFields.Add(o);
                }
            }
        }

        /// <summary>
        /// Picks the 'C' specs: Cost, Actual Cost, Remaining Cost, Budget Cost and Baseline Cost.
        /// </summary>
        public void CreateMSPCostFieldList()
        {
            m_listMSPCostFields = new List<MSPFieldSpec>();
            foreach (MSPFieldSpec o in GetMSPFieldList())
            {
                if (o.m_cDataType == 'C')
                {
                    m_listMSPCostFields.Add(o);
                }
            }
        }

        /// <summary>
        /// Returns null for an index that was never assigned, such as -1 or 45. When the map is
        /// missing, this builds it by rebuilding the whole master field list as well.
        /// </summary>
        public MSPFieldSpec GetMSPFieldSpec(int p_nIndex)
        {
            if (m_mapMSPFields == null)
            {
                CreateMSPFieldList();
            }
            MSPFieldSpec spec;
            if (m_mapMSPFields.TryGetValue(p_nIndex, out spec))
            {
                return spec;
            }
            return null;
        }

        /// <summary>
        /// Expects "M" followed by a decimal index. "M7" parses to 7 and returns Total Slack, the
        /// eighth field added. "M" alone or "X7" returns null without a message. "Mx" or an index
        /// too large for an int raises an exception, which is caught, shown to the user and turned
        /// into null. A null string throws before the try block.
        /// </summary>
        public MSPFieldSpec GetMSPFieldSpec(string p_s)
        {
            if (p_s.Length < 2 || p_s[0] != 'M')
            {
                return null;
            }
            else
            {
                try
                {
                    int iIndex = int.Parse(p_s.Substring(1));
                    return GetMSPFieldSpec(iIndex);
                }
                catch (Exception e)
                {
                    TopLevelObject.ShowMessage(e.Message, "Get MSP Field Spec");
                    return null;
                }
            }
        }

        #endregion

#region MAIN PATH
        /// <summary>
        /// Built once from the project's outline. Later edits to the outline in Project are not
        /// reflected in the tree this returns.
        /// </summary>
        public MSPTaskHierarchyNode GetMSPTaskHierarchy()
        {
            if (m_MSPTaskHierarchyTopLevelNode == null)
            {
                CreateMSPTaskHierarchy();
            }
            return m_MSPTaskHierarchyTopLevelNode;
        }

        private void CreateMSPTaskHierarchy()
        {
            // The root is built from the project summary task, and the loop then attaches all the
            // other non-null tasks under it.
            m_MSPTaskHierarchyTopLevelNode = new MSPTaskHierarchyNode(m_project.ProjectSummaryTask);
            List<MSPTaskHierarchyNode> listMostRecentNodes = new List<MSPTaskHierarchyNode>();
            listMostRecentNodes.Add(m_MSPTaskHierarchyTopLevelNode);

            // Data structures:
            // listMostRecentNodes[k] == last node created at outline level k in the hierarchy;
            //    index 0 holds the project summary task, which is the top-level node.
            // When a task's level is deeper than any seen so far, it becomes a child of the most recent node
            //    and is appended to the list.
            // Otherwise the list is cut back to the task's level, the task is added under the most recent node
            //    one level up, and it replaces the most recent node at its own level.
            foreach (Microsoft.Office.Interop.MSProject.Task task in m_project.Tasks)
            {
                if (task != null)
                {
                    // The +1 lines levels up with list positions, because position 0 holds the
                    // root. Trace with outline levels A=1, B=2, C=2, D=1: A gives level 2 > count
                    // 1, so A goes under the root and the list is [root, A]. B gives 3 > 2, so it
                    // goes under A: [root, A, B]. C gives 3, which is not above the count of 3, so
                    // it goes under list[1] = A and replaces B.
                    int iLevel = task.OutlineLevel + 1;
                    if (iLevel > listMostRecentNodes.Count)
                    {
                        // New level
                        MSPTaskHierarchyNode node = listMostRecentNodes[listMostRecentNodes.Count - 1].AddNode(task);
                        listMostRecentNodes.Add(node);
                    }
                    else
                    {
                        if (iLevel < listMostRecentNodes.Count)
                        {
                            // Continuing the trace, D gives level 2 against a count of 3, so the
                            // list is cut to [root, A]. D is then added under list[0], the root,
                            // and takes A's slot. This relies on Project's outline order, where a
                            // task is at most one level deeper than the task before it.
                            listMostRecentNodes.RemoveRange(iLevel, listMostRecentNodes.Count - iLevel);
                        }
                        MSPTaskHierarchyNode node = listMostRecentNodes[iLevel - 2].AddNode(task);
                        listMostRecentNodes[iLevel - 1] = node;
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the tree exists, then sorts it using the supplied per-task sort data. The
        /// counter starts at 0 and is passed by ref, so FillSortColumn can carry one running value
        /// across every node it visits when it fills the sort column for the given direction.
        /// </summary>
        public void SortHierarchy(Dictionary<int, TaskSortData> p_map, DataGridViewColumn p_column, ListSortDirection p_direction)
        {
            GetMSPTaskHierarchy();
            m_MSPTaskHierarchyTopLevelNode.Sort(p_map);
            int iSortColumnValue = 0;
            m_MSPTaskHierarchyTopLevelNode.FillSortColumn(p_map, p_column, p_direction, ref iSortColumnValue);
        }
#endregion

    }
}
