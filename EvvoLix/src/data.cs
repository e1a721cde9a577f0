/*
 * Holds small data objects for bar chart layout: SortSpec wraps a sort choice and gives its
 * display label, LineSpec records a line's number, height and offset, and TemporaryBarObject
 * carries one bar's dates, fields, color and requested height. A bar's drawn height and offset are
 * read from its LineSpec, so that line's height and offset should be final before a bar is asked
 * for them.
 */
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace EvvoLix
{
    public class SortSpec
    {
	    private BarchartColumn.BarSort m_eSort;

	    public SortSpec(BarchartColumn.BarSort p_eSort)
	    {
		    m_eSort=p_eSort;
	    }

        /// <summary>
        /// Maps START, FINISH and LENGTH to labels; any other value, including one outside the
        /// enum, yields "(None)".
        /// </summary>
        public static string GetString(BarchartColumn.BarSort p_eSort)
        {
            if (p_eSort == BarchartColumn.BarSort.START)
                return "Start";
            else if (p_eSort == BarchartColumn.BarSort.FINISH)
                return "Finish";
            else if (p_eSort == BarchartColumn.BarSort.LENGTH)
                return "Bar Length";
            else
                return "(None)";
        }

	    /// <summary>
	    /// Gives the same label as GetString for the stored sort.
	    /// </summary>
	    public override string ToString()
	    {
            return SortSpec.GetString(m_eSort);
	    }

	    public BarchartColumn.BarSort GetSort()
	    {	return m_eSort; }
    }

    public class LineSpec
    {
	    private int m_nLineNumber;
	    private int m_nHeight;
	    private int m_nOffset;

	    public LineSpec(int p_nLineNumber, int p_nHeight)
	    {
		    m_nLineNumber=p_nLineNumber;
		    m_nHeight=p_nHeight;
	    }

	    /// <summary>
	    /// Only grows the height, so repeated calls keep the largest value seen; SetHeight is the
	    /// way to shrink it.
	    /// </summary>
	    public void UpdateHeight(int p_nHeight)
	    {
		    if (p_nHeight > m_nHeight)
			    m_nHeight=p_nHeight;
	    }

	    public void SetHeight(int p_nHeight)
	    {	m_nHeight=p_nHeight; }

	    public void SetOffset(int p_nOffset)
	    {	m_nOffset=p_nOffset; }

	    /// <summary>
	    /// The cast truncates toward zero: a factor of 0.5 on height 15 gives 7.
	    /// </summary>
	    public void AdjustHeight(double p_dFactor)
	    {
		    m_nHeight=(int) (p_dFactor*m_nHeight);
	    }

	    public int GetHeight()
	    {	return m_nHeight; }

	    public int GetOffset()
	    {	return m_nOffset; }

	    public void SetLineNumber(int p_nLineNumber)
	    {	m_nLineNumber=p_nLineNumber; }

	    public int GetLineNumber()
	    {	return m_nLineNumber; }
    }

    public class TemporaryBarObject
    {
	    public string m_sDate1;
	    public string m_sDate2;
	    public BarchartColumn.BarSort m_eSort;
	    public LineSpec m_ls;
	    public Color m_color;
	    public int m_nHeight;
	    public MSPFieldSpec m_fs1;
	    public MSPFieldSpec m_fs2;
	    public bool m_bIsSortBar;
	    public BarchartColumn.DataType m_eDataType;

	    public TemporaryBarObject(string p_sDate1, string p_sDate2, MSPFieldSpec p_fs1, MSPFieldSpec p_fs2, BarchartColumn.BarSort p_eSort, LineSpec p_ls, Color p_color, int p_nHeight, bool p_bIsSortBar, BarchartColumn.DataType p_eDataType)
	    {
		    m_sDate1=p_sDate1;
		    m_sDate2=p_sDate2;
		    m_fs1=p_fs1;
		    m_fs2=p_fs2;
		    m_eSort=p_eSort;
		    m_color=p_color;
		    m_ls=p_ls;
		    m_nHeight=p_nHeight;
		    m_bIsSortBar=p_bIsSortBar;
		    m_eDataType=p_eDataType;
	    }

	    /// <summary>
	    /// Clamps the bar to its line: a bar of 20 on a line of 12 gives 12.
	    /// </summary>
	    public int GetHeight()
	    {
	        return (m_nHeight<=m_ls.GetHeight()) ? m_nHeight : m_ls.GetHeight();
	    }
	    
	    /// <summary>
	    /// A shorter bar is centred in its line: line offset 100, line height 20, bar 11 gives 100
	    /// + 9/2 = 104, since integer division drops the half. A bar as tall as the line or taller
	    /// starts at the line offset.
	    /// </summary>
	    public int GetOffset()
	    {
	        return (m_nHeight>=m_ls.GetHeight()) ? m_ls.GetOffset()  : ( m_ls.GetOffset() + (m_ls.GetHeight() - m_nHeight)/2 );
	    }
    }
}
