/*
 * Describes a Microsoft Project field by its PjField value, name, data-type character and index.
 * Its code is "M" followed by the index, and instances sort and print by name.
 */
using System;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class MSPFieldSpec : IComparable
    {
        public PjField m_eField;
        public int m_nIndex;
        public string m_sName;
        public string m_sCode;
        public char m_cDataType;

        public MSPFieldSpec (PjField p_eField, string p_sField, char p_cDataType, int p_nIndex)
        {
            m_eField = p_eField;
            m_sName = p_sField;
            m_cDataType = p_cDataType;
            m_nIndex = p_nIndex;
            // Index 12 gives code "M12".
            m_sCode = "M" + p_nIndex.ToString();
        }

        int IComparable.CompareTo(object p_other)
        {
            // The other object must be an MSPFieldSpec; any other type leaves the cast null.
            return m_sName.CompareTo((p_other as MSPFieldSpec).m_sName);
        }

        public override string ToString()
        {
            return m_sName;
        }
    }
}
