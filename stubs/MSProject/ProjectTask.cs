// Stands in for Microsoft Project: a task of the in-memory project, with the fields Project keeps for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using C = Microsoft.Office.Interop.MSProject.PjCustomField;
using F = Microsoft.Office.Interop.MSProject.PjField;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A task (or a blank row) of an in-memory project. Values are what the file held and what
    /// callers wrote: Project's rescheduling is not rebuilt. A task of an inserted project, as a
    /// master project shows it, shares its values and links with the task of the source project.
    /// </summary>
    public class ProjectTask : Task
    {
        // Keys of the values kept that no PjField constant of this object model names.
        internal const int s_nNotes = -1;
        internal const int s_nWork = -2;
        internal const int s_nFixedCost = -3;
        internal const int s_nActive = -4;
        internal const int s_nManual = -5;

        /// <summary>The project whose rows hold this task.</summary>
        internal ProjectDocument m_project;

        /// <summary>For a task of an inserted project shown in the master, the source project's task.</summary>
        internal ProjectTask m_source;

        internal int m_nID;
        internal int m_nUniqueID;
        internal short m_nOutlineLevel;
        internal int m_nUIDOffset;

        /// <summary>True for a blank row: the project's Tasks give null in its place.</summary>
        internal bool m_bBlank;

        internal Dictionary<int, object> m_mapValues;
        internal List<TaskLink> m_listPredecessors;
        internal List<TaskLink> m_listSuccessors;

        internal ProjectTask(ProjectDocument p_project, int p_nUniqueID)
        {
            m_project = p_project;
            m_nUniqueID = p_nUniqueID;
            m_mapValues = new Dictionary<int, object>();
            m_listPredecessors = new List<TaskLink>();
            m_listSuccessors = new List<TaskLink>();
        }

        /// <summary>The task of an inserted project as the master shows it.</summary>
        internal ProjectTask(ProjectDocument p_master, ProjectTask p_source, int p_nUIDOffset, short p_nLevelOffset)
        {
            m_project = p_master;
            m_source = p_source;
            m_nUIDOffset = p_nUIDOffset;
            m_nOutlineLevel = (short)(p_source.m_nOutlineLevel + p_nLevelOffset);
            m_bBlank = p_source.m_bBlank;
            m_mapValues = p_source.m_mapValues;
            m_listPredecessors = p_source.m_listPredecessors;
            m_listSuccessors = p_source.m_listSuccessors;
        }

        /// <summary>The project the task belongs to (its source project for an inserted task).</summary>
        internal ProjectDocument Owner
        {
            get { return m_source != null ? m_source.m_project : m_project; }
        }

        #region Identity and outline

        public int ID
        {
            get { return m_source != null ? m_source.m_nID : m_nID; }
        }

        public int UniqueID
        {
            get { return m_source != null ? m_source.m_nUniqueID + m_nUIDOffset : m_nUniqueID; }
        }

        public string Name
        {
            get { return (string)Get(F.pjTaskName); }
            set { Set(F.pjTaskName, value); }
        }

        public short OutlineLevel
        {
            get { return m_nOutlineLevel; }
            set { m_nOutlineLevel = value; }
        }

        public string WBS
        {
            get
            {
                object o;
                return m_mapValues.TryGetValue((int)F.pjTaskWBS, out o) ? (string)o : m_project.OutlineNumber(this);
            }
        }

        public string Notes
        {
            get { return (string)Get(s_nNotes); }
            set { Set(s_nNotes, value); }
        }

        /// <summary>The parent in the task's own project: an inserted project's top tasks have its summary task.</summary>
        public Task OutlineParent
        {
            get { return m_source != null ? m_source.OutlineParent : m_project.OutlineParent(this); }
        }

        public Tasks OutlineChildren
        {
            get { return new TaskCollection(m_project.OutlineChildren(this)); }
        }

        /// <summary>Shows every task of the outline, which loads the projects inserted in it.</summary>
        public void OutlineShowAllTasks()
        {
            m_project.ExpandSubprojects();
        }

        public dynamic Summary
        {
            get { return m_project.OutlineChildren(this).Count > 0; }
        }

        public dynamic Parent
        {
            get { return Owner; }
        }

        public string Project
        {
            get { return m_source != null ? Owner.FullName : Owner.TaskProjectName; }
        }

        public string Subproject
        {
            get { return (string)Get(F.pjTaskSubproject); }
        }

        public dynamic ExternalTask
        {
            get { return Get(F.pjTaskExternalTask); }
        }

        public void Delete()
        {
            m_project.DeleteTask(this);
        }

        #endregion

        #region Schedule

        /// <summary>
        /// Setting Start or Finish here stores only that date; nothing is rescheduled. In Project,
        /// setting Start moves Finish so the duration stays the same. Setting Finish changes the
        /// duration. Successor tasks move along their links.
        /// </summary>
        public dynamic Start { get { return Get(F.pjTaskStart); } set { Set(F.pjTaskStart, value); } }
        public dynamic Finish { get { return Get(F.pjTaskFinish); } set { Set(F.pjTaskFinish, value); } }
        public dynamic EarlyStart { get { return Get(F.pjTaskEarlyStart); } set { Set(F.pjTaskEarlyStart, value); } }
        public dynamic EarlyFinish { get { return Get(F.pjTaskEarlyFinish); } set { Set(F.pjTaskEarlyFinish, value); } }
        public dynamic LateStart { get { return Get(F.pjTaskLateStart); } }
        public dynamic LateFinish { get { return Get(F.pjTaskLateFinish); } }
        public dynamic ActualStart { get { return Get(F.pjTaskActualStart); } set { Set(F.pjTaskActualStart, value); } }
        public dynamic ActualFinish { get { return Get(F.pjTaskActualFinish); } set { Set(F.pjTaskActualFinish, value); } }
        public dynamic BaselineStart { get { return Get(F.pjTaskBaselineStart); } set { Set(F.pjTaskBaselineStart, value); } }
        public dynamic BaselineFinish { get { return Get(F.pjTaskBaselineFinish); } set { Set(F.pjTaskBaselineFinish, value); } }
        public dynamic Resume { get { return Get(F.pjTaskResume); } }
        public dynamic ConstraintDate { get { return Get(F.pjTaskConstraintDate); } set { Set(F.pjTaskConstraintDate, value); } }
        public dynamic Deadline { get { return Get(F.pjTaskDeadline); } set { Set(F.pjTaskDeadline, value); } }

        /// <summary>
        /// Setting a duration here stores only the duration and leaves Start and Finish as they
        /// were. Project recalculates the finish date from the duration, and through it the dates
        /// of linked successors.
        /// </summary>
        public dynamic Duration { get { return Get(F.pjTaskDuration); } set { Set(F.pjTaskDuration, value); } }
        public dynamic RemainingDuration { get { return Get(F.pjTaskRemainingDuration); } set { Set(F.pjTaskRemainingDuration, value); } }
        public dynamic ActualDuration { get { return Get(F.pjTaskActualDuration); } set { Set(F.pjTaskActualDuration, value); } }
        public dynamic BaselineDuration { get { return Get(F.pjTaskBaselineDuration); } set { Set(F.pjTaskBaselineDuration, value); } }
        public dynamic TotalSlack { get { return Get(F.pjTaskTotalSlack); } set { Set(F.pjTaskTotalSlack, value); } }
        public dynamic FreeSlack { get { return Get(F.pjTaskFreeSlack); } set { Set(F.pjTaskFreeSlack, value); } }
        public dynamic FinishVariance { get { return Get(F.pjTaskFinishVariance); } }

        /// <summary>
        /// The work set here is stored on the task alone; assignments keep their own values. In
        /// Project, changing task work changes the assignments' work, and can change duration or
        /// units depending on the task type.
        /// </summary>
        public dynamic Work
        {
            get
            {
                object o;
                return m_mapValues.TryGetValue(s_nWork, out o) ? ((DurationValue)o).Minutes : 0.0;
            }
            set { m_mapValues[s_nWork] = DurationValue.FromObject(value, PjFormatUnit.pjHours, Owner); }
        }

        /// <summary>Critical as the file held it, otherwise as Project marks it: no slack left and not complete.</summary>
        public dynamic Critical
        {
            // A Critical value read from the file stays the same here after dates, durations or
            // links change. Project recalculates the critical flag whenever the schedule changes.
            // Without a held value, it is derived from whatever TotalSlack and PercentComplete
            // hold at the time.
            get
            {
                object o;
                if (m_mapValues.TryGetValue((int)F.pjTaskCritical, out o))
                {
                    return (bool)o;
                }

                return TotalSlack <= 0 && PercentComplete < 100;
            }
        }

        public dynamic Milestone { get { return Get(F.pjTaskMilestone); } set { Set(F.pjTaskMilestone, value); } }
        public dynamic Active { get { return Get(s_nActive); } set { Set(s_nActive, value); } }
        public dynamic Manual { get { return Get(s_nManual); } set { Set(s_nManual, value); } }

        public dynamic ConstraintType
        {
            get { return (int)Get(F.pjTaskConstraintType); }
            set { Set(F.pjTaskConstraintType, value); }
        }

        public dynamic PercentComplete
        {
            get { return (int)Get(F.pjTaskPercentComplete); }
            // Setting the percent complete stores only the number; ActualStart and ActualFinish
            // stay "NA" unless they are written separately. In Project, entering progress also
            // sets the actual start and, at 100, the actual finish. Actual and remaining duration
            // are derived on reading here, in Get.
            set { Set(F.pjTaskPercentComplete, value); }
        }

        /// <summary>
        /// Complete at 100%; a future task when it starts after the status date (today when the
        /// project has none); late when its progress stops before that date; else on schedule.
        /// </summary>
        public PjStatusType Status
        {
            get
            {
                if (PercentComplete >= 100)
                {
                    return PjStatusType.pjComplete;
                }

                object oStart = Start;
                object oFinish = Finish;
                if (!(oStart is DateTime) || !(oFinish is DateTime))
                {
                    return PjStatusType.pjNoData;
                }

                object oStatus = Owner.StatusDate;
                DateTime dtStatus = oStatus is DateTime ? (DateTime)oStatus : DateTime.Now;
                DateTime dtStart = (DateTime)oStart;
                if (dtStart > dtStatus)
                {
                    return PjStatusType.pjFutureTask;
                }

                object oResume = Resume;
                DateTime dtStop = oResume is DateTime ? (DateTime)oResume
                    : dtStart.AddTicks((long)(((DateTime)oFinish - dtStart).Ticks * (PercentComplete / 100.0)));
                return dtStop < dtStatus ? PjStatusType.pjLate : PjStatusType.pjOnSchedule;
            }
        }

        /// <summary>Name of the task's own calendar, or "None".</summary>
        public string Calendar
        {
            get
            {
                object o;
                return m_mapValues.TryGetValue((int)F.pjTaskCalendar, out o) ? (string)o : "None";
            }
        }

        #endregion

        #region Costs

        public dynamic Cost { get { return Get(F.pjTaskCost); } set { Set(F.pjTaskCost, value); } }
        public dynamic ActualCost { get { return Get(F.pjTaskActualCost); } }
        public dynamic BaselineCost { get { return Get(F.pjTaskBaselineCost); } }
        public dynamic BudgetCost { get { return Get(F.pjTaskBudgetCost); } }
        public dynamic FixedCost { get { return Get(s_nFixedCost); } }

        /// <summary>Remaining cost as the file held it, otherwise cost less actual cost.</summary>
        public dynamic RemainingCost
        {
            get
            {
                object o;
                return m_mapValues.TryGetValue((int)F.pjTaskRemainingCost, out o) ? (double)o : (double)Cost - (double)ActualCost;
            }
        }

        public Assignments Assignments
        {
            get { return new AssignmentCollection(Owner, m_source ?? this); }
        }

        #endregion

        #region Links

        public TaskDependencies TaskDependencies
        {
            get { return new TaskLinkCollection(m_source ?? this); }
        }

        public Tasks PredecessorTasks
        {
            get { return new TaskCollection(m_listPredecessors.ConvertAll(l => l.From)); }
        }

        public Tasks SuccessorTasks
        {
            get { return new TaskCollection(m_listSuccessors.ConvertAll(l => l.To)); }
        }

        /// <summary>
        /// Predecessors and Successors are read-only here, and only UniqueIDPredecessors can be
        /// written. In Project, Predecessors, Successors and UniqueIDSuccessors can all be written
        /// as text lists to link tasks.
        /// </summary>
        public string Predecessors
        {
            get { return TaskLink.ListText(m_listPredecessors, true, false); }
        }

        public string Successors
        {
            get { return TaskLink.ListText(m_listSuccessors, false, false); }
        }

        public string UniqueIDPredecessors
        {
            get { return TaskLink.ListText(m_listPredecessors, true, true); }
            set { TaskLink.SetPredecessors(m_source ?? this, value); }
        }

        public string UniqueIDSuccessors
        {
            get { return TaskLink.ListText(m_listSuccessors, false, true); }
        }

        #endregion

        #region Custom fields

        public string Text1 { get { return (string)Get(C.pjCustomTaskText1); } set { Set(C.pjCustomTaskText1, value); } }
        public string Text2 { get { return (string)Get(C.pjCustomTaskText2); } set { Set(C.pjCustomTaskText2, value); } }
        public string Text3 { get { return (string)Get(C.pjCustomTaskText3); } set { Set(C.pjCustomTaskText3, value); } }
        public string Text4 { get { return (string)Get(C.pjCustomTaskText4); } set { Set(C.pjCustomTaskText4, value); } }
        public string Text5 { get { return (string)Get(C.pjCustomTaskText5); } set { Set(C.pjCustomTaskText5, value); } }
        public string Text6 { get { return (string)Get(C.pjCustomTaskText6); } set { Set(C.pjCustomTaskText6, value); } }
        public string Text7 { get { return (string)Get(C.pjCustomTaskText7); } set { Set(C.pjCustomTaskText7, value); } }
        public string Text8 { get { return (string)Get(C.pjCustomTaskText8); } set { Set(C.pjCustomTaskText8, value); } }
        public string Text9 { get { return (string)Get(C.pjCustomTaskText9); } set { Set(C.pjCustomTaskText9, value); } }
        public string Text10 { get { return (string)Get(C.pjCustomTaskText10); } set { Set(C.pjCustomTaskText10, value); } }
        public string Text11 { get { return (string)Get(C.pjCustomTaskText11); } set { Set(C.pjCustomTaskText11, value); } }
        public string Text12 { get { return (string)Get(C.pjCustomTaskText12); } set { Set(C.pjCustomTaskText12, value); } }
        public string Text13 { get { return (string)Get(C.pjCustomTaskText13); } set { Set(C.pjCustomTaskText13, value); } }
        public string Text14 { get { return (string)Get(C.pjCustomTaskText14); } set { Set(C.pjCustomTaskText14, value); } }
        public string Text15 { get { return (string)Get(C.pjCustomTaskText15); } set { Set(C.pjCustomTaskText15, value); } }
        public string Text16 { get { return (string)Get(C.pjCustomTaskText16); } set { Set(C.pjCustomTaskText16, value); } }
        public string Text17 { get { return (string)Get(C.pjCustomTaskText17); } set { Set(C.pjCustomTaskText17, value); } }
        public string Text18 { get { return (string)Get(C.pjCustomTaskText18); } set { Set(C.pjCustomTaskText18, value); } }
        public string Text19 { get { return (string)Get(C.pjCustomTaskText19); } set { Set(C.pjCustomTaskText19, value); } }
        public string Text20 { get { return (string)Get(C.pjCustomTaskText20); } set { Set(C.pjCustomTaskText20, value); } }
        public string Text21 { get { return (string)Get(C.pjCustomTaskText21); } set { Set(C.pjCustomTaskText21, value); } }
        public string Text22 { get { return (string)Get(C.pjCustomTaskText22); } set { Set(C.pjCustomTaskText22, value); } }
        public string Text23 { get { return (string)Get(C.pjCustomTaskText23); } set { Set(C.pjCustomTaskText23, value); } }
        public string Text24 { get { return (string)Get(C.pjCustomTaskText24); } set { Set(C.pjCustomTaskText24, value); } }
        public string Text25 { get { return (string)Get(C.pjCustomTaskText25); } set { Set(C.pjCustomTaskText25, value); } }
        public string Text26 { get { return (string)Get(C.pjCustomTaskText26); } set { Set(C.pjCustomTaskText26, value); } }
        public string Text27 { get { return (string)Get(C.pjCustomTaskText27); } set { Set(C.pjCustomTaskText27, value); } }
        public string Text28 { get { return (string)Get(C.pjCustomTaskText28); } set { Set(C.pjCustomTaskText28, value); } }
        public string Text29 { get { return (string)Get(C.pjCustomTaskText29); } set { Set(C.pjCustomTaskText29, value); } }
        public string Text30 { get { return (string)Get(C.pjCustomTaskText30); } set { Set(C.pjCustomTaskText30, value); } }

        public double Number1 { get { return (double)Get(C.pjCustomTaskNumber1); } set { Set(C.pjCustomTaskNumber1, value); } }
        public double Number2 { get { return (double)Get(C.pjCustomTaskNumber2); } set { Set(C.pjCustomTaskNumber2, value); } }
        public double Number3 { get { return (double)Get(C.pjCustomTaskNumber3); } set { Set(C.pjCustomTaskNumber3, value); } }
        public double Number4 { get { return (double)Get(C.pjCustomTaskNumber4); } set { Set(C.pjCustomTaskNumber4, value); } }
        public double Number5 { get { return (double)Get(C.pjCustomTaskNumber5); } set { Set(C.pjCustomTaskNumber5, value); } }
        public double Number6 { get { return (double)Get(C.pjCustomTaskNumber6); } set { Set(C.pjCustomTaskNumber6, value); } }
        public double Number7 { get { return (double)Get(C.pjCustomTaskNumber7); } set { Set(C.pjCustomTaskNumber7, value); } }
        public double Number8 { get { return (double)Get(C.pjCustomTaskNumber8); } set { Set(C.pjCustomTaskNumber8, value); } }
        public double Number9 { get { return (double)Get(C.pjCustomTaskNumber9); } set { Set(C.pjCustomTaskNumber9, value); } }
        public double Number10 { get { return (double)Get(C.pjCustomTaskNumber10); } set { Set(C.pjCustomTaskNumber10, value); } }
        public double Number11 { get { return (double)Get(C.pjCustomTaskNumber11); } set { Set(C.pjCustomTaskNumber11, value); } }
        public double Number12 { get { return (double)Get(C.pjCustomTaskNumber12); } set { Set(C.pjCustomTaskNumber12, value); } }
        public double Number13 { get { return (double)Get(C.pjCustomTaskNumber13); } set { Set(C.pjCustomTaskNumber13, value); } }
        public double Number14 { get { return (double)Get(C.pjCustomTaskNumber14); } set { Set(C.pjCustomTaskNumber14, value); } }
        public double Number15 { get { return (double)Get(C.pjCustomTaskNumber15); } set { Set(C.pjCustomTaskNumber15, value); } }
        public double Number16 { get { return (double)Get(C.pjCustomTaskNumber16); } set { Set(C.pjCustomTaskNumber16, value); } }
        public double Number17 { get { return (double)Get(C.pjCustomTaskNumber17); } set { Set(C.pjCustomTaskNumber17, value); } }
        public double Number18 { get { return (double)Get(C.pjCustomTaskNumber18); } set { Set(C.pjCustomTaskNumber18, value); } }
        public double Number19 { get { return (double)Get(C.pjCustomTaskNumber19); } set { Set(C.pjCustomTaskNumber19, value); } }
        public double Number20 { get { return (double)Get(C.pjCustomTaskNumber20); } set { Set(C.pjCustomTaskNumber20, value); } }

        public dynamic Date1 { get { return Get(C.pjCustomTaskDate1); } set { Set(C.pjCustomTaskDate1, value); } }
        public dynamic Date2 { get { return Get(C.pjCustomTaskDate2); } set { Set(C.pjCustomTaskDate2, value); } }
        public dynamic Date3 { get { return Get(C.pjCustomTaskDate3); } set { Set(C.pjCustomTaskDate3, value); } }
        public dynamic Date4 { get { return Get(C.pjCustomTaskDate4); } set { Set(C.pjCustomTaskDate4, value); } }
        public dynamic Date5 { get { return Get(C.pjCustomTaskDate5); } set { Set(C.pjCustomTaskDate5, value); } }
        public dynamic Date6 { get { return Get(C.pjCustomTaskDate6); } set { Set(C.pjCustomTaskDate6, value); } }
        public dynamic Date7 { get { return Get(C.pjCustomTaskDate7); } set { Set(C.pjCustomTaskDate7, value); } }
        public dynamic Date8 { get { return Get(C.pjCustomTaskDate8); } set { Set(C.pjCustomTaskDate8, value); } }
        public dynamic Date9 { get { return Get(C.pjCustomTaskDate9); } set { Set(C.pjCustomTaskDate9, value); } }
        public dynamic Date10 { get { return Get(C.pjCustomTaskDate10); } set { Set(C.pjCustomTaskDate10, value); } }

        public dynamic Start1 { get { return Get(C.pjCustomTaskStart1); } set { Set(C.pjCustomTaskStart1, value); } }
        public dynamic Start2 { get { return Get(C.pjCustomTaskStart2); } set { Set(C.pjCustomTaskStart2, value); } }
        public dynamic Start3 { get { return Get(C.pjCustomTaskStart3); } set { Set(C.pjCustomTaskStart3, value); } }
        public dynamic Start4 { get { return Get(C.pjCustomTaskStart4); } set { Set(C.pjCustomTaskStart4, value); } }
        public dynamic Start5 { get { return Get(C.pjCustomTaskStart5); } set { Set(C.pjCustomTaskStart5, value); } }
        public dynamic Start6 { get { return Get(C.pjCustomTaskStart6); } set { Set(C.pjCustomTaskStart6, value); } }
        public dynamic Start7 { get { return Get(C.pjCustomTaskStart7); } set { Set(C.pjCustomTaskStart7, value); } }
        public dynamic Start8 { get { return Get(C.pjCustomTaskStart8); } set { Set(C.pjCustomTaskStart8, value); } }
        public dynamic Start9 { get { return Get(C.pjCustomTaskStart9); } set { Set(C.pjCustomTaskStart9, value); } }
        public dynamic Start10 { get { return Get(C.pjCustomTaskStart10); } set { Set(C.pjCustomTaskStart10, value); } }

        public dynamic Finish1 { get { return Get(C.pjCustomTaskFinish1); } set { Set(C.pjCustomTaskFinish1, value); } }
        public dynamic Finish2 { get { return Get(C.pjCustomTaskFinish2); } set { Set(C.pjCustomTaskFinish2, value); } }
        public dynamic Finish3 { get { return Get(C.pjCustomTaskFinish3); } set { Set(C.pjCustomTaskFinish3, value); } }
        public dynamic Finish4 { get { return Get(C.pjCustomTaskFinish4); } set { Set(C.pjCustomTaskFinish4, value); } }
        public dynamic Finish5 { get { return Get(C.pjCustomTaskFinish5); } set { Set(C.pjCustomTaskFinish5, value); } }
        public dynamic Finish6 { get { return Get(C.pjCustomTaskFinish6); } set { Set(C.pjCustomTaskFinish6, value); } }
        public dynamic Finish7 { get { return Get(C.pjCustomTaskFinish7); } set { Set(C.pjCustomTaskFinish7, value); } }
        public dynamic Finish8 { get { return Get(C.pjCustomTaskFinish8); } set { Set(C.pjCustomTaskFinish8, value); } }
        public dynamic Finish9 { get { return Get(C.pjCustomTaskFinish9); } set { Set(C.pjCustomTaskFinish9, value); } }
        public dynamic Finish10 { get { return Get(C.pjCustomTaskFinish10); } set { Set(C.pjCustomTaskFinish10, value); } }

        public dynamic Duration1 { get { return Get(C.pjCustomTaskDuration1); } set { Set(C.pjCustomTaskDuration1, value); } }
        public dynamic Duration2 { get { return Get(C.pjCustomTaskDuration2); } set { Set(C.pjCustomTaskDuration2, value); } }
        public dynamic Duration3 { get { return Get(C.pjCustomTaskDuration3); } set { Set(C.pjCustomTaskDuration3, value); } }
        public dynamic Duration4 { get { return Get(C.pjCustomTaskDuration4); } set { Set(C.pjCustomTaskDuration4, value); } }
        public dynamic Duration5 { get { return Get(C.pjCustomTaskDuration5); } set { Set(C.pjCustomTaskDuration5, value); } }
        public dynamic Duration6 { get { return Get(C.pjCustomTaskDuration6); } set { Set(C.pjCustomTaskDuration6, value); } }
        public dynamic Duration7 { get { return Get(C.pjCustomTaskDuration7); } set { Set(C.pjCustomTaskDuration7, value); } }
        public dynamic Duration8 { get { return Get(C.pjCustomTaskDuration8); } set { Set(C.pjCustomTaskDuration8, value); } }
        public dynamic Duration9 { get { return Get(C.pjCustomTaskDuration9); } set { Set(C.pjCustomTaskDuration9, value); } }
        public dynamic Duration10 { get { return Get(C.pjCustomTaskDuration10); } set { Set(C.pjCustomTaskDuration10, value); } }

        public dynamic Cost1 { get { return Get(C.pjCustomTaskCost1); } set { Set(C.pjCustomTaskCost1, value); } }
        public dynamic Cost2 { get { return Get(C.pjCustomTaskCost2); } set { Set(C.pjCustomTaskCost2, value); } }
        public dynamic Cost3 { get { return Get(C.pjCustomTaskCost3); } set { Set(C.pjCustomTaskCost3, value); } }
        public dynamic Cost4 { get { return Get(C.pjCustomTaskCost4); } set { Set(C.pjCustomTaskCost4, value); } }
        public dynamic Cost5 { get { return Get(C.pjCustomTaskCost5); } set { Set(C.pjCustomTaskCost5, value); } }
        public dynamic Cost6 { get { return Get(C.pjCustomTaskCost6); } set { Set(C.pjCustomTaskCost6, value); } }
        public dynamic Cost7 { get { return Get(C.pjCustomTaskCost7); } set { Set(C.pjCustomTaskCost7, value); } }
        public dynamic Cost8 { get { return Get(C.pjCustomTaskCost8); } set { Set(C.pjCustomTaskCost8, value); } }
        public dynamic Cost9 { get { return Get(C.pjCustomTaskCost9); } set { Set(C.pjCustomTaskCost9, value); } }
        public dynamic Cost10 { get { return Get(C.pjCustomTaskCost10); } set { Set(C.pjCustomTaskCost10, value); } }

        public dynamic Flag1 { get { return Get(C.pjCustomTaskFlag1); } set { Set(C.pjCustomTaskFlag1, value); } }
        public dynamic Flag2 { get { return Get(C.pjCustomTaskFlag2); } set { Set(C.pjCustomTaskFlag2, value); } }
        public dynamic Flag3 { get { return Get(C.pjCustomTaskFlag3); } set { Set(C.pjCustomTaskFlag3, value); } }
        public dynamic Flag4 { get { return Get(C.pjCustomTaskFlag4); } set { Set(C.pjCustomTaskFlag4, value); } }
        public dynamic Flag5 { get { return Get(C.pjCustomTaskFlag5); } set { Set(C.pjCustomTaskFlag5, value); } }
        public dynamic Flag6 { get { return Get(C.pjCustomTaskFlag6); } set { Set(C.pjCustomTaskFlag6, value); } }
        public dynamic Flag7 { get { return Get(C.pjCustomTaskFlag7); } set { Set(C.pjCustomTaskFlag7, value); } }
        public dynamic Flag8 { get { return Get(C.pjCustomTaskFlag8); } set { Set(C.pjCustomTaskFlag8, value); } }
        public dynamic Flag9 { get { return Get(C.pjCustomTaskFlag9); } set { Set(C.pjCustomTaskFlag9, value); } }
        public dynamic Flag10 { get { return Get(C.pjCustomTaskFlag10); } set { Set(C.pjCustomTaskFlag10, value); } }
        public dynamic Flag11 { get { return Get(C.pjCustomTaskFlag11); } set { Set(C.pjCustomTaskFlag11, value); } }
        public dynamic Flag12 { get { return Get(C.pjCustomTaskFlag12); } set { Set(C.pjCustomTaskFlag12, value); } }
        public dynamic Flag13 { get { return Get(C.pjCustomTaskFlag13); } set { Set(C.pjCustomTaskFlag13, value); } }
        public dynamic Flag14 { get { return Get(C.pjCustomTaskFlag14); } set { Set(C.pjCustomTaskFlag14, value); } }
        public dynamic Flag15 { get { return Get(C.pjCustomTaskFlag15); } set { Set(C.pjCustomTaskFlag15, value); } }
        public dynamic Flag16 { get { return Get(C.pjCustomTaskFlag16); } set { Set(C.pjCustomTaskFlag16, value); } }
        public dynamic Flag17 { get { return Get(C.pjCustomTaskFlag17); } set { Set(C.pjCustomTaskFlag17, value); } }
        public dynamic Flag18 { get { return Get(C.pjCustomTaskFlag18); } set { Set(C.pjCustomTaskFlag18, value); } }
        public dynamic Flag19 { get { return Get(C.pjCustomTaskFlag19); } set { Set(C.pjCustomTaskFlag19, value); } }
        public dynamic Flag20 { get { return Get(C.pjCustomTaskFlag20); } set { Set(C.pjCustomTaskFlag20, value); } }

        #endregion

        #region Values by field

        /// <summary>The field's value as the object model gives it; "NA" for a date that is not set.</summary>
        internal object Get(int p_nField)
        {
            object o;
            bool bHeld = m_mapValues.TryGetValue(p_nField, out o);
            switch (KindOf(p_nField))
            {
                case TaskField.Kind.Text:
                    return bHeld ? (string)o : string.Empty;
                case TaskField.Kind.Number:
                case TaskField.Kind.Cost:
                    return bHeld ? (double)o : 0.0;
                case TaskField.Kind.Flag:
                    return bHeld ? (bool)o : (p_nField == s_nActive);
                case TaskField.Kind.Duration:
                    if (bHeld)
                    {
                        return ((DurationValue)o).WholeMinutes;
                    }

                    // Unless the file held them, actual and remaining duration split the duration
                    // by the percent complete, as Project keeps them.
                    switch ((F)p_nField)
                    {
                        case F.pjTaskActualDuration:
                            return (int)Get(F.pjTaskDuration) * (int)PercentComplete / 100;
                        case F.pjTaskRemainingDuration:
                            return (int)Get(F.pjTaskDuration) - (int)Get(F.pjTaskActualDuration);
                    }

                    return 0;
                case TaskField.Kind.Date:
                    if (bHeld)
                    {
                        return (DateTime)o;
                    }

                    // Unless the file held them, early and late dates are the task's own dates.
                    switch ((F)p_nField)
                    {
                        // Without held values, early and late dates simply repeat the task's own
                        // start and finish, so every task looks as if it has no slack between
                        // them. Project works these dates out from the links, constraints and
                        // project finish date.
                        case F.pjTaskEarlyStart:
                        case F.pjTaskLateStart:
                            return Get(F.pjTaskStart);
                        case F.pjTaskEarlyFinish:
                        case F.pjTaskLateFinish:
                            return Get(F.pjTaskFinish);
                    }

                    return MSProjectApplication.NotAvailable;
            }

            return bHeld ? o : 0;
        }

        internal object Get(F p_eField)
        {
            return Get((int)p_eField);
        }

        internal object Get(C p_eField)
        {
            return Get((int)p_eField);
        }

        /// <summary>
        /// Writes the field from a value or text as Project takes it: "NA" or "" clears a date, text
        /// or minutes set a duration. A custom field with a formula or value list refuses writes.
        /// </summary>
        internal void Set(int p_nField, object p_value)
        {
            Owner.CheckFieldWritable(p_nField);
            switch (KindOf(p_nField))
            {
                case TaskField.Kind.Text:
                    m_mapValues[p_nField] = p_value == null ? string.Empty : p_value.ToString();
                    break;
                case TaskField.Kind.Number:
                case TaskField.Kind.Cost:
                    m_mapValues[p_nField] = Convert.ToDouble(p_value, CultureInfo.CurrentCulture);
                    break;
                case TaskField.Kind.Flag:
                    m_mapValues[p_nField] = Convert.ToBoolean(p_value, CultureInfo.CurrentCulture);
                    break;
                case TaskField.Kind.Duration:
                    // Minutes keep the field's unit; slack, variance and progress take the duration's.
                    object o;
                    PjFormatUnit eUnits = m_mapValues.TryGetValue(p_nField, out o) ? ((DurationValue)o).Units
                        : GetDuration(TaskField.IsCustom(p_nField) ? p_nField : (int)F.pjTaskDuration).Units;
                    m_mapValues[p_nField] = DurationValue.FromObject(p_value, eUnits, Owner);
                    break;
                case TaskField.Kind.Date:
                    if (IsNotAvailable(p_value))
                    {
                        m_mapValues.Remove(p_nField);
                    }
                    else
                    {
                        m_mapValues[p_nField] = Convert.ToDateTime(p_value, CultureInfo.CurrentCulture);
                    }

                    break;
                default:
                    m_mapValues[p_nField] = Convert.ToInt32(p_value, CultureInfo.CurrentCulture);
                    break;
            }
        }

        internal void Set(F p_eField, object p_value)
        {
            Set((int)p_eField, p_value);
        }

        internal void Set(C p_eField, object p_value)
        {
            Set((int)p_eField, p_value);
        }

        /// <summary>The duration held in a field, with the unit it shows in.</summary>
        internal DurationValue GetDuration(int p_nField)
        {
            object o;
            if (m_mapValues.TryGetValue(p_nField, out o))
            {
                return (DurationValue)o;
            }

            return new DurationValue(0, (PjFormatUnit)(int)Owner.DefaultDurationUnits);
        }

        private static TaskField.Kind KindOf(int p_nField)
        {
            switch (p_nField)
            {
                case (int)F.pjTaskName:
                case (int)F.pjTaskWBS:
                case (int)F.pjTaskSubproject:
                case s_nNotes:
                    return TaskField.Kind.Text;
                case (int)F.pjTaskMilestone:
                case (int)F.pjTaskCritical:
                case (int)F.pjTaskExternalTask:
                case s_nActive:
                case s_nManual:
                    return TaskField.Kind.Flag;
                case s_nFixedCost:
                    return TaskField.Kind.Cost;
            }

            return TaskField.Get(p_nField).ValueKind;
        }

        private static bool IsNotAvailable(object p_value)
        {
            string s = p_value as string;
            return p_value == null || (s != null && (s.Trim().Length == 0 || s == MSProjectApplication.NotAvailable));
        }

        /// <summary>The field's text as Project shows it, e.g. "3 days", "NA", "Yes".</summary>
        public string GetField(PjField p_eField)
        {
            int nField = (int)p_eField;
            if (p_eField == F.pjTaskCalendar)
            {
                return Calendar;
            }

            object oValue = Get(nField);
            switch (TaskField.Get(nField).ValueKind)
            {
                case TaskField.Kind.Flag:
                    return YesNo((bool)oValue);
                case TaskField.Kind.Date:
                    // Dates here always use the current culture's general short date and time
                    // pattern ("g"). Project formats dates by its own date-format option, so the
                    // text can differ from what Project shows for the same field.
                    return oValue is DateTime ? ((DateTime)oValue).ToString("g", CultureInfo.CurrentCulture) : (string)oValue;
                case TaskField.Kind.Duration:
                    DurationValue duration = GetDuration(nField);
                    // Slack and variance show in the unit of the task's duration.
                    if (!m_mapValues.ContainsKey(nField) && !TaskField.IsCustom(nField))
                    {
                        duration.Units = GetDuration((int)F.pjTaskDuration).Units;
                    }

                    return duration.Format(Owner);
            }

            return Convert.ToString(oValue, CultureInfo.CurrentCulture);
        }

        /// <summary>Writes the field from text as typed into Project.</summary>
        public void SetField(PjField p_eField, string p_sValue)
        {
            Set((int)p_eField, p_sValue);
        }

        private static string YesNo(bool p_b)
        {
            return p_b ? "Yes" : "No";
        }

        #endregion
    }
}
