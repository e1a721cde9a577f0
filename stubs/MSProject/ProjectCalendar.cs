// Stands in for Microsoft Project: a calendar of the in-memory project.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A calendar: the working times of its seven week days, the work weeks that replace them
    /// for ranges of dates, and its exceptions, read from and written to Microsoft Project XML.
    /// </summary>
    public class ProjectCalendar : Calendar
    {
        private readonly CalendarItems<CalendarDay> m_days = new CalendarItems<CalendarDay>();
        private readonly CalendarItems<CalendarWorkWeek> m_workWeeks = new CalendarItems<CalendarWorkWeek>();
        private readonly CalendarItems<CalendarException> m_exceptions = new CalendarItems<CalendarException>();

        public string Name { get; set; }

        public int UID { get; set; }

        /// <summary>False for a resource calendar, which is based on another calendar.</summary>
        public bool IsBaseCalendar { get; set; }

        /// <summary>UID of the calendar this one is based on, -1 for a base calendar.</summary>
        public int BaseCalendarUID { get; set; }

        /// <summary>Project's default "Standard" calendar.</summary>
        public ProjectCalendar()
        {
            Name = "Standard";
            UID = 1;
            IsBaseCalendar = true;
            BaseCalendarUID = -1;
            for (short i = 1; i <= 7; i++)
                m_days.Add(CalendarDay.CreateDefault(i));
        }

        public Exceptions Exceptions
        {
            get { return m_exceptions; }
        }

        public WeekDays WeekDays
        {
            get { return m_days; }
        }

        public WorkWeeks WorkWeeks
        {
            get { return m_workWeeks; }
        }

        /// <summary>
        /// The working time of the day FromDate falls on: an exception's that covers it, else
        /// the work week's whose range holds it, else the calendar's own week day's.
        /// </summary>
        public Period Period(dynamic FromDate, dynamic ToDate = null)
        {
            DateTime dt = ((DateTime)FromDate).Date;
            foreach (CalendarException exception in m_exceptions)
            {
                if (exception.Covers(dt))
                    return exception.Day;
            }
            foreach (CalendarWorkWeek ww in m_workWeeks)
            {
                if (((DateTime)ww.Start).Date <= dt && dt <= (DateTime)ww.Finish)
                    return ww.GetDay(dt);
            }
            return m_days[(int)dt.DayOfWeek];
        }

        /// <summary>
        /// Reads one Calendar element of a Microsoft Project XML file. A week day the element
        /// does not list keeps Project's default working time. Exception days of the older form
        /// (WeekDay elements of DayType 0) are read when the element has no Exceptions.
        /// </summary>
        public static ProjectCalendar FromMspdi(XElement p_element, XNamespace p_ns)
        {
            ProjectCalendar cal = new ProjectCalendar();
            cal.UID = int.Parse((string)p_element.Element(p_ns + "UID"), CultureInfo.InvariantCulture);
            cal.Name = (string)p_element.Element(p_ns + "Name");
            cal.IsBaseCalendar = (string)p_element.Element(p_ns + "IsBaseCalendar") != "0";
            XElement baseUid = p_element.Element(p_ns + "BaseCalendarUID");
            cal.BaseCalendarUID = baseUid == null ? -1 : int.Parse(baseUid.Value, CultureInfo.InvariantCulture);

            XElement exceptions = p_element.Element(p_ns + "Exceptions");
            XElement days = p_element.Element(p_ns + "WeekDays");
            if (days != null)
            {
                foreach (XElement day in days.Elements(p_ns + "WeekDay"))
                {
                    short nIndex = short.Parse((string)day.Element(p_ns + "DayType"), CultureInfo.InvariantCulture);
                    if (nIndex >= 1 && nIndex <= 7)
                        cal.m_days[nIndex - 1] = CalendarDay.FromMspdi(nIndex, day, p_ns);
                    else if (nIndex == 0 && exceptions == null && day.Element(p_ns + "TimePeriod") != null)
                        cal.m_exceptions.Add(CalendarException.FromMspdi(day, p_ns));
                }
            }
            if (exceptions != null)
            {
                foreach (XElement exception in exceptions.Elements(p_ns + "Exception"))
                    cal.m_exceptions.Add(CalendarException.FromMspdi(exception, p_ns));
            }
            XElement workWeeks = p_element.Element(p_ns + "WorkWeeks");
            if (workWeeks != null)
            {
                foreach (XElement ww in workWeeks.Elements(p_ns + "WorkWeek"))
                    cal.m_workWeeks.Add(CalendarWorkWeek.FromMspdi(ww, p_ns, cal.m_days));
            }
            return cal;
        }

        /// <summary>Writes the calendar as a Calendar element of a Microsoft Project XML file.</summary>
        public XElement ToMspdi(XNamespace p_ns)
        {
            XElement cal = new XElement(p_ns + "Calendar",
                new XElement(p_ns + "UID", UID),
                new XElement(p_ns + "Name", Name ?? string.Empty),
                new XElement(p_ns + "IsBaseCalendar", IsBaseCalendar ? 1 : 0),
                new XElement(p_ns + "BaseCalendarUID", BaseCalendarUID),
                CalendarDay.WeekDaysToMspdi(m_days, p_ns));
            if (m_exceptions.Count > 0)
            {
                XElement exceptions = new XElement(p_ns + "Exceptions");
                foreach (CalendarException exception in m_exceptions)
                    exceptions.Add(exception.ToMspdi(p_ns));
                cal.Add(exceptions);
            }
            if (m_workWeeks.Count > 0)
            {
                XElement workWeeks = new XElement(p_ns + "WorkWeeks");
                foreach (CalendarWorkWeek ww in m_workWeeks)
                    workWeeks.Add(ww.ToMspdi(p_ns));
                cal.Add(workWeeks);
            }
            return cal;
        }
    }
}
