// Stands in for Microsoft Project: the task fields Project knows by field constant, with their names
// and the kind of value each holds.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// One task field, known by its constant (the PjField value, also the FieldID of Microsoft
    /// Project XML): its name and its kind of value.
    /// </summary>
    public class TaskField
    {
        /// <summary>Kinds of value; Special is a whole number such as a constraint type.</summary>
        public enum Kind { Text, Number, Cost, Date, Duration, Flag, Special }

        public string Name { get; private set; }

        public Kind ValueKind { get; private set; }

        private static Dictionary<int, TaskField> s_mapFields;

        private TaskField(string p_sName, Kind p_eKind)
        {
            Name = p_sName;
            ValueKind = p_eKind;
        }

        /// <summary>The field of a constant; an unknown constant throws as Project does.</summary>
        public static TaskField Get(int p_nID)
        {
            TaskField field;
            if (!Fields.TryGetValue(p_nID, out field))
            {
                throw new COMException("The field " + p_nID.ToString() + " is not valid.");
            }

            return field;
        }

        /// <summary>The field of a name such as "Text1" or "Total Slack", or null.</summary>
        public static TaskField Find(string p_sName)
        {
            foreach (TaskField field in Fields.Values)
            {
                if (string.Equals(field.Name, p_sName, StringComparison.OrdinalIgnoreCase))
                {
                    return field;
                }
            }

            return null;
        }

        public static bool IsCustom(int p_nID)
        {
            return Enum.IsDefined(typeof(PjCustomField), p_nID);
        }

        private static Dictionary<int, TaskField> Fields
        {
            get
            {
                if (s_mapFields == null)
                {
                    s_mapFields = CreateFields();
                }

                return s_mapFields;
            }
        }

        private static Dictionary<int, TaskField> CreateFields()
        {
            var map = new Dictionary<int, TaskField>();
            // The custom fields take their names from their constants: pjCustomTaskText1 is "Text1".
            foreach (PjCustomField e in Enum.GetValues(typeof(PjCustomField)))
            {
                string sName = e.ToString().Substring("pjCustomTask".Length);
                Kind eKind = Kind.Text;
                if (sName.StartsWith("Number"))
                {
                    eKind = Kind.Number;
                }
                else if (sName.StartsWith("Cost"))
                {
                    eKind = Kind.Cost;
                }
                else if (sName.StartsWith("Date") || sName.StartsWith("Start") || sName.StartsWith("Finish"))
                {
                    eKind = Kind.Date;
                }
                else if (sName.StartsWith("Duration"))
                {
                    eKind = Kind.Duration;
                }
                else if (sName.StartsWith("Flag"))
                {
                    eKind = Kind.Flag;
                }

                map[(int)e] = new TaskField(sName, eKind);
            }

            // Only the custom fields and the built-in fields listed here are known to this stub.
            // Get throws for any other task field constant, such as pjTaskName, and Find returns
            // null for its name. Microsoft Project knows those other task fields as well.
            Add(map, PjField.pjTaskCost, "Cost", Kind.Cost);
            Add(map, PjField.pjTaskBaselineCost, "Baseline Cost", Kind.Cost);
            Add(map, PjField.pjTaskActualCost, "Actual Cost", Kind.Cost);
            Add(map, PjField.pjTaskRemainingCost, "Remaining Cost", Kind.Cost);
            Add(map, PjField.pjTaskBudgetCost, "Budget Cost", Kind.Cost);
            Add(map, PjField.pjTaskConstraintDate, "Constraint Date", Kind.Date);
            Add(map, PjField.pjTaskStart, "Start", Kind.Date);
            Add(map, PjField.pjTaskFinish, "Finish", Kind.Date);
            Add(map, PjField.pjTaskEarlyStart, "Early Start", Kind.Date);
            Add(map, PjField.pjTaskEarlyFinish, "Early Finish", Kind.Date);
            Add(map, PjField.pjTaskLateStart, "Late Start", Kind.Date);
            Add(map, PjField.pjTaskLateFinish, "Late Finish", Kind.Date);
            Add(map, PjField.pjTaskActualStart, "Actual Start", Kind.Date);
            Add(map, PjField.pjTaskActualFinish, "Actual Finish", Kind.Date);
            Add(map, PjField.pjTaskBaselineStart, "Baseline Start", Kind.Date);
            Add(map, PjField.pjTaskBaselineFinish, "Baseline Finish", Kind.Date);
            Add(map, PjField.pjTaskResume, "Resume", Kind.Date);
            Add(map, PjField.pjTaskDeadline, "Deadline", Kind.Date);
            Add(map, PjField.pjTaskDuration, "Duration", Kind.Duration);
            Add(map, PjField.pjTaskRemainingDuration, "Remaining Duration", Kind.Duration);
            Add(map, PjField.pjTaskActualDuration, "Actual Duration", Kind.Duration);
            Add(map, PjField.pjTaskBaselineDuration, "Baseline Duration", Kind.Duration);
            Add(map, PjField.pjTaskTotalSlack, "Total Slack", Kind.Duration);
            Add(map, PjField.pjTaskFreeSlack, "Free Slack", Kind.Duration);
            Add(map, PjField.pjTaskFinishVariance, "Finish Variance", Kind.Duration);
            Add(map, PjField.pjTaskConstraintType, "Constraint Type", Kind.Special);
            Add(map, PjField.pjTaskPercentComplete, "% Complete", Kind.Special);
            return map;
        }

        private static void Add(Dictionary<int, TaskField> p_map, PjField p_eField, string p_sName, Kind p_eKind)
        {
            p_map[(int)p_eField] = new TaskField(p_sName, p_eKind);
        }
    }
}
