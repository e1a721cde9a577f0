// Stands in for Microsoft Project: an exception of a calendar, other working times on some days
// from Start to Finish, once or recurring.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A calendar exception with Project's recurrence: its type (PjExceptionType: 1 daily, 2
    /// yearly on a day of a month, 3 yearly positional, 4 monthly on a day, 5 monthly
    /// positional, 6 weekly), every how many days, weeks or months it recurs, and the working
    /// time of the days it covers.
    /// </summary>
    public class CalendarException
    {
        private int m_nType;
        private int m_nPeriod;
        private int m_nDaysOfWeek;
        private int m_nMonthItem;
        private int m_nMonthPosition;
        private int m_nMonth;
        private int m_nMonthDay;
        private CalendarDay m_day;

        public string Name { get; set; }

        /// <summary>The first day of the exception.</summary>
        public DateTime Start { get; set; }

        /// <summary>The end of its last day.</summary>
        public DateTime Finish { get; set; }

        /// <summary>The working time of a day the exception covers.</summary>
        internal CalendarDay Day
        {
            get { return m_day; }
        }

        /// <summary>
        /// True when the exception falls on the date, by its range and its recurrence.
        /// </summary>
        internal bool Covers(DateTime p_dt)
        {
            DateTime dt = p_dt.Date;
            if (dt < Start.Date || dt > Finish)
                return false;
            int nMonths = (dt.Year - Start.Year) * 12 + dt.Month - Start.Month;
            switch (m_nType)
            {
                case 1:
                    return (dt - Start.Date).Days % m_nPeriod == 0;
                case 2:
                    return dt.Month == m_nMonth + 1 && dt.Day == m_nMonthDay;
                case 3:
                    return dt.Month == m_nMonth + 1 && IsAtPosition(dt);
                case 4:
                    return dt.Day == m_nMonthDay && nMonths % m_nPeriod == 0;
                case 5:
                    return IsAtPosition(dt) && nMonths % m_nPeriod == 0;
                case 6:
                    int nWeeks = ((dt - Start.Date).Days + (int)Start.DayOfWeek) / 7;
                    return (m_nDaysOfWeek & (1 << (int)dt.DayOfWeek)) != 0 && nWeeks % m_nPeriod == 0;
            }
            return true;
        }

        /// <summary>
        /// True when the date is the first to fourth (or last) day of its month of the kind the
        /// exception names (PjExceptionItem: 0 day, 1 weekday, 2 weekend day, 3 Sunday to 9
        /// Saturday).
        /// </summary>
        private bool IsAtPosition(DateTime p_dt)
        {
            if (!IsItem(p_dt))
                return false;
            if (m_nMonthPosition == 4)
            {
                for (DateTime dt = p_dt.AddDays(1); dt.Month == p_dt.Month; dt = dt.AddDays(1))
                {
                    if (IsItem(dt))
                        return false;
                }
                return true;
            }
            int nCount = 0;
            for (DateTime dt = new DateTime(p_dt.Year, p_dt.Month, 1); dt <= p_dt; dt = dt.AddDays(1))
            {
                if (IsItem(dt))
                    nCount++;
            }
            return nCount == m_nMonthPosition + 1;
        }

        private bool IsItem(DateTime p_dt)
        {
            bool bWeekend = p_dt.DayOfWeek == DayOfWeek.Saturday || p_dt.DayOfWeek == DayOfWeek.Sunday;
            switch (m_nMonthItem)
            {
                case 0:
                    return true;
                case 1:
                    return !bWeekend;
                case 2:
                    return bWeekend;
            }
            return (int)p_dt.DayOfWeek == m_nMonthItem - 3;
        }

        /// <summary>
        /// Reads an Exception element of Microsoft Project XML, or an exception day of the older
        /// form (a WeekDay element of DayType 0 with its dates), which recurs daily.
        /// </summary>
        internal static CalendarException FromMspdi(XElement p_element, XNamespace p_ns)
        {
            CalendarException exception = new CalendarException();
            exception.Name = (string)p_element.Element(p_ns + "Name");
            XElement period = p_element.Element(p_ns + "TimePeriod");
            exception.Start = DateTime.Parse((string)period.Element(p_ns + "FromDate"), CultureInfo.InvariantCulture);
            exception.Finish = DateTime.Parse((string)period.Element(p_ns + "ToDate"), CultureInfo.InvariantCulture);
            exception.m_nType = ReadInt(p_element, p_ns + "Type", 1);
            exception.m_nPeriod = Math.Max(1, ReadInt(p_element, p_ns + "Period", 1));
            exception.m_nDaysOfWeek = ReadInt(p_element, p_ns + "DaysOfWeek", 0);
            exception.m_nMonthItem = ReadInt(p_element, p_ns + "MonthItem", 0);
            exception.m_nMonthPosition = ReadInt(p_element, p_ns + "MonthPosition", 0);
            exception.m_nMonth = ReadInt(p_element, p_ns + "Month", 0);
            exception.m_nMonthDay = ReadInt(p_element, p_ns + "MonthDay", 1);
            exception.m_day = CalendarDay.FromMspdi(0, p_element, p_ns);
            return exception;
        }

        internal XElement ToMspdi(XNamespace p_ns)
        {
            XElement element = new XElement(p_ns + "Exception",
                CalendarDay.TimePeriodToMspdi(Start, Finish, p_ns),
                new XElement(p_ns + "Name", Name ?? string.Empty),
                new XElement(p_ns + "Type", m_nType),
                new XElement(p_ns + "Period", m_nPeriod),
                new XElement(p_ns + "DaysOfWeek", m_nDaysOfWeek),
                new XElement(p_ns + "MonthItem", m_nMonthItem),
                new XElement(p_ns + "MonthPosition", m_nMonthPosition),
                new XElement(p_ns + "Month", m_nMonth),
                new XElement(p_ns + "MonthDay", m_nMonthDay));
            m_day.AddMspdi(element, p_ns);
            return element;
        }

        private static int ReadInt(XElement p_element, XName p_name, int p_nDefault)
        {
            XElement element = p_element.Element(p_name);
            return element == null ? p_nDefault : int.Parse(element.Value, CultureInfo.InvariantCulture);
        }
    }
}
