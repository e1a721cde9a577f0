// Stands in for Microsoft Project: a task filter of one criterion.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A filter made by FilterEdit: a field, a test and a value.
    /// </summary>
    public class FilterDefinition
    {
        /// <summary>The tests Project offers, in English.</summary>
        private static readonly string[] s_asTests =
        {
            "equals", "does not equal", "is greater than", "is greater than or equal to", "is less than",
            "is less than or equal to", "contains", "does not contain", "contains exactly",
        };

        /// <summary>One row of the filter.</summary>
        public class Criterion
        {
            public TaskField Field;
            public string Test;
            public string Value;
        }

        public string Name { get; private set; }

        public List<Criterion> Criteria { get; private set; }

        /// <summary>
        /// A filter as Project checks it: the field must exist, the test must be one of Project's
        /// and a flag is tested against "Yes" or "No".
        /// </summary>
        internal FilterDefinition(string p_sName, string p_sField, string p_sTest, string p_sValue)
        {
            TaskField field = TaskField.Find(p_sField);
            if (field == null)
            {
                throw new COMException("The field \"" + p_sField + "\" does not exist.");
            }

            if (Array.IndexOf(s_asTests, p_sTest) < 0)
            {
                throw new COMException("The test \"" + p_sTest + "\" is not valid.");
            }

            if (field.ValueKind == TaskField.Kind.Flag && p_sValue != "Yes" && p_sValue != "No")
            {
                throw new COMException("The value \"" + p_sValue + "\" is not valid for the field " + field.Name + ".");
            }

            Name = p_sName;
            Criteria = new List<Criterion> { new Criterion { Field = field, Test = p_sTest, Value = p_sValue } };
        }
    }
}
