using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Date
    {
        public const int EARLIEST = 0;

        public static DateTime DTEARLIEST;

        public static MSP.PjWeekday m_startDOW;

        public static void SetStaticVariables(MSP.Project p_project)
        {
            throw new NotImplementedException();
        }

        public static int DateTimeToDate(object p_dateTime)
        {
            throw new NotImplementedException();
        }

        public static DateTime DateToDateTime(int p_date)
        {
            throw new NotImplementedException();
        }

        public static string FormatDate(DateTime p_dateTime, string p_sFormat)
        {
            throw new NotImplementedException();
        }

        public static string FormatDate(int p_date, string p_sFormat)
        {
            throw new NotImplementedException();
        }

        public static bool IsValidMSPDate(DateTime p_dateTime)
        {
            throw new NotImplementedException();
        }

        public static bool IsValidMSPDate(int p_date)
        {
            throw new NotImplementedException();
        }
    }
}
