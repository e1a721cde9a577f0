using System;
using System.Collections.Generic;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// A working-time calendar for dates counted in minutes from Date's epoch, which falls on a
    /// Sunday, so week n runs from minute n * 10080 to minute (n + 1) * 10080. It holds the
    /// standard week of a Project calendar and, for each week in which a work week or an
    /// exception gives some day other working times, a changed copy of that week.
    /// </summary>
    public class Calendar
    {
        const int MINUTES_PER_DAY = 1440;
        const int MINUTES_PER_WEEK = 10080;

        StandardWorkWeek m_week;
        Dictionary<int, StandardWorkWeek> m_mapWeeks = new Dictionary<int, StandardWorkWeek>();

        // The numbers of the changed weeks in ascending order and, at the same index, the working
        // minutes that week and all earlier changed weeks have beyond the standard week.
        int[] m_arrWeekNumbers = new int[0];
        int[] m_arrExtraMinutes = new int[0];

        static Calendar s_calElapsed;
        static string s_sNoCalendar = "None";
        static MSP.Project s_project;
        static Dictionary<string, Calendar> s_mapCalendars = new Dictionary<string, Calendar>();

        /// <summary>
        /// Reads the standard week from the calendar's week days, then the days that its work
        /// weeks and its exceptions change. A day is stored only where its shifts differ from
        /// the week in force for it, as StandardWorkWeek.IsStandardShiftPattern tells.
        /// </summary>
        public Calendar(MSP.Calendar p_mspCalendar)
        {
            m_week = new StandardWorkWeek();
            List<MSP.WeekDay> listDays = new List<MSP.WeekDay>();
            foreach (MSP.WeekDay wd in p_mspCalendar.WeekDays)
                listDays.Add(wd);
            // AddShift joins a shift to the one before it, so the days go in week order.
            listDays.Sort(delegate (MSP.WeekDay x, MSP.WeekDay y) { return x.Index.CompareTo(y.Index); });
            foreach (MSP.WeekDay wd in listDays)
            {
                foreach (Shift shift in GetShifts(wd.Shift1, wd.Shift2, wd.Shift3, wd.Shift4, wd.Shift5))
                    m_week.AddShift(shift.m_nStart + (wd.Index - 1) * MINUTES_PER_DAY, shift.m_nFinish + (wd.Index - 1) * MINUTES_PER_DAY);
            }

            foreach (MSP.WorkWeek ww in p_mspCalendar.WorkWeeks)
            {
                DateTime dtStart = ((DateTime)ww.Start).Date;
                DateTime dtFinish = (DateTime)ww.Finish;
                foreach (MSP.WorkWeekDay wwd in ww.WeekDays)
                {
                    if (m_week.IsStandardShiftPattern(wwd))
                        continue;
                    List<Shift> listShifts = GetShifts(wwd.Shift1, wwd.Shift2, wwd.Shift3, wwd.Shift4, wwd.Shift5);
                    // The first date of the range that falls on this week day, then every 7th day.
                    DateTime dt = dtStart.AddDays((wwd.Index - 1 - (int)dtStart.DayOfWeek + 7) % 7);
                    for (; dt <= dtFinish; dt = dt.AddDays(7))
                        SetDay(dt, listShifts);
                }
            }

            // Project's object model gives each exception's first and last day; the working time
            // of each day between them, recurring or not, is read back as a period.
            foreach (dynamic exception in p_mspCalendar.Exceptions)
            {
                DateTime dtFinish = (DateTime)exception.Finish;
                for (DateTime dt = ((DateTime)exception.Start).Date; dt <= dtFinish; dt = dt.AddDays(1))
                {
                    MSP.Period pd = p_mspCalendar.Period(dt, dt);
                    if (!GetWeek(GetDayNumber(dt) / 7).IsStandardShiftPattern(dt, pd))
                        SetDay(dt, GetShifts(pd.Shift1, pd.Shift2, pd.Shift3, pd.Shift4, pd.Shift5));
                }
            }

            SetExtraMinutes();
        }

        /// <summary>
        /// A calendar of one shift covering the whole week.
        /// </summary>
        private Calendar()
        {
            m_week = new StandardWorkWeek();
            m_week.AddShift(0, MINUTES_PER_WEEK);
        }

        /// <summary>
        /// Keeps the project for GetCalendar and forgets the calendars built for the previous
        /// project.
        /// </summary>
        public static void SetStaticVariables(MSP.Project p_project)
        {
            s_project = p_project;
            s_mapCalendars.Clear();
        }

        /// <summary>
        /// The text Project shows in a task's Calendar field when the task has no calendar of its
        /// own, in the language of the installation.
        /// </summary>
        public static void SetLocalNoCalendarString(string p_s)
        {
            s_sNoCalendar = p_s;
        }

        /// <summary>
        /// The calendar named as Project names it in a task's Calendar field. A task without a
        /// calendar of its own ("None", or empty) gets the project calendar. Each calendar is
        /// built once per project.
        /// </summary>
        public static Calendar GetCalendar(string p_sName)
        {
            string sName = (p_sName == null || p_sName == s_sNoCalendar) ? string.Empty : p_sName;
            Calendar cal;
            if (!s_mapCalendars.TryGetValue(sName, out cal))
            {
                cal = new Calendar(sName.Length == 0 ? s_project.Calendar : s_project.BaseCalendars[sName]);
                s_mapCalendars.Add(sName, cal);
            }
            return cal;
        }

        /// <summary>
        /// The round-the-clock calendar that elapsed durations and lags count on.
        /// </summary>
        public static Calendar GetElapsedCalendar()
        {
            if (s_calElapsed == null)
                s_calElapsed = new Calendar();
            return s_calElapsed;
        }

        /// <summary>
        /// Minutes from midnight of a shift start or finish as Project's object model gives it (a
        /// time, or text). A slot with no shift gives no time and so -1.
        /// </summary>
        public static int GetMinutesFromShift(object p_shiftTime)
        {
            DateTime dt;
            if (p_shiftTime is DateTime)
                dt = (DateTime)p_shiftTime;
            else if (!(p_shiftTime is string) || !DateTime.TryParse((string)p_shiftTime, out dt))
                return -1;
            return dt.Hour * 60 + dt.Minute;
        }

        /// <summary>
        /// Adds working minutes (or takes them away when negative) and gives the latest date with
        /// that much work done: a total that ends on the finish of a shift moves to the start of
        /// the next one. Links that set a start use this.
        /// </summary>
        public int AddLatest(int p_date, int p_nDuration)
        {
            if (m_week.m_nWorkingMinutes == 0)
                return p_date;
            int nWorking = GetWorkingMinutes(p_date) + p_nDuration;
            int nWeek = GuessWeek(nWorking);
            while (nWorking < GetWorkingMinutesBeforeWeek(nWeek))
                nWeek--;
            while (nWorking >= GetWorkingMinutesBeforeWeek(nWeek + 1))
                nWeek++;
            return nWeek * MINUTES_PER_WEEK + GetWeek(nWeek).GetElapsedMinutesLatest(nWorking - GetWorkingMinutesBeforeWeek(nWeek));
        }

        /// <summary>
        /// Adds working minutes (or takes them away when negative) and gives the earliest date
        /// with that much work done: a total that ends on the finish of a shift stays there, and
        /// one that ends on the start of a shift goes back to the finish of the one before. Links
        /// that set a finish use this.
        /// </summary>
        public int AddEarliest(int p_date, int p_nDuration)
        {
            if (m_week.m_nWorkingMinutes == 0)
                return p_date;
            int nWorking = GetWorkingMinutes(p_date) + p_nDuration;
            int nWeek = GuessWeek(nWorking);
            while (nWorking <= GetWorkingMinutesBeforeWeek(nWeek))
                nWeek--;
            while (nWorking > GetWorkingMinutesBeforeWeek(nWeek + 1))
                nWeek++;
            return nWeek * MINUTES_PER_WEEK + GetWeek(nWeek).GetElapsedMinutesEarliest(nWorking - GetWorkingMinutesBeforeWeek(nWeek));
        }

        /// <summary>
        /// AddLatest for a date of the forward pass, which may be none yet: a date that is not a
        /// valid Project date (a predecessor or a task without one) stays as it is.
        /// </summary>
        public int AddLatestSpecial(int p_date, int p_nDuration)
        {
            if (!Date.IsValidMSPDate(p_date))
                return p_date;
            return AddLatest(p_date, p_nDuration);
        }

        /// <summary>
        /// AddEarliest for a date of the forward pass, which may be none yet: a date that is not a
        /// valid Project date (a predecessor or a task without one) stays as it is.
        /// </summary>
        public int AddEarliestSpecial(int p_date, int p_nDuration)
        {
            if (!Date.IsValidMSPDate(p_date))
                return p_date;
            return AddEarliest(p_date, p_nDuration);
        }

        /// <summary>
        /// Working minutes from p_date1 to p_date2, negative when p_date2 is the earlier.
        /// </summary>
        public int Subtract(int p_date2, int p_date1)
        {
            return GetWorkingMinutes(p_date2) - GetWorkingMinutes(p_date1);
        }

        /// <summary>
        /// Working minutes from the epoch to the date.
        /// </summary>
        private int GetWorkingMinutes(int p_date)
        {
            int nWeek = FloorDivide(p_date, MINUTES_PER_WEEK);
            return GetWorkingMinutesBeforeWeek(nWeek) + GetWeek(nWeek).GetWorkingMinutes(p_date - nWeek * MINUTES_PER_WEEK);
        }

        /// <summary>
        /// Working minutes from the epoch to the start of the week: the standard week's for every
        /// week, and what the changed weeks before it have beyond that.
        /// </summary>
        private int GetWorkingMinutesBeforeWeek(int p_nWeek)
        {
            int i = Array.BinarySearch(m_arrWeekNumbers, p_nWeek);
            if (i < 0)
                i = ~i;
            return p_nWeek * m_week.m_nWorkingMinutes + (i > 0 ? m_arrExtraMinutes[i - 1] : 0);
        }

        /// <summary>
        /// The week in which a total of working minutes from the epoch would fall if every week
        /// were standard; AddLatest and AddEarliest step from there to the right one.
        /// </summary>
        private int GuessWeek(int p_nWorking)
        {
            return FloorDivide(p_nWorking, m_week.m_nWorkingMinutes);
        }

        private StandardWorkWeek GetWeek(int p_nWeek)
        {
            StandardWorkWeek week;
            if (m_mapWeeks.TryGetValue(p_nWeek, out week))
                return week;
            return m_week;
        }

        /// <summary>
        /// Gives one day of the calendar the shifts given in minutes from midnight, in a copy of
        /// the week made the first time a day of that week changes. Shifts reaching into the day
        /// from the days around it keep their parts outside it.
        /// </summary>
        private void SetDay(DateTime p_dt, List<Shift> p_listShifts)
        {
            int nDay = GetDayNumber(p_dt);
            int nWeek = FloorDivide(nDay, 7);
            int nDayStart = (nDay - nWeek * 7) * MINUTES_PER_DAY;
            int nDayFinish = nDayStart + MINUTES_PER_DAY;
            StandardWorkWeek week;
            if (!m_mapWeeks.TryGetValue(nWeek, out week))
            {
                week = new StandardWorkWeek(m_week);
                m_mapWeeks.Add(nWeek, week);
            }

            List<Shift> listShifts = new List<Shift>();
            foreach (Shift shift in week.m_listShifts)
            {
                if (shift.m_nStart < nDayStart)
                    listShifts.Add(new Shift(shift.m_nStart, Math.Min(shift.m_nFinish, nDayStart)));
                if (shift.m_nFinish > nDayFinish)
                    listShifts.Add(new Shift(Math.Max(shift.m_nStart, nDayFinish), shift.m_nFinish));
            }
            foreach (Shift shift in p_listShifts)
                listShifts.Add(new Shift(shift.m_nStart + nDayStart, shift.m_nFinish + nDayStart));
            listShifts.Sort();
            week.m_listShifts = listShifts;
            week.CheckWorkingMinutes();
        }

        private void SetExtraMinutes()
        {
            m_arrWeekNumbers = new int[m_mapWeeks.Count];
            m_mapWeeks.Keys.CopyTo(m_arrWeekNumbers, 0);
            Array.Sort(m_arrWeekNumbers);
            m_arrExtraMinutes = new int[m_arrWeekNumbers.Length];
            int nExtra = 0;
            for (int i = 0; i < m_arrWeekNumbers.Length; i++)
            {
                nExtra += m_mapWeeks[m_arrWeekNumbers[i]].m_nWorkingMinutes - m_week.m_nWorkingMinutes;
                m_arrExtraMinutes[i] = nExtra;
            }
        }

        /// <summary>
        /// The shifts set in Project's five slots, in minutes from midnight. A finish at or
        /// before the start (Project's midnight is 0:00) ends at the next midnight.
        /// </summary>
        private static List<Shift> GetShifts(params MSP.Shift[] p_arrShifts)
        {
            List<Shift> listShifts = new List<Shift>();
            foreach (MSP.Shift mspShift in p_arrShifts)
            {
                int nStart = GetMinutesFromShift(mspShift.Start);
                int nFinish = GetMinutesFromShift(mspShift.Finish);
                if (nStart < 0 || nFinish < 0)
                    continue;
                if (nFinish <= nStart)
                    nFinish += MINUTES_PER_DAY;
                listShifts.Add(new Shift(nStart, nFinish));
            }
            return listShifts;
        }

        /// <summary>
        /// Days from the epoch, so that day 0 and every 7th day after it is a Sunday.
        /// </summary>
        private static int GetDayNumber(DateTime p_dt)
        {
            return (int)Math.Floor((p_dt.Date - Date.DTEARLIEST).TotalDays);
        }

        private static int FloorDivide(int p_n, int p_nDivisor)
        {
            int nQuotient = p_n / p_nDivisor;
            if (p_n % p_nDivisor != 0 && (p_n < 0) != (p_nDivisor < 0))
                nQuotient--;
            return nQuotient;
        }
    }
}
