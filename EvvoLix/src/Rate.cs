/*
 * Holds one resource rate entry: a start value kept as given, plus a per-use cost and a rate that
 * Decode turns into doubles. Decode accepts null, a double or text such as "12.50/h". From the
 * text before any slash it keeps the first run of digits, signs, commas and points. It then
 * divides that number by the minutes in the unit named after the slash, using Duration's unit map
 * and minute counts, so a rate comes out per minute.
 */
using System;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    class Rate
    {
        public int m_dateStart;
        public double m_dRate;
        public double m_dPerUse;

        /// <summary>
        /// Any argument that is neither null, a double nor a string decodes to 0, and so does a
        /// failed parse.
        /// </summary>
        public Rate(int p_date, object p_oPerUse, object p_oRate)
        {
            m_dateStart = p_date;
            m_dPerUse = Decode(p_oPerUse);
            m_dRate = Decode(p_oRate);
        }
        
        public static double Decode(object p_oData)
        {
            string strData = string.Empty;
            try
            {
                if (p_oData == null)
                {
                    return 0;
                }
                if (p_oData is double)
                {
                    return (double)p_oData;
                }
                if (!(p_oData is string))
                {
                    return 0;
                }
                strData = (string)p_oData;
                string[] astrParts = strData.Split('/');
                string strNumber = astrParts[0];
                MSP.PjFormatUnit eUnits;
                int nDigitsStart = -1;
                int nDigitsEnd = -1;
                // The scan finds the first unbroken run of numeric characters. A non-numeric
                // character ends the scan only after the run has begun, so leading text such as a
                // currency sign is skipped: "$12.50" gives start 1 and end 4, and Substring yields
                // "12.50".
                for (int i = 0; i < strNumber.Length; i++)
                {
                    char c = strNumber[i];
                    if ("0123456789-,.".IndexOf(c) >= 0)
                    {
                        if (nDigitsStart < 0)
                        {
                            nDigitsStart = i;
                        }
                        nDigitsEnd = i;
                    }
                    else
                    {
                        if (nDigitsStart >= 0)
                        {
                            break;
                        }
                    }
                }
                if (nDigitsStart < 0 || nDigitsEnd < 0)
                {
                    return 0;
                }
                strNumber = strNumber.Substring(nDigitsStart, nDigitsEnd - nDigitsStart + 1);
                if (strNumber == string.Empty)
                {
                    return 0;
                }
                // Parsing uses the current culture. A run such as "-" or "1.2.3" throws and is
                // handled by the catch, which returns 0.
                double dRate = double.Parse(strNumber);
                // Without a slash, the number is returned without any unit scaling.
                if (astrParts.Length == 1)
                {
                    return dRate;
                }
                // A suffix missing from the map leaves eUnits at its default value, so it falls to
                // the default(PjFormatUnit) case below rather than the final default.
                Duration.s_mapDurationUnits.TryGetValue(astrParts[1].ToUpper(), out eUnits);
                switch (eUnits)
                {
                    case MSP.PjFormatUnit.pjMinutes:
                        return dRate;

                    case MSP.PjFormatUnit.pjHours:
                        return dRate / 60;

                    case MSP.PjFormatUnit.pjDays:
                        return dRate / Duration.m_nMinutesPerDay;

                    case MSP.PjFormatUnit.pjWeeks:
                        return dRate / Duration.m_nMinutesPerWeek;

                    case MSP.PjFormatUnit.pjMonths:
                        return dRate / Duration.m_nMinutesPerMonth;

                    // This label cannot equal any unit listed above, since duplicate case values
                    // would not compile. It divides by twelve months of minutes.
                    case default(MSP.PjFormatUnit):
                        return dRate / (Duration.m_nMinutesPerMonth * 12);

                    default:
                        return dRate;
                }
            }
            catch (Exception excep)
            {
                // The error is reported with the raw text, and 0 is returned instead of passing
                // the exception to the caller.
                TopLevelObject.ShowMessage(excep.Message, "Decode Resource Rate Object: " + strData);
                return 0;
            }
        }
    }
}
