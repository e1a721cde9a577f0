using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Calendar
    {
        public Calendar(MSP.Calendar p_mspCalendar)
        {
            throw new NotImplementedException();
        }

        public static void SetStaticVariables(MSP.Project p_project)
        {
            throw new NotImplementedException();
        }

        public static void SetLocalNoCalendarString(string p_s)
        {
            throw new NotImplementedException();
        }

        public static Calendar GetElapsedCalendar()
        {
            throw new NotImplementedException();
        }

        public static int GetMinutesFromShift(object p_shiftTime)
        {
            throw new NotImplementedException();
        }

        public int AddLatest(int p_date, int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public int AddEarliest(int p_date, int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public int AddLatestSpecial(int p_date, int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public int AddEarliestSpecial(int p_date, int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public int Subtract(int p_date2, int p_date1)
        {
            throw new NotImplementedException();
        }
    }
}
