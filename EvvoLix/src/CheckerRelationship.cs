using System;
using System.Collections.Generic;
using System.Globalization;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// One link of a task as the checks see it, read from Project's link text such as "12FS+2d"
    /// (UniqueIDPredecessors or UniqueIDSuccessors). The other task is named by its unique ID; a
    /// link to another file keeps only the ID after the last backslash.
    /// </summary>
    public class CheckerRelationship
    {
        private int m_nUID;
        private MSP.PjTaskLinkType m_eType;
        private int m_nLag;
        private string m_sText;

        public CheckerRelationship(string p_sLink)
        {
            m_sText = p_sLink.Trim();
            string s = m_sText;
            int nSlash = s.LastIndexOf('\\');
            if (nSlash >= 0)
            {
                s = s.Substring(nSlash + 1);
            }
            int i = 0;
            while (i < s.Length && char.IsDigit(s[i]))
            {
                ++i;
            }
            m_nUID = i > 0 ? int.Parse(s.Substring(0, i)) : -1;
            s = s.Substring(i).Trim();
            // The type is left out by Project for finish-start links.
            m_eType = MSP.PjTaskLinkType.pjFinishToStart;
            if (s.Length >= 2 && char.IsLetter(s[0]))
            {
                // In Project's own language, as LanguageProbe read its link types.
                m_eType = Relationship.GetRelType(s.Substring(0, 2).ToUpper());
                s = s.Substring(2).Trim();
            }
            // The lag follows with its sign: "+3 days", "-2d" or "+50%" of the predecessor.
            if (s.Length > 1 && (s[0] == '+' || s[0] == '-'))
            {
                int nSign = s[0] == '-' ? -1 : 1;
                string sLag = s.Substring(1).Trim();
                if (sLag.EndsWith("%"))
                {
                    double dPercent;
                    if (double.TryParse(sLag.TrimEnd('%').Replace(Duration.cDecimalSeparator, '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dPercent))
                    {
                        m_nLag = nSign * (int)Math.Round(dPercent);
                    }
                }
                else
                {
                    int nMinutes;
                    MSP.PjFormatUnit eUnits;
                    if (Duration.StringToDuration(sLag, out nMinutes, out eUnits))
                    {
                        m_nLag = nSign * nMinutes;
                    }
                }
            }
        }

        /// <summary>
        /// Splits a link list on the list separator; an empty text gives an empty list.
        /// </summary>
        public static List<CheckerRelationship> ParseList(string p_sLinks)
        {
            List<CheckerRelationship> list = new List<CheckerRelationship>();
            if (string.IsNullOrEmpty(p_sLinks))
            {
                return list;
            }
            char cSeparator = Duration.cListSeparator != '\0' ? Duration.cListSeparator : CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
            foreach (string sLink in p_sLinks.Split(cSeparator))
            {
                if (sLink.Trim().Length > 0)
                {
                    list.Add(new CheckerRelationship(sLink));
                }
            }
            return list;
        }

        public MSP.PjTaskLinkType GetRelType()
        {
            return m_eType;
        }

        public int GetUniqueID()
        {
            return m_nUID;
        }

        /// <summary>
        /// The lag in minutes, or in percent of the predecessor's duration for a percentage lag;
        /// negative for a lead.
        /// </summary>
        public int GetLag()
        {
            return m_nLag;
        }

        public override string ToString()
        {
            return m_sText;
        }
    }
}
