// Stands in for Microsoft Project: a work week of a calendar, other working times for a range of dates.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// Working times of the seven week days that apply from Start to Finish instead of the
    /// calendar's own week.
    /// </summary>
    public class CalendarWorkWeek : WorkWeek
    {
        private readonly CalendarItems<CalendarDay> m_days = new CalendarItems<CalendarDay>();

        public string Name { get; set; }

        public dynamic Start { get; set; }

        public dynamic Finish { get; set; }

        public WorkWeekDays WeekDays
        {
            get { return m_days; }
        }

        /// <summary>The day of this work week on which the date falls.</summary>
        internal CalendarDay GetDay(DateTime p_dt)
        {
            return m_days[(int)p_dt.DayOfWeek];
        }

        /// <summary>
        /// Reads a WorkWeek element; a day it does not list keeps the calendar's own working
        /// times, as in Project.
        /// </summary>
        internal static CalendarWorkWeek FromMspdi(XElement p_element, XNamespace p_ns, CalendarItems<CalendarDay> p_calendarDays)
        {
            CalendarWorkWeek ww = new CalendarWorkWeek();
            ww.Name = (string)p_element.Element(p_ns + "Name");
            XElement period = p_element.Element(p_ns + "TimePeriod");
            ww.Start = DateTime.Parse((string)period.Element(p_ns + "FromDate"), CultureInfo.InvariantCulture);
            ww.Finish = DateTime.Parse((string)period.Element(p_ns + "ToDate"), CultureInfo.InvariantCulture);
            ww.m_days.AddRange(p_calendarDays);
            XElement days = p_element.Element(p_ns + "WeekDays");
            if (days != null)
            {
                foreach (XElement day in days.Elements(p_ns + "WeekDay"))
                {
                    short nIndex = short.Parse((string)day.Element(p_ns + "DayType"), CultureInfo.InvariantCulture);
                    ww.m_days[nIndex - 1] = CalendarDay.FromMspdi(nIndex, day, p_ns);
                }
            }
            return ww;
        }

        internal XElement ToMspdi(XNamespace p_ns)
        {
            return new XElement(p_ns + "WorkWeek",
                CalendarDay.TimePeriodToMspdi((DateTime)Start, (DateTime)Finish, p_ns),
                new XElement(p_ns + "Name", Name ?? string.Empty),
                CalendarDay.WeekDaysToMspdi(m_days, p_ns));
        }
    }
}
