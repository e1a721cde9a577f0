// Stands in for Microsoft Project: a duration as Project holds it (minutes and the unit it shows in),
// and the duration text Project reads and writes with English labels ("3 days", "1 ewk", "2.5 hrs?").
using System;
using System.Globalization;
using System.Xml;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A duration in minutes with the unit Project displays it in.
    /// </summary>
    public struct DurationValue
    {
        /// <summary>Length in minutes.</summary>
        public double Minutes;

        /// <summary>Unit the duration is shown in: one of the PjFormatUnit values.</summary>
        public PjFormatUnit Units;

        // Singular and plural labels of minutes, hours, days, weeks and months, as Project shows
        // them by default; elapsed units put "e" in front.
        private static readonly string[] s_asSingular = { "min", "hr", "day", "wk", "mon" };
        private static readonly string[] s_asPlural = { "mins", "hrs", "days", "wks", "mons" };

        // Every spelling Project accepts for each unit when text is typed, in the same order.
        private static readonly string[][] s_asAccepted =
        {
            new[] { "m", "min", "mins", "minute", "minutes" },
            new[] { "h", "hr", "hrs", "hour", "hours" },
            new[] { "d", "dy", "dys", "day", "days" },
            new[] { "w", "wk", "wks", "week", "weeks" },
            new[] { "mo", "mon", "mons", "month", "months" },
        };

        public DurationValue(double p_dMinutes, PjFormatUnit p_eUnits)
        {
            Minutes = p_dMinutes;
            Units = p_eUnits;
        }

        /// <summary>Whole minutes, as the object model returns durations.</summary>
        public int WholeMinutes
        {
            get { return (int)Math.Round(Minutes); }
        }

        /// <summary>The unit without the estimated mark: minutes, elapsed minutes, ... elapsed months.</summary>
        public static PjFormatUnit BaseUnit(PjFormatUnit p_eUnits)
        {
            int nUnits = (int)p_eUnits;
            return (PjFormatUnit)(nUnits >= 35 ? nUnits - 32 : nUnits);
        }

        public static bool IsElapsed(PjFormatUnit p_eUnits)
        {
            return (int)BaseUnit(p_eUnits) % 2 == 0;
        }

        public static bool IsEstimated(PjFormatUnit p_eUnits)
        {
            return (int)p_eUnits >= 35;
        }

        /// <summary>
        /// Minutes in one of the unit, by the project's minutes per day and week and days per
        /// month; elapsed units count round the clock, an elapsed month being 30 elapsed days.
        /// </summary>
        public static double MinutesPerUnit(PjFormatUnit p_eUnits, ProjectDocument p_project)
        {
            switch (BaseUnit(p_eUnits))
            {
                case PjFormatUnit.pjMinutes:
                case PjFormatUnit.pjElapsedMinutes:
                    return 1;
                case PjFormatUnit.pjHours:
                case PjFormatUnit.pjElapsedHours:
                    return 60;
                case PjFormatUnit.pjDays:
                    return p_project.MinutesPerDay;
                case PjFormatUnit.pjElapsedDays:
                    return 1440;
                case PjFormatUnit.pjWeeks:
                    return p_project.MinutesPerWeek;
                case PjFormatUnit.pjElapsedWeeks:
                    return 10080;
                case PjFormatUnit.pjMonths:
                    return p_project.MinutesPerDay * p_project.DaysPerMonth;
                case PjFormatUnit.pjElapsedMonths:
                    return 43200;
            }

            throw new ArgumentException("Unknown duration unit " + ((int)p_eUnits).ToString());
        }

        /// <summary>
        /// Text of the duration in its unit, e.g. "3 days", "1 ewk", "0.15 mons", "1 day?".
        /// </summary>
        public string Format(ProjectDocument p_project)
        {
            return Format(Minutes, Units, p_project);
        }

        public static string Format(double p_dMinutes, PjFormatUnit p_eUnits, ProjectDocument p_project)
        {
            double dValue = Math.Round(p_dMinutes / MinutesPerUnit(p_eUnits, p_project), 2);
            int nIndex = ((int)BaseUnit(p_eUnits) - 3) / 2;
            string sLabel = (Math.Abs(dValue) == 1) ? s_asSingular[nIndex] : s_asPlural[nIndex];
            if (IsElapsed(p_eUnits))
            {
                sLabel = "e" + sLabel;
            }

            return dValue.ToString("0.##", CultureInfo.CurrentCulture) + " " + sLabel + (IsEstimated(p_eUnits) ? "?" : string.Empty);
        }

        /// <summary>
        /// Reads duration text as Project does: a number, then an optional unit (any accepted
        /// spelling, "e" in front for elapsed) and an optional "?" for estimated. A number without a
        /// unit is in the project's default duration units, and blank text is zero of them. Text
        /// that is no duration throws, as Project refuses it.
        /// </summary>
        public static DurationValue Parse(string p_sText, ProjectDocument p_project)
        {
            string sText = (p_sText ?? string.Empty).Trim();
            PjFormatUnit eDefault = (PjFormatUnit)(int)p_project.DefaultDurationUnits;
            if (sText.Length == 0)
            {
                return new DurationValue(0, eDefault);
            }

            bool bEstimated = sText.EndsWith("?");
            if (bEstimated)
            {
                sText = sText.Substring(0, sText.Length - 1).TrimEnd();
            }

            string sDecimal = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            int nEnd = 0;
            while (nEnd < sText.Length && (char.IsDigit(sText[nEnd]) || sText[nEnd] == '.' || sText[nEnd] == '+' || sText[nEnd] == '-'
                || sText.Substring(nEnd).StartsWith(sDecimal)))
            {
                nEnd++;
            }

            double dValue;
            string sNumber = sText.Substring(0, nEnd);
            if (!double.TryParse(sNumber, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue)
                && !double.TryParse(sNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                throw new FormatException("The duration \"" + p_sText + "\" is not valid.");
            }

            string sUnit = sText.Substring(nEnd).Trim().ToLowerInvariant();
            PjFormatUnit eUnits = eDefault;
            if (sUnit.Length > 0)
            {
                eUnits = UnitFromLabel(sUnit, p_sText);
            }

            if (bEstimated)
            {
                eUnits = (PjFormatUnit)((int)eUnits + 32);
            }

            return new DurationValue(dValue * MinutesPerUnit(eUnits, p_project), eUnits);
        }

        private static PjFormatUnit UnitFromLabel(string p_sUnit, string p_sText)
        {
            for (int nPass = 0; nPass < 2; nPass++)
            {
                // The plain spellings are tried first, so that "mo" is a month and not elapsed "o".
                string sUnit = p_sUnit;
                if (nPass == 1)
                {
                    if (!sUnit.StartsWith("e"))
                    {
                        break;
                    }

                    sUnit = sUnit.Substring(1);
                }

                for (int nIndex = 0; nIndex < s_asAccepted.Length; nIndex++)
                {
                    if (Array.IndexOf(s_asAccepted[nIndex], sUnit) >= 0)
                    {
                        return (PjFormatUnit)(3 + 2 * nIndex + nPass);
                    }
                }
            }

            throw new FormatException("The duration \"" + p_sText + "\" is not valid.");
        }

        /// <summary>A duration given as text, or as a number of minutes kept in p_eUnits.</summary>
        public static DurationValue FromObject(object p_value, PjFormatUnit p_eUnits, ProjectDocument p_project)
        {
            if (p_value is string)
            {
                return Parse((string)p_value, p_project);
            }

            return new DurationValue(Convert.ToDouble(p_value, CultureInfo.InvariantCulture), p_eUnits);
        }

        /// <summary>Reads a duration of Microsoft Project XML, e.g. "PT8H0M0S".</summary>
        public static double MinutesFromMspdi(string p_s)
        {
            return XmlConvert.ToTimeSpan(p_s).TotalMinutes;
        }

        /// <summary>Writes minutes as Microsoft Project XML writes a duration: "PT8H0M0S".</summary>
        public static string MinutesToMspdi(double p_dMinutes)
        {
            string sSign = p_dMinutes < 0 ? "-" : string.Empty;
            long nSeconds = (long)Math.Round(Math.Abs(p_dMinutes) * 60);
            return sSign + "PT" + (nSeconds / 3600).ToString(CultureInfo.InvariantCulture) + "H" + (nSeconds / 60 % 60).ToString(CultureInfo.InvariantCulture)
                + "M" + (nSeconds % 60).ToString(CultureInfo.InvariantCulture) + "S";
        }
    }
}
