// Stands in for Microsoft Project: a project's base calendars (Project.BaseCalendars).
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The base calendars among a project's calendars, reached by name.
    /// </summary>
    public class ProjectCalendars : Calendars
    {
        private readonly List<ProjectCalendar> m_listCalendars = new List<ProjectCalendar>();

        public ProjectCalendars(List<ProjectCalendar> p_listCalendars)
        {
            foreach (ProjectCalendar cal in p_listCalendars)
            {
                if (cal.IsBaseCalendar)
                    m_listCalendars.Add(cal);
            }
        }

        public Calendar this[object Index]
        {
            get
            {
                ProjectCalendar cal = m_listCalendars.Find(delegate (ProjectCalendar c) { return string.Equals(c.Name, (string)Index, StringComparison.OrdinalIgnoreCase); });
                if (cal == null)
                    throw new ArgumentException("The calendar \"" + Index + "\" does not exist.");
                return cal;
            }
        }
    }
}
