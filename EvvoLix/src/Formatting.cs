using Microsoft.Office.Interop.MSProject;
using System;
using System.Globalization;
using System.Linq;

namespace EvvoLix
{
    /// <summary>
    /// A class to apply formatting rules as dictated by the MSP Project's regional settings to
    /// schedule statistics. This is used for pre-formatting
    /// text prior to displaying them in the task pane.
    /// </summary>
    class Formatting
    {
        public static string CurrencySymbol = "$";
        public static PjPlacement CurrencySymbolPosition;
        /// <summary>
        /// Cloned because the current culture's NumberFormatInfo is usually read-only, and the
        /// setter below assigns to it.
        /// </summary>
        public static NumberFormatInfo NumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

        /// <summary>
        /// Reset static variables defining local settings for CurrencySymbol and CurrencySymbolPosition
        /// </summary>
        public static void SetFormattingStaticVariables(Project p_project)
        {
            try
            {
                if (p_project.CurrencySymbol != null)
                {
                    NumberFormat.CurrencySymbol = p_project.CurrencySymbol;
                    CurrencySymbol = p_project.CurrencySymbol;
                }

                // The cast relies on PjPlacement values matching the .NET positive currency
                // patterns: 0 is "$n", 1 is "n$", 2 is "$ n" and 3 is "n $". The negative
                // patterns are numbered otherwise; these keep the same placement: "($n)", "-n$",
                // "-$ n" and "-n $".
                NumberFormat.CurrencyPositivePattern = (int)p_project.CurrencySymbolPosition;
                NumberFormat.CurrencyNegativePattern = new int[] { 0, 5, 9, 8 }[(int)p_project.CurrencySymbolPosition];

                // Kept separately because the string branch of FormatCurrency places the symbol
                // itself and does not use NumberFormat.
                CurrencySymbolPosition = p_project.CurrencySymbolPosition;
            }
            catch (Exception e)
            {
                // Errors are shown, not rethrown, so the previous formatting settings stay in
                // effect.
                TopLevelObject.ShowMessage(e.Message, "Setting Numeric and Currency Format Information");
            }
        }

        /// <summary>
        /// Format a double or int value to a representation of currency in the local format.
        /// </summary>
        public static string FormatCurrency(Object p_oValue)
        {
            return FormatCurrency(p_oValue, null);
        }

        /// <summary>
        /// Format a double or int value to a currency representation according to format string.
        /// </summary>
        /// <param name="p_sFormat"> A format string "C0" "C2" etc.</param>
        public static string FormatCurrency(Object p_oValue, string p_sFormat)
        {
            // Numeric values are formatted by .NET. Strings fall through to the manual grouping
            // below, and any other type becomes the not-available text.
            if (p_sFormat != null)
            {
                if (p_oValue is int)
                {
                    return ((int)p_oValue).ToString(p_sFormat, NumberFormat);
                }
                else if (p_oValue is double)
                {
                    return ((double)p_oValue).ToString(p_sFormat, NumberFormat);
                }
                else if (!(p_oValue is string))
                {
                    return MSPDataAccess.NotAvailableStringLocal;
                }
            }
            else
            {
                if (p_oValue is int)
                {
                    return ((int)p_oValue).ToString("C2", NumberFormat);
                }
                else if (p_oValue is double)
                {
                    return ((double)p_oValue).ToString("C0", NumberFormat);
                }
                else if (!(p_oValue is string))
                {
                    return MSPDataAccess.NotAvailableStringLocal;
                }
            }

            // A string is treated as an already-formatted number whose digits only need group
            // separators and symbol placement.
            string l_s = p_oValue.ToString();
            if (l_s == "NA" || l_s == MSPDataAccess.NotAvailableStringLocal)
            {
                return MSPDataAccess.NotAvailableStringLocal;
            }
        string l_sDecimalSep = NumberFormat.CurrencyDecimalSeparator;
            string l_sGroupSep = NumberFormat.CurrencyGroupSeparator;

            int[] l_iGroups = NumberFormat.NumberGroupSizes;
            int l_iGroupSize = 3;
            // Only the first group size is used, with 3 as the default when the culture gives
            // none. A size of 0 skips grouping.
            if (l_iGroups.Count() > 0)
            {
                l_iGroupSize = l_iGroups[0];
            }

            //strip off the currency symbol so we can add our own back in.
            if (l_s.IndexOf(CurrencySymbol) == 0)
            {
                l_s = l_s.Substring(CurrencySymbol.Length);
            }

            if (l_iGroupSize > 0)
            {
                int l_iDecimal = l_s.IndexOf(l_sDecimalSep);
                if (l_iDecimal < 0)
                {
                    l_iDecimal = l_s.Length;
                }


                // Separators are inserted from the decimal point leftward. For example,
                // "1234567.5" with size 3 gives "1234,567.5" and then "1,234,567.5", and the loop
                // stops once the start reaches 0 or below.
                int l_iStart = l_iDecimal - l_iGroupSize;
                while (l_iStart > 0)
                {
                    l_s = l_s.Insert(l_iStart, l_sGroupSep);
                    l_iStart = l_iStart - l_iGroupSize;
                }
            }

            // Any placement not listed falls back to the symbol before the amount with no space.
            switch(CurrencySymbolPosition)
            {
                case PjPlacement.pjBefore:
                    return CurrencySymbol + l_s;
                case PjPlacement.pjBeforeWithSpace:
                    return CurrencySymbol + " " +l_s;
                case PjPlacement.pjAfter:
                    return l_s + CurrencySymbol;
                case PjPlacement.pjAfterWithSpace:
                    return l_s + " " + CurrencySymbol;
            }
            return CurrencySymbol + l_s;
        }

        /// <summary>
        /// Format Project constants for variables to remove project prefixes and separate words.
        /// </summary>
        public static string FormatMSPEnum(string p_s)
        {
            string l_s = p_s;
            // Requires more than two characters, so "pj" on its own is returned unchanged.
            if (l_s.Length > 2 && l_s.Substring(0, 2) == "pj")
            {
                l_s = l_s.Substring(2);
            }

            // Constraint abbreviations are all capitals and would otherwise be split into single
            // letters.
            if (l_s == "ASAP")
            {
                l_s = "As Soon as Possible";
            }
            else if (l_s == "ALAP")
            {
                l_s = "As Late as Possible";
            }
            else if (l_s == "SNET")
            {
                l_s = "Start no Earlier than";
            }
            else if (l_s == "SNLT")
            {
                l_s = "Start no Later than";
            }
            else if (l_s == "FNET")
            {
                l_s = "Finish no Earlier than";
            }
            else if (l_s == "FNLT")
            {
                l_s = "Finish no Later than";
            }
            else if (l_s == "MSO")
            {
                l_s = "Must Start on";
            }
            else if (l_s == "MFO")
            {
                l_s = "Must Finish on";
            }
            else
            {
                // Walks backward so each insertion does not shift characters still to be checked.
                // Stopping at index 1 avoids a leading space. For example, "pjTaskStart" becomes
                // "Task Start".
                for (int i = l_s.Length - 1; i > 0; i--)
                {
                    if (Char.IsUpper(l_s[i]))
                    {
                        l_s = l_s.Insert(i, " ");
                    }
                }
            }
            return l_s;
        }

    }
}
