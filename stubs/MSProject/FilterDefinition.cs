// Stands in for Microsoft Project: a task filter and its criteria.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A filter made by FilterEdit: rows of field, test and value, joined by "And" or "Or".
    /// </summary>
    public class FilterDefinition
    {
        /// <summary>The tests Project offers, in English.</summary>
        private static readonly string[] s_asTests =
        {
            "equals", "does not equal", "is greater than", "is greater than or equal to", "is less than",
            "is less than or equal to", "contains", "does not contain", "contains exactly",
        };

        /// <summary>The same tests as their symbols.</summary>
        private static readonly string[] s_asSymbols = { "=", "<>", ">", ">=", "<", "<=" };

        /// <summary>One row of the filter.</summary>
        public class Criterion
        {
            public string Operation;
            public TaskField Field;
            public string Test;
            public string Value;
        }

        public string Name { get; set; }

        public bool TaskFilter { get; set; }

        public bool ShowInMenu { get; set; }

        public bool ShowSummaryTasks { get; set; }

        public List<Criterion> Criteria { get; private set; }

        internal FilterDefinition(string p_sName, bool p_bTaskFilter)
        {
            Name = p_sName;
            TaskFilter = p_bTaskFilter;
            Criteria = new List<Criterion>();
        }

        /// <summary>
        /// A criterion as Project checks it: the field must exist, the test must be one of
        /// Project's and a flag is tested against "Yes" or "No".
        /// </summary>
        internal static Criterion CreateCriterion(ProjectDocument p_project, string p_sField, string p_sTest, string p_sValue, string p_sOperation)
        {
            TaskField field = TaskField.Find(p_sField);
            if (field == null && p_project != null)
            {
                foreach (KeyValuePair<int, string> alias in p_project.FieldAliases)
                {
                    if (alias.Value == p_sField)
                    {
                        field = TaskField.Get(alias.Key);
                    }
                }
            }

            if (field == null)
            {
                throw new COMException("The field \"" + p_sField + "\" does not exist.");
            }

            string sTest = (p_sTest ?? "equals").ToLowerInvariant();
            int nSymbol = Array.IndexOf(s_asSymbols, sTest);
            if (nSymbol >= 0)
            {
                sTest = s_asTests[nSymbol];
            }

            if (Array.IndexOf(s_asTests, sTest) < 0)
            {
                throw new COMException("The test \"" + p_sTest + "\" is not valid.");
            }

            string sValue = p_sValue ?? string.Empty;
            if (field.ValueKind == TaskField.Kind.Flag && sValue != "Yes" && sValue != "No")
            {
                throw new COMException("The value \"" + sValue + "\" is not valid for the field " + field.Name + ".");
            }

            return new Criterion { Operation = p_sOperation ?? "And", Field = field, Test = sTest, Value = sValue };
        }
    }
}
