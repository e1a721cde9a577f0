/*
 * Bundles a data type character, an index and a populated flag in public, writable fields.
 */
using System.Windows.Forms;

using System.Security.Cryptography;

namespace EvvoLix
{
    public class MappingData
	{
		public char m_cDataType;
		public int m_nIndex;
		public bool m_bPopulated;
		/// <summary>
		/// Copies each argument unchanged into its matching field.
		/// </summary>
		public MappingData(char p_cDataType, int p_nIndex, bool p_bPopulated)
		{
			m_cDataType = p_cDataType;
			m_nIndex = p_nIndex;
			m_bPopulated = p_bPopulated;
		}
	}
}
