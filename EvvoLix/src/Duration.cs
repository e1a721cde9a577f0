using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Durations as an int count of working minutes, and their text in Project's units. The unit
    /// labels are Project's English ones until LanguageProbe sets those of the installation.
    /// </summary>
    public class Duration
    {
        public static int m_nMinutesPerDay = 480;

        public static int m_nMinutesPerWeek = 2400;

        public static int m_nMinutesPerMonth = 9600;

        /// <summary>
        /// Labels of one minute, hour, day, week and month (0-4), then of two of each (5-9).
        /// </summary>
        public static string[] sDurationUnits = new string[10];

        /// <summary>
        /// Every unit label Project shows, in upper case, and its unit.
        /// </summary>
        public static Dictionary<string, MSP.PjFormatUnit> s_mapDurationUnits = new Dictionary<string, MSP.PjFormatUnit>();

        public static Dictionary<MSP.PjFormatUnit, string> s_mapDurationEnums = new Dictionary<MSP.PjFormatUnit, string>();

        public static bool bAllowPeriodsInDurationUnits;

        public static char cDecimalSeparator;

        public static char cListSeparator;

        // The mark Project puts before (English "e") or after a label for elapsed time.
        static string s_sElapsedBefore;
        static string s_sElapsedAfter;

        // Project's short English unit letters, which it reads in any language.
        static readonly Dictionary<string, MSP.PjFormatUnit> s_mapShortUnits = new Dictionary<string, MSP.PjFormatUnit>
        {
            { "M", MSP.PjFormatUnit.pjMinutes }, { "H", MSP.PjFormatUnit.pjHours }, { "D", MSP.PjFormatUnit.pjDays },
            { "W", MSP.PjFormatUnit.pjWeeks }, { "MO", MSP.PjFormatUnit.pjMonths },
            { "EM", MSP.PjFormatUnit.pjElapsedMinutes }, { "EH", MSP.PjFormatUnit.pjElapsedHours }, { "ED", MSP.PjFormatUnit.pjElapsedDays },
            { "EW", MSP.PjFormatUnit.pjElapsedWeeks }, { "EMO", MSP.PjFormatUnit.pjElapsedMonths },
        };

        static readonly MSP.PjFormatUnit[] s_arrUnits = { MSP.PjFormatUnit.pjMinutes, MSP.PjFormatUnit.pjHours, MSP.PjFormatUnit.pjDays, MSP.PjFormatUnit.pjWeeks, MSP.PjFormatUnit.pjMonths };

        static Duration()
        {
            SetSeparators();
            SetDurationUnits("V2,min,hr,day,wk,mon,mins,hrs,days,wks,mons,e,");
        }

        /// <summary>
        /// Minutes per day, week and month from the project's options, and the separators of the
        /// current culture.
        /// </summary>
        public static void SetStaticVariables(MSP.Project p_project)
        {
            m_nMinutesPerDay = (int)Math.Round(p_project.HoursPerDay * 60);
            m_nMinutesPerWeek = (int)Math.Round(p_project.HoursPerWeek * 60);
            m_nMinutesPerMonth = (int)Math.Round(p_project.DaysPerMonth * p_project.HoursPerDay * 60);
            SetSeparators();
        }

        /// <summary>
        /// Takes the labels from LanguageProbe's string: "V2", the ten labels of sDurationUnits,
        /// then the elapsed marks before and after a label. The labels, and their elapsed forms,
        /// are also what StringToDuration reads.
        /// </summary>
        public static void SetDurationUnits(string p_sDurationUnitsCommas)
        {
            string[] asParts = p_sDurationUnitsCommas.Split(',');
            Array.Copy(asParts, 1, sDurationUnits, 0, 10);
            s_sElapsedBefore = asParts[11];
            s_sElapsedAfter = asParts[12];
            s_mapDurationUnits.Clear();
            s_mapDurationEnums.Clear();
            for (int i = 0; i < 10; i++)
            {
                MSP.PjFormatUnit eUnits = s_arrUnits[i % 5];
                MSP.PjFormatUnit eElapsed = eUnits + 1;
                s_mapDurationUnits[sDurationUnits[i].ToUpper()] = eUnits;
                s_mapDurationUnits[(s_sElapsedBefore + sDurationUnits[i] + s_sElapsedAfter).ToUpper()] = eElapsed;
                s_mapDurationEnums[eUnits] = sDurationUnits[i];
                s_mapDurationEnums[eElapsed] = s_sElapsedBefore + sDurationUnits[i] + s_sElapsedAfter;
            }
        }

        /// <summary>
        /// Reads the duration a user typed in a grid cell: a number, in days when no unit
        /// follows. False when the text is no duration.
        /// </summary>
        public static bool CheckDurationCell(DataGridViewCell p_cell, out int p_nDuration)
        {
            MSP.PjFormatUnit eUnits;
            string s = p_cell.Value == null ? string.Empty : p_cell.Value.ToString();
            return StringToDuration(s, out p_nDuration, out eUnits);
        }

        /// <summary>
        /// Days, as a grid cell shows them: the culture's decimal separator and "d", e.g. "2.5d".
        /// </summary>
        public static string DurationToLocalShortString(int p_nDuration)
        {
            return FormatNumber(p_nDuration / (double)m_nMinutesPerDay, 2, cDecimalSeparator) + "d";
        }

        /// <summary>
        /// Days as text Project accepts in a DurationN field, with the installation's day label
        /// and decimal separator. The digits stop where they fall below the standard error given:
        /// with 480 minutes a day, an error of 30 minutes keeps two decimals, none keeps three.
        /// </summary>
        public static string DurationToMSPStringRounded(int p_nDuration, int p_nSD)
        {
            int nDecimals = 0;
            double dStep = m_nMinutesPerDay;
            while (nDecimals < 5 && dStep > Math.Max(p_nSD, 1))
            {
                dStep /= 10;
                nDecimals++;
            }
            return FormatDays(p_nDuration, nDecimals);
        }

        /// <summary>
        /// Days as they are stored with the options: "." for the decimal point whatever the
        /// culture, and "d", e.g. "2.5d". StringToDuration reads it back.
        /// </summary>
        public static string DurationToStoredString(int p_nDuration)
        {
            return FormatNumber(p_nDuration / (double)m_nMinutesPerDay, 2, '.') + "d";
        }

        /// <summary>
        /// Days with the installation's label, as Project shows a duration: "1 day", "-2.5 days".
        /// </summary>
        public static string DurationToString(int p_nDuration)
        {
            return FormatDays(p_nDuration, 2);
        }

        /// <summary>
        /// Reads a duration or lag such as "+3 days", "-2ed", "1,5 Tage" or "4": a sign, a number
        /// with either decimal separator, and a unit label Project shows (or one of its short
        /// English letters); without a unit it is in days. False, with 0 days, for text that is
        /// not a duration (a lag in percent among them).
        /// </summary>
        public static bool StringToDuration(string p_s, out int p_nDuration, out MSP.PjFormatUnit p_eUnits)
        {
            p_nDuration = 0;
            p_eUnits = MSP.PjFormatUnit.pjDays;
            string s = p_s.Trim();
            int i = 0;
            while (i < s.Length && ("+-.0123456789".IndexOf(s[i]) >= 0 || s[i] == cDecimalSeparator))
                i++;
            double dValue;
            if (!double.TryParse(s.Substring(0, i).Replace(cDecimalSeparator, '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                return false;

            string sUnits = s.Substring(i).Trim().ToUpper();
            MSP.PjFormatUnit eUnits = MSP.PjFormatUnit.pjDays;
            if (sUnits.Length > 0 && !s_mapDurationUnits.TryGetValue(sUnits, out eUnits) && !s_mapShortUnits.TryGetValue(sUnits, out eUnits))
                return false;
            p_eUnits = eUnits;
            p_nDuration = (int)Math.Round(dValue * GetMinutesPerUnit(eUnits));
            return true;
        }

        /// <summary>
        /// Working minutes in one of the unit; elapsed units count round the clock, an elapsed
        /// month being 30 elapsed days, as in Project.
        /// </summary>
        static int GetMinutesPerUnit(MSP.PjFormatUnit p_eUnits)
        {
            int nUnits = (int)p_eUnits;
            // The estimated units are 32 above their plain ones.
            switch ((MSP.PjFormatUnit)(nUnits >= 35 ? nUnits - 32 : nUnits))
            {
                case MSP.PjFormatUnit.pjHours:
                case MSP.PjFormatUnit.pjElapsedHours:
                    return 60;
                case MSP.PjFormatUnit.pjDays:
                    return m_nMinutesPerDay;
                case MSP.PjFormatUnit.pjElapsedDays:
                    return 1440;
                case MSP.PjFormatUnit.pjWeeks:
                    return m_nMinutesPerWeek;
                case MSP.PjFormatUnit.pjElapsedWeeks:
                    return 10080;
                case MSP.PjFormatUnit.pjMonths:
                    return m_nMinutesPerMonth;
                case MSP.PjFormatUnit.pjElapsedMonths:
                    return 43200;
            }
            return 1;
        }

        static string FormatDays(int p_nDuration, int p_nDecimals)
        {
            double dDays = Math.Round(p_nDuration / (double)m_nMinutesPerDay, p_nDecimals);
            return FormatNumber(dDays, p_nDecimals, cDecimalSeparator) + " " + (Math.Abs(dDays) == 1 ? sDurationUnits[2] : sDurationUnits[7]);
        }

        static string FormatNumber(double p_dValue, int p_nDecimals, char p_cDecimalSeparator)
        {
            string sFormat = p_nDecimals > 0 ? "0." + new string('#', p_nDecimals) : "0";
            return Math.Round(p_dValue, p_nDecimals).ToString(sFormat, CultureInfo.InvariantCulture).Replace('.', p_cDecimalSeparator);
        }

        static void SetSeparators()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            cDecimalSeparator = culture.NumberFormat.NumberDecimalSeparator[0];
            string sListSeparator = culture.TextInfo.ListSeparator;
            cListSeparator = sListSeparator.Length == 1 ? sListSeparator[0] : ',';
        }
    }
}
