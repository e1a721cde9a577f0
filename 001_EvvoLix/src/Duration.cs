using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Duration
    {
        public static int m_nMinutesPerDay;

        public static int m_nMinutesPerWeek;

        public static int m_nMinutesPerMonth;

        public static string[] sDurationUnits;

        public static Dictionary<string, MSP.PjFormatUnit> s_mapDurationUnits;

        public static Dictionary<MSP.PjFormatUnit, string> s_mapDurationeNums;

        public static bool bAllowPeriodsInDurationUnits;

        public static char cDecimalSeparator;

        public static char cListSeparator;

        public static void SetStaticVariables(MSP.Project p_project)
        {
            throw new NotImplementedException();
        }

        public static void SetDurationUnits(string p_sDurationUnitsCommas)
        {
            throw new NotImplementedException();
        }

        public static bool CheckDurationCell(DataGridViewCell p_cell, out int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public static string DurationToLocalShortString(int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public static string DurationToMSPStringRounded(int p_nDuration, int p_nSD)
        {
            throw new NotImplementedException();
        }

        public static string DurationToStoredString(int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public static string DurationToString(int p_nDuration)
        {
            throw new NotImplementedException();
        }

        public static bool StringToDuration(string p_s, out int p_nDuration, out MSP.PjFormatUnit p_eUnits)
        {
            throw new NotImplementedException();
        }
    }
}
