// Stands in for Microsoft Project: the collections of a calendar (week days, work weeks, exceptions).
using System.Collections.Generic;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The items of one of a calendar's collections, in the order Project keeps them.
    /// </summary>
    public class CalendarItems<T> : List<T>, WeekDays, WorkWeekDays, WorkWeeks, Exceptions
    {
    }
}
