/*
 * Pairs a display name with a short code made of a type character followed by an index, and sorts
 * and prints by name.
 */
using System;

namespace EvvoLix
{
    public class FullMonteFieldSpec : IComparable
    {
        public string m_sCode;
        public string m_sName;

        public FullMonteFieldSpec (char p_cType, int p_nIndex, string p_sName)
        {
            // Type 'X' with index 7 gives code "X7".
            m_sCode = new string (p_cType, 1);
            m_sCode += p_nIndex.ToString();
            m_sName = p_sName;
        }

        int IComparable.CompareTo(object p_other)
        {
            return m_sName.CompareTo((p_other as FullMonteFieldSpec).m_sName);
        }

        public override string ToString()
        {
            return m_sName;
        }
    }
}
