// Stands in for Microsoft Project: the working time of one calendar day (a week day, a day of a
// work week, or the period Calendar.Period gives for a date).
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A day's working time in Project's five shift slots. Index is the day of the week, 1 for
    /// Sunday to 7 for Saturday.
    /// </summary>
    public class CalendarDay : WeekDay, WorkWeekDay, Period
    {
        private readonly CalendarShift[] m_arrShifts = new CalendarShift[5];

        public CalendarDay(short p_nIndex)
        {
            Index = p_nIndex;
            for (int i = 0; i < 5; i++)
                m_arrShifts[i] = new CalendarShift();
        }

        public short Index { get; private set; }

        public Shift Shift1 { get { return m_arrShifts[0]; } }

        public Shift Shift2 { get { return m_arrShifts[1]; } }

        public Shift Shift3 { get { return m_arrShifts[2]; } }

        public Shift Shift4 { get { return m_arrShifts[3]; } }

        public Shift Shift5 { get { return m_arrShifts[4]; } }

        /// <summary>
        /// Project's default day: 8:00-12:00 and 13:00-17:00 from Monday to Friday, no work at
        /// the weekend.
        /// </summary>
        internal static CalendarDay CreateDefault(short p_nIndex)
        {
            CalendarDay day = new CalendarDay(p_nIndex);
            if (p_nIndex >= 2 && p_nIndex <= 6)
            {
                day.m_arrShifts[0] = new CalendarShift(480, 720);
                day.m_arrShifts[1] = new CalendarShift(780, 1020);
            }
            return day;
        }

        /// <summary>
        /// Reads DayWorking and WorkingTimes of a WeekDay or Exception element of Microsoft
        /// Project XML into a day of the given index.
        /// </summary>
        internal static CalendarDay FromMspdi(short p_nIndex, XElement p_element, XNamespace p_ns)
        {
            CalendarDay day = new CalendarDay(p_nIndex);
            if ((string)p_element.Element(p_ns + "DayWorking") != "1")
                return day;
            XElement times = p_element.Element(p_ns + "WorkingTimes");
            int i = 0;
            if (times != null)
            {
                foreach (XElement time in times.Elements(p_ns + "WorkingTime"))
                {
                    if (i < 5 && time.Element(p_ns + "FromTime") != null && time.Element(p_ns + "ToTime") != null)
                    {
                        day.m_arrShifts[i++] = new CalendarShift(CalendarShift.ParseTime((string)time.Element(p_ns + "FromTime")),
                            CalendarShift.ParseTime((string)time.Element(p_ns + "ToTime")));
                    }
                }
            }
            return day;
        }

        /// <summary>
        /// The WeekDays element of a calendar or work week.
        /// </summary>
        internal static XElement WeekDaysToMspdi(IEnumerable<CalendarDay> p_days, XNamespace p_ns)
        {
            XElement days = new XElement(p_ns + "WeekDays");
            foreach (CalendarDay day in p_days)
            {
                XElement element = new XElement(p_ns + "WeekDay", new XElement(p_ns + "DayType", day.Index));
                day.AddMspdi(element, p_ns);
                days.Add(element);
            }
            return days;
        }

        /// <summary>
        /// The TimePeriod element of an exception or work week.
        /// </summary>
        internal static XElement TimePeriodToMspdi(DateTime p_dtFrom, DateTime p_dtTo, XNamespace p_ns)
        {
            return new XElement(p_ns + "TimePeriod",
                new XElement(p_ns + "FromDate", MspdiFile.FormatDate(p_dtFrom)),
                new XElement(p_ns + "ToDate", MspdiFile.FormatDate(p_dtTo)));
        }

        /// <summary>
        /// Adds DayWorking and, for a working day, WorkingTimes to an element being written.
        /// </summary>
        internal void AddMspdi(XElement p_element, XNamespace p_ns)
        {
            XElement times = new XElement(p_ns + "WorkingTimes");
            foreach (CalendarShift shift in m_arrShifts)
            {
                if (shift.m_nStart >= 0 && shift.m_nFinish >= 0)
                {
                    times.Add(new XElement(p_ns + "WorkingTime",
                        new XElement(p_ns + "FromTime", CalendarShift.FormatTime(shift.m_nStart)),
                        new XElement(p_ns + "ToTime", CalendarShift.FormatTime(shift.m_nFinish))));
                }
            }
            p_element.Add(new XElement(p_ns + "DayWorking", times.HasElements ? 1 : 0));
            if (times.HasElements)
                p_element.Add(times);
        }
    }
}
