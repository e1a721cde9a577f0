/*
 * A text-box column whose rows can each get a button cell labelled R when valid, or an empty text
 * cell otherwise.
 */
using System.Xml.Serialization;
using System.Windows.Forms;

namespace EvvoLix
{
	public class RedundantButtonColumn : DataGridViewTextBoxColumn
	{
		public RedundantButtonColumn()
		{
		}

		public DataGridViewCell GetCell(bool p_bValid)
		{
			if (p_bValid)
			{
				return new DataGridViewButtonCell { Value = "R" };
			}
			else
			{
				return new DataGridViewTextBoxCell();
			}
		}
	}
}
