// Stands in for Microsoft Project: reading and saving a project in Microsoft Project's XML format (MSPDI).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using F = Microsoft.Office.Interop.MSProject.PjField;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// Microsoft Project XML: the project header, custom field definitions, calendars, tasks with
    /// their links and custom field values, resources and assignments. Dates are written as
    /// "2024-01-08T08:00:00", durations as "PT8H0M0S", costs in hundredths, slack and link lag in
    /// tenths of minutes, variances in thousandths of minutes.
    /// </summary>
    internal static class MspdiFile
    {
        private const string s_sNamespace = "http://schemas.microsoft.com/project";

        // Task elements held as field values, in the order the schema gives them, with how each is
        // written: D date, U duration, W work, S slack, V variance, C cost, B flag, I number, T text.
        private static readonly Tuple<string, int, char>[] s_aTaskElements =
        {
            Tuple.Create("Name", (int)F.pjTaskName, 'T'),
            Tuple.Create("WBS", (int)F.pjTaskWBS, 'T'),
            Tuple.Create("Start", (int)F.pjTaskStart, 'D'),
            Tuple.Create("Finish", (int)F.pjTaskFinish, 'D'),
            Tuple.Create("Duration", (int)F.pjTaskDuration, 'U'),
            Tuple.Create("Work", ProjectTask.s_nWork, 'W'),
            Tuple.Create("Resume", (int)F.pjTaskResume, 'D'),
            Tuple.Create("Milestone", (int)F.pjTaskMilestone, 'B'),
            Tuple.Create("Critical", (int)F.pjTaskCritical, 'B'),
            Tuple.Create("ExternalTask", (int)F.pjTaskExternalTask, 'B'),
            Tuple.Create("EarlyStart", (int)F.pjTaskEarlyStart, 'D'),
            Tuple.Create("EarlyFinish", (int)F.pjTaskEarlyFinish, 'D'),
            Tuple.Create("LateStart", (int)F.pjTaskLateStart, 'D'),
            Tuple.Create("LateFinish", (int)F.pjTaskLateFinish, 'D'),
            Tuple.Create("FinishVariance", (int)F.pjTaskFinishVariance, 'V'),
            Tuple.Create("FreeSlack", (int)F.pjTaskFreeSlack, 'S'),
            Tuple.Create("TotalSlack", (int)F.pjTaskTotalSlack, 'S'),
            Tuple.Create("FixedCost", ProjectTask.s_nFixedCost, 'C'),
            Tuple.Create("PercentComplete", (int)F.pjTaskPercentComplete, 'I'),
            Tuple.Create("Cost", (int)F.pjTaskCost, 'C'),
            Tuple.Create("ActualStart", (int)F.pjTaskActualStart, 'D'),
            Tuple.Create("ActualFinish", (int)F.pjTaskActualFinish, 'D'),
            Tuple.Create("ActualDuration", (int)F.pjTaskActualDuration, 'U'),
            Tuple.Create("ActualCost", (int)F.pjTaskActualCost, 'C'),
            Tuple.Create("RemainingDuration", (int)F.pjTaskRemainingDuration, 'U'),
            Tuple.Create("RemainingCost", (int)F.pjTaskRemainingCost, 'C'),
            Tuple.Create("ConstraintType", (int)F.pjTaskConstraintType, 'I'),
            Tuple.Create("ConstraintDate", (int)F.pjTaskConstraintDate, 'D'),
            Tuple.Create("Deadline", (int)F.pjTaskDeadline, 'D'),
            Tuple.Create("Notes", ProjectTask.s_nNotes, 'T'),
            Tuple.Create("Active", ProjectTask.s_nActive, 'B'),
            Tuple.Create("Manual", ProjectTask.s_nManual, 'B'),
        };

        // Baseline 0 elements.
        private static readonly Tuple<string, int, char>[] s_aBaselineElements =
        {
            Tuple.Create("Start", (int)F.pjTaskBaselineStart, 'D'),
            Tuple.Create("Finish", (int)F.pjTaskBaselineFinish, 'D'),
            Tuple.Create("Duration", (int)F.pjTaskBaselineDuration, 'U'),
            Tuple.Create("Cost", (int)F.pjTaskBaselineCost, 'C'),
        };

        #region Reading

        public static ProjectDocument Read(MSProjectApplication p_app, string p_sPath)
        {
            // The file is parsed as XML whatever its name, so a binary .mpp file makes
            // XDocument.Load throw here, unlike Microsoft Project, which opens .mpp files
            // natively.
            XElement root = XDocument.Load(p_sPath).Root;
            XNamespace ns = root.Name.Namespace;
            var project = new ProjectDocument(p_app, System.IO.Path.GetFileName(p_sPath));
            project.FullName = System.IO.Path.GetFullPath(p_sPath);
            project.Path = System.IO.Path.GetDirectoryName(project.FullName);
            project.Company = Text(root, ns, "Company") ?? string.Empty;
            project.MinutesPerDay = Number(root, ns, "MinutesPerDay") ?? project.MinutesPerDay;
            project.MinutesPerWeek = Number(root, ns, "MinutesPerWeek") ?? project.MinutesPerWeek;
            project.DaysPerMonth = Number(root, ns, "DaysPerMonth") ?? project.DaysPerMonth;
            project.CurrencySymbol = Text(root, ns, "CurrencySymbol") ?? project.CurrencySymbol;
            project.CurrencySymbolPosition = (PjPlacement)(int)(Number(root, ns, "CurrencySymbolPosition") ?? (int)project.CurrencySymbolPosition);
            double? dUnits = Number(root, ns, "DurationFormat");
            if (dUnits.HasValue)
            {
                // Elapsed and estimated units enter as their plain unit.
                int nUnits = (int)DurationValue.BaseUnit((PjFormatUnit)(int)dUnits.Value);
                nUnits -= (nUnits % 2 == 0) ? 1 : 0;
                project.DefaultDurationUnits = (nUnits >= 3 && nUnits <= 11) ? (PjUnit)nUnits : project.DefaultDurationUnits;
            }

            string sStart = Text(root, ns, "StartDate");
            if (sStart != null)
            {
                project.ProjectStart = ParseDate(sStart);
            }

            string sFinish = Text(root, ns, "FinishDate");
            if (sFinish != null)
            {
                ((ProjectTask)project.ProjectSummaryTask).Finish = ParseDate(sFinish);
            }

            double? dWeekStart = Number(root, ns, "WeekStartDay");
            if (dWeekStart.HasValue)
            {
                project.StartWeekOn = (PjWeekday)((int)dWeekStart.Value + 1);
            }

            string sStatus = Text(root, ns, "StatusDate");
            if (sStatus != null)
            {
                project.StatusDate = ParseDate(sStatus);
            }

            ReadFieldDefinitions(project, root, ns);
            ReadCalendars(project, root, ns);

            var mapTasks = new Dictionary<int, ProjectTask>();
            var listElements = new List<XElement>();
            XElement xTasks = root.Element(ns + "Tasks");
            if (xTasks != null)
            {
                listElements = xTasks.Elements(ns + "Task").OrderBy(x => (int)(Number(x, ns, "ID") ?? 0)).ToList();
            }

            // Start, Finish, slack, Critical and the other scheduled values are stored just as the
            // file gives them and are not recalculated, unlike Project, which schedules the tasks
            // of a project it imports from XML.
            foreach (XElement xTask in listElements)
            {
                int nUID = (int)(Number(xTask, ns, "UID") ?? 0);
                ProjectTask task = nUID == 0 ? (ProjectTask)project.ProjectSummaryTask : new ProjectTask(project, nUID);
                ReadTask(project, task, xTask, ns);
                mapTasks[nUID] = task;
                if (nUID != 0)
                {
                    project.AddRow(task);
                }
            }

            project.Renumber();

            foreach (XElement xTask in listElements)
            {
                ReadLinks(mapTasks[(int)(Number(xTask, ns, "UID") ?? 0)], xTask, ns, mapTasks);
            }

            // Resources are kept only as the raw XML element and are not read into resource
            // objects as Project does. Write puts this element back into the file it saves.
            project.ResourcesElement = root.Element(ns + "Resources");
            XElement xAssignments = root.Element(ns + "Assignments");
            if (xAssignments != null)
            {
                foreach (XElement xAssignment in xAssignments.Elements(ns + "Assignment"))
                {
                    project.AssignmentList.Add(new TaskAssignment(project, (int)(Number(xAssignment, ns, "TaskUID") ?? -1),
                        (int)(Number(xAssignment, ns, "ResourceUID") ?? TaskAssignment.UnassignedResourceUID), xAssignment));
                }
            }

            return project;
        }

        private static void ReadFieldDefinitions(ProjectDocument p_project, XElement p_root, XNamespace p_ns)
        {
            XElement xDefinitions = p_root.Element(p_ns + "ExtendedAttributes");
            if (xDefinitions == null)
            {
                return;
            }

            foreach (XElement xDefinition in xDefinitions.Elements(p_ns + "ExtendedAttribute"))
            {
                int nField = (int)(Number(xDefinition, p_ns, "FieldID") ?? 0);
                string sAlias = Text(xDefinition, p_ns, "Alias");
                if (!string.IsNullOrEmpty(sAlias))
                {
                    p_project.FieldAliases[nField] = sAlias;
                }

                string sFormula = Text(xDefinition, p_ns, "Formula");
                if (!string.IsNullOrEmpty(sFormula))
                {
                    p_project.ComputedFields.Add(nField);
                    p_project.FieldFormulas[nField] = sFormula;
                }
                else if (xDefinition.Element(p_ns + "ValueList") != null)
                {
                    p_project.ComputedFields.Add(nField);
                }
            }
        }

        private static void ReadCalendars(ProjectDocument p_project, XElement p_root, XNamespace p_ns)
        {
            XElement xCalendars = p_root.Element(p_ns + "Calendars");
            if (xCalendars == null || !xCalendars.Elements(p_ns + "Calendar").Any())
            {
                return;
            }

            p_project.Calendars.Clear();
            foreach (XElement xCalendar in xCalendars.Elements(p_ns + "Calendar"))
            {
                p_project.Calendars.Add(ProjectCalendar.FromMspdi(xCalendar, p_ns));
            }

            int nUID = (int)(Number(p_root, p_ns, "CalendarUID") ?? p_project.Calendars[0].UID);
            p_project.ProjectCalendar = p_project.Calendars.Find(c => c.UID == nUID) ?? p_project.Calendars[0];
        }

        private static void ReadTask(ProjectDocument p_project, ProjectTask p_task, XElement p_xTask, XNamespace p_ns)
        {
            p_task.m_bBlank = Text(p_xTask, p_ns, "IsNull") == "1";
            p_task.m_nOutlineLevel = (short)(Number(p_xTask, p_ns, "OutlineLevel") ?? (p_task.m_nUniqueID == 0 ? 0 : 1));
            string sFormat = Text(p_xTask, p_ns, "DurationFormat");
            var eUnits = sFormat == null ? (PjFormatUnit)(int)p_project.DefaultDurationUnits : UnitsFromMspdi(sFormat);
            ReadValues(p_task, p_xTask, p_ns, s_aTaskElements, eUnits);
            if (Text(p_xTask, p_ns, "IsSubproject") == "1")
            {
                p_task.m_mapValues[(int)F.pjTaskSubproject] = Text(p_xTask, p_ns, "SubprojectName") ?? string.Empty;
            }

            double? dCalendar = Number(p_xTask, p_ns, "CalendarUID");
            ProjectCalendar calendar = dCalendar.HasValue ? p_project.Calendars.Find(c => c.UID == (int)dCalendar.Value) : null;
            if (calendar != null)
            {
                p_task.m_mapValues[(int)F.pjTaskCalendar] = calendar.Name;
            }

            // Only baseline 0 is read, and elements for any other baseline number are dropped.
            // Project keeps baselines 1 to 10 from the file as well.
            foreach (XElement xBaseline in p_xTask.Elements(p_ns + "Baseline").Where(x => Text(x, p_ns, "Number") == "0"))
            {
                string sBaselineFormat = Text(xBaseline, p_ns, "DurationFormat");
                ReadValues(p_task, xBaseline, p_ns, s_aBaselineElements, sBaselineFormat == null ? eUnits : UnitsFromMspdi(sBaselineFormat));
            }

            foreach (XElement xValue in p_xTask.Elements(p_ns + "ExtendedAttribute"))
            {
                int nField = (int)(Number(xValue, p_ns, "FieldID") ?? 0);
                string sValue = Text(xValue, p_ns, "Value");
                if (!TaskField.IsCustom(nField) || sValue == null)
                {
                    continue;
                }

                string sValueFormat = Text(xValue, p_ns, "DurationFormat");
                ReadValue(p_task, nField, KindCode(TaskField.Get(nField).ValueKind), sValue, sValueFormat == null ? eUnits : UnitsFromMspdi(sValueFormat));
            }
        }

        private static void ReadValues(ProjectTask p_task, XElement p_x, XNamespace p_ns, Tuple<string, int, char>[] p_aElements, PjFormatUnit p_eUnits)
        {
            foreach (var element in p_aElements)
            {
                string sValue = Text(p_x, p_ns, element.Item1);
                if (sValue != null)
                {
                    ReadValue(p_task, element.Item2, element.Item3, sValue, p_eUnits);
                }
            }
        }

        private static void ReadValue(ProjectTask p_task, int p_nField, char p_cKind, string p_sValue, PjFormatUnit p_eUnits)
        {
            object oValue;
            switch (p_cKind)
            {
                case 'D':
                    oValue = ParseDate(p_sValue);
                    break;
                case 'U':
                    oValue = new DurationValue(DurationValue.MinutesFromMspdi(p_sValue), p_eUnits);
                    break;
                case 'W':
                    oValue = new DurationValue(DurationValue.MinutesFromMspdi(p_sValue), PjFormatUnit.pjHours);
                    break;
                case 'S':
                    oValue = new DurationValue(ParseNumber(p_sValue) / 10, p_eUnits);
                    break;
                case 'V':
                    oValue = new DurationValue(ParseNumber(p_sValue) / 1000, p_eUnits);
                    break;
                case 'C':
                    oValue = ParseNumber(p_sValue) / 100;
                    break;
                case 'B':
                    oValue = p_sValue == "1" || p_sValue == "true";
                    break;
                case 'I':
                    oValue = (int)ParseNumber(p_sValue);
                    break;
                case 'N':
                    oValue = ParseNumber(p_sValue);
                    break;
                default:
                    oValue = p_sValue;
                    break;
            }

            p_task.m_mapValues[p_nField] = oValue;
        }

        private static void ReadLinks(ProjectTask p_task, XElement p_xTask, XNamespace p_ns, Dictionary<int, ProjectTask> p_mapTasks)
        {
            foreach (XElement xLink in p_xTask.Elements(p_ns + "PredecessorLink"))
            {
                ProjectTask from;
                if (!p_mapTasks.TryGetValue((int)(Number(xLink, p_ns, "PredecessorUID") ?? -1), out from) || from == p_task || from.m_bBlank)
                {
                    continue;
                }

                var eLagUnits = UnitsFromMspdi(Text(xLink, p_ns, "LagFormat") ?? "7");
                var lag = new DurationValue((Number(xLink, p_ns, "LinkLag") ?? 0) / 10, eLagUnits);
                TaskLink.Add(from, p_task, (PjTaskLinkType)(int)(Number(xLink, p_ns, "Type") ?? 1), lag);
            }
        }

        /// <summary>A duration unit of the file; percentages and unknown units show in days.</summary>
        private static PjFormatUnit UnitsFromMspdi(string p_s)
        {
            int nUnits = (int)ParseNumber(p_s);
            int nBase = (int)DurationValue.BaseUnit((PjFormatUnit)nUnits);
            return (nBase >= 3 && nBase <= 12) ? (PjFormatUnit)nUnits : PjFormatUnit.pjDays;
        }

        private static string Text(XElement p_x, XNamespace p_ns, string p_sName)
        {
            XElement x = p_x.Element(p_ns + p_sName);
            return x == null ? null : x.Value;
        }

        private static double? Number(XElement p_x, XNamespace p_ns, string p_sName)
        {
            string s = Text(p_x, p_ns, p_sName);
            return string.IsNullOrEmpty(s) ? (double?)null : ParseNumber(s);
        }

        private static double ParseNumber(string p_s)
        {
            return double.Parse(p_s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static DateTime ParseDate(string p_s)
        {
            return DateTime.Parse(p_s, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        #endregion

        #region Writing

        public static void Write(ProjectDocument p_project, string p_sPath)
        {
            XNamespace ns = s_sNamespace;
            // Only the header elements listed below are written. Project's own XML save writes
            // many more, such as SaveVersion.
            var root = new XElement(ns + "Project",
                new XElement(ns + "Name", System.IO.Path.GetFileName(p_sPath)),
                new XElement(ns + "Title", p_project.ProjectSummaryTask.Name));
            if (!string.IsNullOrEmpty((string)p_project.Company))
            {
                root.Add(new XElement(ns + "Company", (string)p_project.Company));
            }

            // This is 1 whatever the project is set to, whereas Project writes the project's own
            // schedule-from setting here.
            root.Add(new XElement(ns + "ScheduleFromStart", 1));
            AddDate(root, ns, "StartDate", p_project.ProjectStart);
            AddDate(root, ns, "FinishDate", p_project.ProjectSummaryTask.Finish);
            root.Add(new XElement(ns + "CurrencySymbol", p_project.CurrencySymbol),
                new XElement(ns + "CurrencySymbolPosition", (int)p_project.CurrencySymbolPosition),
                new XElement(ns + "CalendarUID", ((ProjectCalendar)p_project.Calendar).UID),
                new XElement(ns + "WeekStartDay", (int)p_project.StartWeekOn - 1),
                new XElement(ns + "MinutesPerDay", FormatNumber(p_project.MinutesPerDay)),
                new XElement(ns + "MinutesPerWeek", FormatNumber(p_project.MinutesPerWeek)),
                new XElement(ns + "DaysPerMonth", FormatNumber(p_project.DaysPerMonth)),
                new XElement(ns + "DurationFormat", (int)p_project.DefaultDurationUnits));
            AddDate(root, ns, "StatusDate", p_project.StatusDate);

            var listTasks = new List<ProjectTask> { (ProjectTask)p_project.ProjectSummaryTask };
            listTasks.AddRange(p_project.Rows.Where(t => t.m_source == null));
            WriteFieldDefinitions(p_project, root, ns, listTasks);
            root.Add(new XElement(ns + "Calendars", p_project.Calendars.Select(c => c.ToMspdi(ns))));
            root.Add(new XElement(ns + "Tasks", listTasks.Select(t => WriteTask(p_project, t, ns))));
            // The Resources element kept by Read is copied back unchanged, or an empty one is
            // written if there is none. Project writes its resources from the open project
            // instead.
            root.Add(p_project.ResourcesElement != null ? new XElement(p_project.ResourcesElement) : new XElement(ns + "Resources"));
            root.Add(new XElement(ns + "Assignments", p_project.AssignmentList.Select(a => new XElement(a.Element))));
            new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), root).Save(p_sPath);
        }

        /// <summary>
        /// A definition carries only its FieldID, FieldName and, where set, Alias and Formula. A
        /// ValueList that Read saw is not written back, unlike Project, which saves a field's value
        /// list inside its definition.
        /// </summary>
        private static void WriteFieldDefinitions(ProjectDocument p_project, XElement p_root, XNamespace p_ns, List<ProjectTask> p_listTasks)
        {
            var setFields = new SortedSet<int>(p_project.FieldAliases.Keys.Concat(p_project.ComputedFields));
            foreach (ProjectTask task in p_listTasks)
            {
                setFields.UnionWith(task.m_mapValues.Keys.Where(TaskField.IsCustom));
            }

            var xDefinitions = new XElement(p_ns + "ExtendedAttributes");
            foreach (int nField in setFields)
            {
                var xDefinition = new XElement(p_ns + "ExtendedAttribute",
                    new XElement(p_ns + "FieldID", nField),
                    new XElement(p_ns + "FieldName", TaskField.Get(nField).Name));
                string s;
                if (p_project.FieldAliases.TryGetValue(nField, out s))
                {
                    xDefinition.Add(new XElement(p_ns + "Alias", s));
                }

                if (p_project.FieldFormulas.TryGetValue(nField, out s))
                {
                    xDefinition.Add(new XElement(p_ns + "Formula", s));
                }

                xDefinitions.Add(xDefinition);
            }

            p_root.Add(xDefinitions);
        }

        private static XElement WriteTask(ProjectDocument p_project, ProjectTask p_task, XNamespace p_ns)
        {
            var xTask = new XElement(p_ns + "Task",
                new XElement(p_ns + "UID", p_task.m_nUniqueID),
                new XElement(p_ns + "ID", p_task.m_nID));
            if (p_task.m_bBlank)
            {
                xTask.Add(new XElement(p_ns + "IsNull", 1));
                return xTask;
            }

            PjFormatUnit eUnits = p_task.GetDuration((int)F.pjTaskDuration).Units;
            foreach (var element in s_aTaskElements)
            {
                AddValue(p_task, xTask, p_ns, element);
                if (element.Item1 == "Name")
                {
                    xTask.Add(new XElement(p_ns + "OutlineNumber", p_project.OutlineNumber(p_task)),
                        new XElement(p_ns + "OutlineLevel", p_task.m_nOutlineLevel));
                }
                else if (element.Item1 == "Duration")
                {
                    xTask.Add(new XElement(p_ns + "DurationFormat", (int)eUnits));
                }
                else if (element.Item1 == "Critical")
                {
                    xTask.Add(new XElement(p_ns + "Summary", (bool)p_task.Summary ? 1 : 0));
                    if (p_task.Subproject.Length > 0)
                    {
                        xTask.Add(new XElement(p_ns + "IsSubproject", 1), new XElement(p_ns + "SubprojectName", p_task.Subproject));
                    }
                }
                else if (element.Item1 == "ConstraintType" && p_task.Calendar != "None")
                {
                    xTask.Add(new XElement(p_ns + "CalendarUID", p_project.FindCalendar(p_task.Calendar).UID));
                }
            }

            foreach (TaskLink link in p_task.m_listPredecessors)
            {
                xTask.Add(new XElement(p_ns + "PredecessorLink",
                    new XElement(p_ns + "PredecessorUID", link.From.m_nUniqueID),
                    new XElement(p_ns + "Type", (int)link.Type),
                    new XElement(p_ns + "CrossProject", 0),
                    new XElement(p_ns + "LinkLag", FormatNumber(Math.Round(link.Lag.Minutes * 10))),
                    new XElement(p_ns + "LagFormat", (int)link.Lag.Units)));
            }

            foreach (int nField in p_task.m_mapValues.Keys.Where(TaskField.IsCustom).OrderBy(n => n))
            {
                var xValue = new XElement(p_ns + "ExtendedAttribute", new XElement(p_ns + "FieldID", nField));
                var element = Tuple.Create("Value", nField, KindCode(TaskField.Get(nField).ValueKind));
                AddValue(p_task, xValue, p_ns, element);
                if (element.Item3 == 'U')
                {
                    xValue.Add(new XElement(p_ns + "DurationFormat", (int)p_task.GetDuration(nField).Units));
                }

                if (xValue.Element(p_ns + "Value") != null)
                {
                    xTask.Add(xValue);
                }
            }

            var xBaseline = new XElement(p_ns + "Baseline", new XElement(p_ns + "Number", 0));
            foreach (var element in s_aBaselineElements)
            {
                AddValue(p_task, xBaseline, p_ns, element);
                if (element.Item1 == "Duration" && xBaseline.Element(p_ns + "Duration") != null)
                {
                    xBaseline.Add(new XElement(p_ns + "DurationFormat", (int)p_task.GetDuration(element.Item2).Units));
                }
            }

            if (xBaseline.Elements().Count() > 1)
            {
                xTask.Add(xBaseline);
            }

            return xTask;
        }

        /// <summary>Adds the element of a held value; values never set are left out, as defaults.</summary>
        private static void AddValue(ProjectTask p_task, XElement p_x, XNamespace p_ns, Tuple<string, int, char> p_element)
        {
            object oValue;
            if (!p_task.m_mapValues.TryGetValue(p_element.Item2, out oValue))
            {
                return;
            }

            string sValue;
            switch (p_element.Item3)
            {
                case 'D':
                    sValue = FormatDate((DateTime)oValue);
                    break;
                case 'U':
                case 'W':
                    sValue = DurationValue.MinutesToMspdi(((DurationValue)oValue).Minutes);
                    break;
                case 'S':
                    sValue = FormatNumber(Math.Round(((DurationValue)oValue).Minutes * 10));
                    break;
                case 'V':
                    sValue = FormatNumber(Math.Round(((DurationValue)oValue).Minutes * 1000));
                    break;
                case 'C':
                    double dCost = (double)oValue;
                    if (double.IsNaN(dCost))
                    {
                        return;
                    }

                    sValue = FormatNumber(Math.Round(dCost * 100, 4));
                    break;
                case 'B':
                    sValue = (bool)oValue ? "1" : "0";
                    break;
                case 'I':
                case 'N':
                    sValue = FormatNumber(Convert.ToDouble(oValue));
                    break;
                default:
                    sValue = (string)oValue;
                    break;
            }

            p_x.Add(new XElement(p_ns + p_element.Item1, sValue));
        }

        private static char KindCode(TaskField.Kind p_eKind)
        {
            switch (p_eKind)
            {
                case TaskField.Kind.Date: return 'D';
                case TaskField.Kind.Duration: return 'U';
                case TaskField.Kind.Cost: return 'C';
                case TaskField.Kind.Flag: return 'B';
                case TaskField.Kind.Number: return 'N';
            }

            return 'T';
        }

        private static void AddDate(XElement p_x, XNamespace p_ns, string p_sName, object p_date)
        {
            if (p_date is DateTime)
            {
                p_x.Add(new XElement(p_ns + p_sName, FormatDate((DateTime)p_date)));
            }
        }

        internal static string FormatDate(DateTime p_dt)
        {
            return p_dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static string FormatNumber(double p_d)
        {
            return p_d.ToString("R", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
