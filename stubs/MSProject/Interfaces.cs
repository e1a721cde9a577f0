// Stands in for Microsoft Project: the interfaces and enums of its object model that the add-in calls.
using System;
using MSP = Microsoft.Office.Interop.MSProject;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// Only _MSProject's members are inherited here, so this stub raises none of the application
    /// events that Project's Application exposes.
    /// </summary>
    public interface Application : _MSProject
    {

    }

    public interface Assignment
    {
        void Delete();
    }

    public interface Assignments : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    public interface Calendar
    {
        MSP.Exceptions Exceptions { get; }

        MSP.Period Period(dynamic FromDate, dynamic ToDate = null);

        MSP.WeekDays WeekDays { get; }

        MSP.WorkWeeks WorkWeeks { get; }
    }

    public interface Calendars
    {
        [System.Runtime.CompilerServices.IndexerName("Item_")]
        MSP.Calendar this[object Index] { get; }
    }

    public interface Cell
    {
        MSP.Task Task { get; }
    }

    public interface Exceptions : System.Collections.IEnumerable
    {

    }

    public interface Period
    {
        MSP.Shift Shift1 { get; }

        MSP.Shift Shift2 { get; }

        MSP.Shift Shift3 { get; }

        MSP.Shift Shift4 { get; }

        MSP.Shift Shift5 { get; }
    }

    /// <summary>
    /// Declares only part of Project's Project object; properties such as Resources are not
    /// present, so code that uses them will not build against this stub.
    /// </summary>
    public interface Project
    {
        void Activate();

        MSP.Calendars BaseCalendars { get; }

        MSP.Calendar Calendar { get; }

        dynamic Company { get; }

        string CurrencySymbol { get; set; }

        MSP.PjPlacement CurrencySymbolPosition { get; }

        string CurrentView { get; }

        MSP.PjUnit DefaultDurationUnits { get; set; }

        string FullName { get; }

        double HoursPerDay { get; }

        double HoursPerWeek { get; }

        double DaysPerMonth { get; }

        dynamic StatusDate { get; set; }

        dynamic ProjectStart { get; set; }

        string Name { get; set; }

        string Path { get; }

        MSP.Task ProjectSummaryTask { get; }

        MSP.PjWeekday StartWeekOn { get; }

        MSP.Subprojects Subprojects { get; }

        MSP.Tasks Tasks { get; }

        MSP.Views Views { get; }
    }

    public interface Projects : System.Collections.IEnumerable
    {
        MSP.Project Add(dynamic displayProjectInfo = null, dynamic template = null, dynamic fileNewDialog = null);

        [System.Runtime.CompilerServices.IndexerName("Item_")]
        MSP.Project this[object Index] { get; }
    }

    public interface Selection
    {
        MSP.Tasks Tasks { get; }
    }

    public interface Shift
    {
        dynamic Finish { get; }

        dynamic Start { get; }
    }

    public interface Subproject
    {
        MSP.Project SourceProject { get; }
    }

    public interface Subprojects : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    /// <summary>
    /// Holds only some of the properties of Project's Task; others that Project offers, such as
    /// ResourceNames, are absent here.
    /// </summary>
    public interface Task
    {
        dynamic Active { get; set; }

        dynamic ActualCost { get; }

        dynamic ActualDuration { get; set; }

        dynamic ActualFinish { get; set; }

        dynamic ActualStart { get; set; }

        MSP.Assignments Assignments { get; }

        dynamic BaselineCost { get; }

        dynamic BaselineDuration { get; set; }

        dynamic BaselineFinish { get; set; }

        dynamic BaselineStart { get; set; }

        dynamic BudgetCost { get; }

        string Calendar { get; }

        dynamic ConstraintDate { get; set; }

        dynamic ConstraintType { get; set; }

        dynamic Cost { get; set; }

        dynamic Cost1 { get; set; }

        dynamic Cost10 { get; set; }

        dynamic Cost2 { get; set; }

        dynamic Cost3 { get; set; }

        dynamic Cost4 { get; set; }

        dynamic Cost5 { get; set; }

        dynamic Cost6 { get; set; }

        dynamic Cost7 { get; set; }

        dynamic Cost8 { get; set; }

        dynamic Cost9 { get; set; }

        dynamic Critical { get; }

        dynamic Date1 { get; set; }

        dynamic Date10 { get; set; }

        dynamic Date2 { get; set; }

        dynamic Date3 { get; set; }

        dynamic Date4 { get; set; }

        dynamic Date5 { get; set; }

        dynamic Date6 { get; set; }

        dynamic Date7 { get; set; }

        dynamic Date8 { get; set; }

        dynamic Date9 { get; set; }

        dynamic Deadline { get; set; }

        void Delete();

        dynamic Duration { get; set; }

        dynamic Duration1 { get; set; }

        dynamic Duration10 { get; set; }

        dynamic Duration2 { get; set; }

        dynamic Duration3 { get; set; }

        dynamic Duration4 { get; set; }

        dynamic Duration5 { get; set; }

        dynamic Duration6 { get; set; }

        dynamic Duration7 { get; set; }

        dynamic Duration8 { get; set; }

        dynamic Duration9 { get; set; }

        dynamic EarlyFinish { get; }

        dynamic EarlyStart { get; }

        dynamic ExternalTask { get; }

        dynamic Finish { get; set; }

        dynamic Finish1 { get; set; }

        dynamic Finish10 { get; set; }

        dynamic Finish2 { get; set; }

        dynamic Finish3 { get; set; }

        dynamic Finish4 { get; set; }

        dynamic Finish5 { get; set; }

        dynamic Finish6 { get; set; }

        dynamic Finish7 { get; set; }

        dynamic Finish8 { get; set; }

        dynamic Finish9 { get; set; }

        dynamic FinishVariance { get; }

        dynamic FixedCost { get; }

        dynamic Flag1 { get; set; }

        dynamic Flag10 { get; set; }

        dynamic Flag11 { get; set; }

        dynamic Flag12 { get; set; }

        dynamic Flag13 { get; set; }

        dynamic Flag14 { get; set; }

        dynamic Flag15 { get; set; }

        dynamic Flag16 { get; set; }

        dynamic Flag17 { get; set; }

        dynamic Flag18 { get; set; }

        dynamic Flag19 { get; set; }

        dynamic Flag2 { get; set; }

        dynamic Flag20 { get; set; }

        dynamic Flag3 { get; set; }

        dynamic Flag4 { get; set; }

        dynamic Flag5 { get; set; }

        dynamic Flag6 { get; set; }

        dynamic Flag7 { get; set; }

        dynamic Flag8 { get; set; }

        dynamic Flag9 { get; set; }

        dynamic FreeSlack { get; }

        string GetField(MSP.PjField fieldID);

        int ID { get; }

        dynamic LateFinish { get; }

        dynamic LateStart { get; }

        dynamic Manual { get; set; }

        dynamic Milestone { get; set; }

        string Name { get; set; }

        string Notes { get; set; }

        double Number1 { get; set; }

        double Number10 { get; set; }

        double Number11 { get; set; }

        double Number12 { get; set; }

        double Number13 { get; set; }

        double Number14 { get; set; }

        double Number15 { get; set; }

        double Number16 { get; set; }

        double Number17 { get; set; }

        double Number18 { get; set; }

        double Number19 { get; set; }

        double Number2 { get; set; }

        double Number20 { get; set; }

        double Number3 { get; set; }

        double Number4 { get; set; }

        double Number5 { get; set; }

        double Number6 { get; set; }

        double Number7 { get; set; }

        double Number8 { get; set; }

        double Number9 { get; set; }

        MSP.Tasks OutlineChildren { get; }

        short OutlineLevel { get; set; }

        MSP.Task OutlineParent { get; }

        void OutlineShowAllTasks();

        dynamic Parent { get; }

        dynamic PercentComplete { get; set; }

        MSP.Tasks PredecessorTasks { get; }

        string Predecessors { get; }

        string Project { get; }

        dynamic RemainingCost { get; }

        dynamic RemainingDuration { get; set; }

        dynamic Resume { get; }

        void SetField(MSP.PjField fieldID, string value);

        dynamic Start { get; set; }

        dynamic Start1 { get; set; }

        dynamic Start10 { get; set; }

        dynamic Start2 { get; set; }

        dynamic Start3 { get; set; }

        dynamic Start4 { get; set; }

        dynamic Start5 { get; set; }

        dynamic Start6 { get; set; }

        dynamic Start7 { get; set; }

        dynamic Start8 { get; set; }

        dynamic Start9 { get; set; }

        MSP.PjStatusType Status { get; }

        string Subproject { get; }

        MSP.Tasks SuccessorTasks { get; }

        string Successors { get; }

        dynamic Summary { get; }

        MSP.TaskDependencies TaskDependencies { get; }

        string Text1 { get; set; }

        string Text10 { get; set; }

        string Text11 { get; set; }

        string Text12 { get; set; }

        string Text13 { get; set; }

        string Text14 { get; set; }

        string Text15 { get; set; }

        string Text16 { get; set; }

        string Text17 { get; set; }

        string Text18 { get; set; }

        string Text19 { get; set; }

        string Text2 { get; set; }

        string Text20 { get; set; }

        string Text21 { get; set; }

        string Text22 { get; set; }

        string Text23 { get; set; }

        string Text24 { get; set; }

        string Text25 { get; set; }

        string Text26 { get; set; }

        string Text27 { get; set; }

        string Text28 { get; set; }

        string Text29 { get; set; }

        string Text3 { get; set; }

        string Text30 { get; set; }

        string Text4 { get; set; }

        string Text5 { get; set; }

        string Text6 { get; set; }

        string Text7 { get; set; }

        string Text8 { get; set; }

        string Text9 { get; set; }

        dynamic TotalSlack { get; }

        int UniqueID { get; }

        string UniqueIDPredecessors { get; set; }

        string UniqueIDSuccessors { get; }

        string WBS { get; }

        dynamic Work { get; set; }
    }

    public interface TaskDependencies
    {
        MSP.TaskDependency Add(MSP.Task from, dynamic type = null, dynamic lag = null);
    }

    public interface TaskDependency
    {

    }

    public interface Tasks : System.Collections.IEnumerable
    {
        MSP.Task Add(dynamic name = null, dynamic before = null);

        int Count { get; }

        [System.Runtime.CompilerServices.IndexerName("Item_")]
        MSP.Task this[object Index] { get; }

        MSP.Task get_Item(object Index);
    }

    public interface View
    {

    }

    public interface Views
    {
        [System.Runtime.CompilerServices.IndexerName("Item_")]
        MSP.View this[object Index] { get; }
    }

    public interface WeekDay
    {
        short Index { get; }

        MSP.Shift Shift1 { get; }

        MSP.Shift Shift2 { get; }

        MSP.Shift Shift3 { get; }

        MSP.Shift Shift4 { get; }

        MSP.Shift Shift5 { get; }
    }

    public interface WeekDays : System.Collections.IEnumerable
    {

    }

    public interface WorkWeek
    {
        dynamic Finish { get; }

        dynamic Start { get; }

        MSP.WorkWeekDays WeekDays { get; }
    }

    public interface WorkWeekDay
    {
        short Index { get; }

        MSP.Shift Shift1 { get; }

        MSP.Shift Shift2 { get; }

        MSP.Shift Shift3 { get; }

        MSP.Shift Shift4 { get; }

        MSP.Shift Shift5 { get; }
    }

    public interface WorkWeekDays : System.Collections.IEnumerable
    {

    }

    public interface WorkWeeks : System.Collections.IEnumerable
    {

    }

    /// <summary>
    /// Carries only some of Project's application members; commands such as FileSave and FileClose,
    /// which Project provides, are not declared in this stub.
    /// </summary>
    public interface _MSProject
    {
        MSP.Cell ActiveCell { get; }

        MSP.Project ActiveProject { get; }

        MSP.Selection ActiveSelection { get; }

        MSP.PjCalculation Calculation { get; set; }

        string CustomFieldGetName(MSP.PjCustomField fieldID);

        bool CustomFieldPropertiesEx(MSP.PjCustomField fieldID, dynamic attribute = null, dynamic summaryCalc = null, dynamic graphicalIndicators = null, dynamic required = null, dynamic automaticallyRolldownToAssn = null);

        bool CustomFieldRename(MSP.PjCustomField fieldID, dynamic newName = null, dynamic phonetic = null);

        string DurationFormat(dynamic duration, dynamic units = null);

        string FieldConstantToFieldName(MSP.PjField field);

        bool FileOpenEx(dynamic name, dynamic readOnly, dynamic merge, dynamic taskInformation, dynamic table, dynamic sheet, dynamic noAuto, dynamic userID, dynamic databasePassWord, dynamic formatID, dynamic map, dynamic openPool = null, dynamic password = null, dynamic writeResPassword = null, dynamic ignoreReadOnlyRecommended = null, dynamic xMLName = null, dynamic doNotLoadFromEnterprise = null);

        bool FilterApply(dynamic name = null, dynamic highlight = null, dynamic value1 = null, dynamic value2 = null);

        bool FilterClear();

        bool FilterEdit(string name, bool taskFilter, dynamic create = null, dynamic overwriteExisting = null, dynamic parenthesis = null, dynamic newName = null, dynamic fieldName = null, dynamic newFieldName = null, dynamic test = null, dynamic value = null, dynamic operation = null, dynamic showInMenu = null, dynamic showSummaryTasks = null);

        MSP.Projects Projects { get; }

        bool ScreenUpdating { get; set; }

        string Version { get; }
    }

    public enum PjCalculation
    {
        pjAutomatic = -1,
        pjManual = 0,
    }

    public enum PjConstraint
    {
        pjASAP = 0,
        pjALAP = 1,
        pjMSO = 2,
        pjMFO = 3,
        pjSNET = 4,
        pjSNLT = 5,
        pjFNET = 6,
        pjFNLT = 7,
    }

    /// <summary>
    /// Lists only some of Project's custom field constants, all of them task fields; Project's enum
    /// also covers resource custom fields and the other outline codes, which have no name here.
    /// </summary>
    public enum PjCustomField
    {
        pjCustomTaskText1 = 188743731,
        pjCustomTaskStart1 = 188743732,
        pjCustomTaskFinish1 = 188743733,
        pjCustomTaskText2 = 188743734,
        pjCustomTaskStart2 = 188743735,
        pjCustomTaskFinish2 = 188743736,
        pjCustomTaskText3 = 188743737,
        pjCustomTaskStart3 = 188743738,
        pjCustomTaskFinish3 = 188743739,
        pjCustomTaskText4 = 188743740,
        pjCustomTaskStart4 = 188743741,
        pjCustomTaskFinish4 = 188743742,
        pjCustomTaskText5 = 188743743,
        pjCustomTaskStart5 = 188743744,
        pjCustomTaskFinish5 = 188743745,
        pjCustomTaskText6 = 188743746,
        pjCustomTaskText7 = 188743747,
        pjCustomTaskText8 = 188743748,
        pjCustomTaskText9 = 188743749,
        pjCustomTaskText10 = 188743750,
        pjCustomTaskFlag1 = 188743752,
        pjCustomTaskFlag2 = 188743753,
        pjCustomTaskFlag3 = 188743754,
        pjCustomTaskFlag4 = 188743755,
        pjCustomTaskFlag5 = 188743756,
        pjCustomTaskFlag6 = 188743757,
        pjCustomTaskFlag7 = 188743758,
        pjCustomTaskFlag8 = 188743759,
        pjCustomTaskFlag9 = 188743760,
        pjCustomTaskFlag10 = 188743761,
        pjCustomTaskNumber1 = 188743767,
        pjCustomTaskNumber2 = 188743768,
        pjCustomTaskNumber3 = 188743769,
        pjCustomTaskNumber4 = 188743770,
        pjCustomTaskNumber5 = 188743771,
        pjCustomTaskDuration1 = 188743783,
        pjCustomTaskDuration2 = 188743784,
        pjCustomTaskDuration3 = 188743785,
        pjCustomTaskCost1 = 188743786,
        pjCustomTaskCost2 = 188743787,
        pjCustomTaskCost3 = 188743788,
        pjCustomTaskCost4 = 188743938,
        pjCustomTaskCost5 = 188743939,
        pjCustomTaskCost6 = 188743940,
        pjCustomTaskCost7 = 188743941,
        pjCustomTaskCost8 = 188743942,
        pjCustomTaskCost9 = 188743943,
        pjCustomTaskCost10 = 188743944,
        pjCustomTaskDate1 = 188743945,
        pjCustomTaskDate2 = 188743946,
        pjCustomTaskDate3 = 188743947,
        pjCustomTaskDate4 = 188743948,
        pjCustomTaskDate5 = 188743949,
        pjCustomTaskDate6 = 188743950,
        pjCustomTaskDate7 = 188743951,
        pjCustomTaskDate8 = 188743952,
        pjCustomTaskDate9 = 188743953,
        pjCustomTaskDate10 = 188743954,
        pjCustomTaskDuration4 = 188743955,
        pjCustomTaskDuration5 = 188743956,
        pjCustomTaskDuration6 = 188743957,
        pjCustomTaskDuration7 = 188743958,
        pjCustomTaskDuration8 = 188743959,
        pjCustomTaskDuration9 = 188743960,
        pjCustomTaskDuration10 = 188743961,
        pjCustomTaskStart6 = 188743962,
        pjCustomTaskFinish6 = 188743963,
        pjCustomTaskStart7 = 188743964,
        pjCustomTaskFinish7 = 188743965,
        pjCustomTaskStart8 = 188743966,
        pjCustomTaskFinish8 = 188743967,
        pjCustomTaskStart9 = 188743968,
        pjCustomTaskFinish9 = 188743969,
        pjCustomTaskStart10 = 188743970,
        pjCustomTaskFinish10 = 188743971,
        pjCustomTaskFlag11 = 188743972,
        pjCustomTaskFlag12 = 188743973,
        pjCustomTaskFlag13 = 188743974,
        pjCustomTaskFlag14 = 188743975,
        pjCustomTaskFlag15 = 188743976,
        pjCustomTaskFlag16 = 188743977,
        pjCustomTaskFlag17 = 188743978,
        pjCustomTaskFlag18 = 188743979,
        pjCustomTaskFlag19 = 188743980,
        pjCustomTaskFlag20 = 188743981,
        pjCustomTaskNumber6 = 188743982,
        pjCustomTaskNumber7 = 188743983,
        pjCustomTaskNumber8 = 188743984,
        pjCustomTaskNumber9 = 188743985,
        pjCustomTaskNumber10 = 188743986,
        pjCustomTaskNumber11 = 188743987,
        pjCustomTaskNumber12 = 188743988,
        pjCustomTaskNumber13 = 188743989,
        pjCustomTaskNumber14 = 188743990,
        pjCustomTaskNumber15 = 188743991,
        pjCustomTaskNumber16 = 188743992,
        pjCustomTaskNumber17 = 188743993,
        pjCustomTaskNumber18 = 188743994,
        pjCustomTaskNumber19 = 188743995,
        pjCustomTaskNumber20 = 188743996,
        pjCustomTaskText11 = 188743997,
        pjCustomTaskText12 = 188743998,
        pjCustomTaskText13 = 188743999,
        pjCustomTaskText14 = 188744000,
        pjCustomTaskText15 = 188744001,
        pjCustomTaskText16 = 188744002,
        pjCustomTaskText17 = 188744003,
        pjCustomTaskText18 = 188744004,
        pjCustomTaskText19 = 188744005,
        pjCustomTaskText20 = 188744006,
        pjCustomTaskText21 = 188744007,
        pjCustomTaskText22 = 188744008,
        pjCustomTaskText23 = 188744009,
        pjCustomTaskText24 = 188744010,
        pjCustomTaskText25 = 188744011,
        pjCustomTaskText26 = 188744012,
        pjCustomTaskText27 = 188744013,
        pjCustomTaskText28 = 188744014,
        pjCustomTaskText29 = 188744015,
        pjCustomTaskText30 = 188744016,
        pjCustomTaskOutlineCode10 = 188744114,
    }

    /// <summary>
    /// Only some of Project's PjField constants are declared; any task or resource field missing
    /// from this list cannot be named through this stub, although Project defines it.
    /// </summary>
    public enum PjField
    {
        pjTaskCost = 188743685,
        pjTaskBaselineCost = 188743686,
        pjTaskActualCost = 188743687,
        pjTaskRemainingCost = 188743690,
        pjTaskName = 188743694,
        pjTaskWBS = 188743696,
        pjTaskConstraintType = 188743697,
        pjTaskConstraintDate = 188743698,
        pjTaskCritical = 188743699,
        pjTaskFreeSlack = 188743701,
        pjTaskTotalSlack = 188743702,
        pjTaskID = 188743703,
        pjTaskMilestone = 188743704,
        pjTaskSubproject = 188743706,
        pjTaskBaselineDuration = 188743707,
        pjTaskActualDuration = 188743708,
        pjTaskDuration = 188743709,
        pjTaskRemainingDuration = 188743711,
        pjTaskPercentComplete = 188743712,
        pjTaskStart = 188743715,
        pjTaskFinish = 188743716,
        pjTaskEarlyStart = 188743717,
        pjTaskEarlyFinish = 188743718,
        pjTaskLateStart = 188743719,
        pjTaskLateFinish = 188743720,
        pjTaskActualStart = 188743721,
        pjTaskActualFinish = 188743722,
        pjTaskBaselineStart = 188743723,
        pjTaskBaselineFinish = 188743724,
        pjTaskFinishVariance = 188743726,
        pjTaskPredecessors = 188743727,
        pjTaskSuccessors = 188743728,
        pjTaskFlag1 = 188743752,
        pjTaskFlag2 = 188743753,
        pjTaskFlag3 = 188743754,
        pjTaskFlag4 = 188743755,
        pjTaskFlag5 = 188743756,
        pjTaskFlag6 = 188743757,
        pjTaskFlag7 = 188743758,
        pjTaskFlag8 = 188743759,
        pjTaskFlag9 = 188743760,
        pjTaskFlag10 = 188743761,
        pjTaskProject = 188743764,
        pjTaskOutlineLevel = 188743765,
        pjTaskUniqueID = 188743766,
        pjTaskSummary = 188743772,
        pjTaskUniquePredecessors = 188743775,
        pjTaskUniqueSuccessors = 188743776,
        pjTaskResume = 188743779,
        pjTaskDuration1 = 188743783,
        pjTaskDuration2 = 188743784,
        pjTaskDuration3 = 188743785,
        pjTaskParentTask = 188743815,
        pjTaskExternalTask = 188743912,
        pjTaskDuration4 = 188743955,
        pjTaskDuration5 = 188743956,
        pjTaskDuration6 = 188743957,
        pjTaskDuration7 = 188743958,
        pjTaskDuration8 = 188743959,
        pjTaskDuration9 = 188743960,
        pjTaskDuration10 = 188743961,
        pjTaskFlag11 = 188743972,
        pjTaskFlag12 = 188743973,
        pjTaskFlag13 = 188743974,
        pjTaskFlag14 = 188743975,
        pjTaskFlag15 = 188743976,
        pjTaskFlag16 = 188743977,
        pjTaskFlag17 = 188743978,
        pjTaskFlag18 = 188743979,
        pjTaskFlag19 = 188743980,
        pjTaskFlag20 = 188743981,
        pjTaskCalendar = 188744082,
        pjTaskDeadline = 188744117,
        pjTaskStatus = 188744223,
        pjTaskBudgetCost = 188744852,
    }

    public enum PjFormatUnit
    {
        pjMinutes = 3,
        pjElapsedMinutes = 4,
        pjHours = 5,
        pjElapsedHours = 6,
        pjDays = 7,
        pjElapsedDays = 8,
        pjWeeks = 9,
        pjElapsedWeeks = 10,
        pjMonths = 11,
        pjElapsedMonths = 12,
        pjMinutesEstimated = 35,
        pjElapsedMinutesEstimated = 36,
        pjHoursEstimated = 37,
        pjElapsedHoursEstimated = 38,
        pjDaysEstimated = 39,
        pjElapsedDaysEstimated = 40,
        pjWeeksEstimated = 41,
        pjElapsedWeeksEstimated = 42,
        pjMonthsEstimated = 43,
        pjElapsedMonthsEstimated = 44,
    }

    public enum PjPlacement
    {
        pjBefore = 0,
        pjAfter = 1,
        pjBeforeWithSpace = 2,
        pjAfterWithSpace = 3,
    }

    /// <summary>
    /// Only pjPromptPool is declared; Project's PjPoolOpen also has values for opening a resource
    /// pool read-only, read-write, together with its sharers, or not at all.
    /// </summary>
    public enum PjPoolOpen
    {
        pjPromptPool = 0,
    }

    public enum PjStatusType
    {
        pjComplete = 0,
        pjOnSchedule = 1,
        pjLate = 2,
        pjFutureTask = 3,
        pjNoData = 4,
    }

    /// <summary>
    /// Only pjCalcNone is declared; Project's PjSummaryCalc also lists the rollup calculations for
    /// summary rows, which this stub does not offer.
    /// </summary>
    public enum PjSummaryCalc
    {
        pjCalcNone = 10,
    }

    public enum PjTaskLinkType
    {
        pjFinishToFinish = 0,
        pjFinishToStart = 1,
        pjStartToFinish = 2,
        pjStartToStart = 3,
    }

    public enum PjUnit
    {
        pjMinute = 3,
        pjHour = 5,
        pjDay = 7,
        pjWeek = 9,
        pjMonthUnit = 11,
    }

    public enum PjWeekday
    {
        pjSunday = 1,
        pjMonday = 2,
        pjTuesday = 3,
        pjWednesday = 4,
        pjThursday = 5,
        pjFriday = 6,
        pjSaturday = 7,
    }
}
