/*
 * Models one weekly work pattern as shifts measured in minutes from the start of the week, and
 * checks it against a single day of a Project calendar. The constructors start either from an
 * empty week or from a deep copy of another week. Both IsStandardShiftPattern overloads take the
 * shifts that fall inside one day and compare them in order with that day's Shift1 to Shift5,
 * after shifting the Project times by the day's offset.
 */
using Microsoft.Office.Interop.MSProject;
using System;
using System.Collections.Generic;

namespace EvvoLix
{
    class StandardWorkWeek : SubCalendar
    {
        public StandardWorkWeek()
        {
            m_nWorkingMinutes = 0;
            // 10080 is 7 × 1440, the minutes in a full week.
            m_nCalendarMinutes = 10080;
            m_listShifts = new List<Shift>();
        }

        public StandardWorkWeek(StandardWorkWeek p_other)
        {
            DeepClone(p_other);
        }

        public void DeepClone(StandardWorkWeek p_other)
        {
            m_nWorkingMinutes = p_other.m_nWorkingMinutes;
            m_nCalendarMinutes = p_other.m_nCalendarMinutes;
            // Each Shift is rebuilt with new Shift(shift), so editing this copy's shifts leaves
            // the source week's shifts untouched.
            m_listShifts = new List<Shift>();
            foreach (Shift shift in p_other.m_listShifts)
            {
                m_listShifts.Add(new Shift(shift));
            }
        }

        public Boolean IsStandardShiftPattern(WorkWeekDay p_wwd)
        {
            // Index 1 maps to minute 0, so a day's offset is (Index − 1) × 1440; for example,
            // Index 2 gives 1440.
            int nWeekDay = (p_wwd.Index - 1) * 1440;
            int nShiftIndex = 1;
            Microsoft.Office.Interop.MSProject.Shift shift;

            // The continue and break steps assume m_listShifts is in ascending start order; a
            // shift that starts after the day ends stops the scan.
            for (int i = 0; i < this.m_listShifts.Count; i++)
            {
                if (m_listShifts[i].m_nStart < nWeekDay)
                {
                    continue;
                }
                else if (m_listShifts[i].m_nStart >= nWeekDay + 1440)
                {
                    break;
                }

                // A sixth shift inside the day gives index 6, and GetShift returns null, so the
                // result is false.
                shift = GetShift(p_wwd, nShiftIndex);
                if (shift == null)
                {
                    return false;
                }

                // Example: with offset 1440, a stored shift 1920–2400 matches only a Project shift
                // whose start and finish give 480 and 960 minutes.
                if (m_listShifts[i].m_nStart != Calendar.GetMinutesFromShift(shift.Start) + nWeekDay
                            || m_listShifts[i].m_nFinish != Calendar.GetMinutesFromShift(shift.Finish) + nWeekDay)
                {
                    return false;
                }
                nShiftIndex++;
            }
            
            // When fewer than five shifts matched, the next Project slot must give negative
            // minutes for both start and finish, or the day holds extra shifts.
            if (nShiftIndex <= 5)
            {
                shift = GetShift(p_wwd, nShiftIndex);
                if (Calendar.GetMinutesFromShift(shift.Start) >= 0
                            || Calendar.GetMinutesFromShift(shift.Finish) >= 0)
                    return false;
            }
            

            return true;
        }
        public Boolean IsStandardShiftPattern(DateTime p_date, Period p_pd)
        {
            // DayOfWeek numbers Sunday as 0, so Sunday starts at minute 0 and Monday at 1440.
            int nWeekDay = ((int)p_date.DayOfWeek) * 1440;
            int nShiftIndex = 1;
            Microsoft.Office.Interop.MSProject.Shift shift;

            for (int i = 0; i < this.m_listShifts.Count; i++)
            {
                if (m_listShifts[i].m_nStart < nWeekDay)
                {
                    continue;
                }
                else if (m_listShifts[i].m_nStart >= nWeekDay + 1440)
                {
                    break;
                }

                // Same matching rule as the WorkWeekDay overload, but the shifts come from the
                // Period.
                shift = GetShift(p_pd, nShiftIndex);
                if (shift == null)
                {
                    return false;
                }

                if (m_listShifts[i].m_nStart != Calendar.GetMinutesFromShift(shift.Start) + nWeekDay
                            || m_listShifts[i].m_nFinish != Calendar.GetMinutesFromShift(shift.Finish) + nWeekDay)
                {
                    return false;
                }
                nShiftIndex++;
            }

            if (nShiftIndex <= 5)
            {
                shift = GetShift(p_pd, nShiftIndex);
                if (Calendar.GetMinutesFromShift(shift.Start) >= 0
                            || Calendar.GetMinutesFromShift(shift.Finish) >= 0)
                    return false;
            }


            return true;
        }

        /// <summary>
        /// Maps 1–5 to the day's numbered shift properties; any other index gives null, which the
        /// caller treats as a mismatch.
        /// </summary>
        private Microsoft.Office.Interop.MSProject.Shift GetShift(WorkWeekDay p_wwd, int p_index)
        {
            switch (p_index)
            {
                case 1:
                    return p_wwd.Shift1;
                case 2:
                    return p_wwd.Shift2;
                case 3:
                    return p_wwd.Shift3;
                case 4:
                    return p_wwd.Shift4;
                case 5:
                    return p_wwd.Shift5;
                default:
                    return null;
            }
        }
        private Microsoft.Office.Interop.MSProject.Shift GetShift(Period p_pd, int p_index)
        {
            switch (p_index)
            {
                case 1:
                    return p_pd.Shift1;
                case 2:
                    return p_pd.Shift2;
                case 3:
                    return p_pd.Shift3;
                case 4:
                    return p_pd.Shift4;
                case 5:
                    return p_pd.Shift5;
                default:
                    return null;
            }
        }
        public override void Trace()
        {

        }
    }
}
