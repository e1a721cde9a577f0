using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// A column that draws bars instead of text, over a date or number scale in its header. The
    /// spec is B[flags,count,{field1,field2,colour,line,height,offset,S&lt;sort&gt;}...], where
    /// the flags are filter, show holidays, break bars and extend grid (T or F) followed by the
    /// data type letter, D for dates or N for numbers. A bar with a sort other than S0 gives the
    /// column its sort: each row's cell then holds that bar's start, finish or length, and the
    /// grid sorts on it.
    /// </summary>
    public class BarchartColumn : DataGridViewColumn
    {
        public enum BarSort
        {
            NONE,
            START,
            FINISH,
            LENGTH,
        }

        public enum DataType
        {
            DATE,
            NUMERIC,
        }

        public Calendar m_calProject;

        public bool m_bFilter;

        protected List<BarChartBar> m_listBars;

        protected Dictionary<string, MSPFieldSpec> m_mapDateFields;

        protected bool m_bExtendGrid;

        protected bool m_bShowHolidays;

        protected bool m_bBreakBars;

        protected bool m_bIsCurrency;

        protected BarChartBar m_barSort;

        public BarchartColumn.BarSort m_eBarSort;

        protected BarchartColumn.DataType m_eDataType;

        private BarHeader m_header;
        private BarHeader m_headerSaved;
        private int m_nLow;
        private int m_nHigh;
        // Starts of the non-working days inside the scale, found when the column loads.
        private List<int> m_listHolidays = new List<int>();

        /// <summary>
        /// An empty column: no bars, grid lines and holidays shown, unbroken bars.
        /// </summary>
        public BarchartColumn()
            : base(new DataGridViewTextBoxCell())
        {
            m_listBars = new List<BarChartBar>();
            m_mapDateFields = new Dictionary<string, MSPFieldSpec>();
            m_bExtendGrid = true;
            m_bShowHolidays = true;
            m_bBreakBars = false;
            m_eBarSort = BarSort.NONE;
            HeaderText = "Bar Chart";
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        public BarchartColumn(string p_spec, Calendar p_calProject, MSPAddInDataPersister p_persister)
            : this()
        {
            m_calProject = p_calProject;
            Define(p_spec, p_persister);
        }

        /// <summary>
        /// Replaces the definition with the one in the spec. A spec shorter than 14 characters
        /// leaves no bars; a bad field shows a message and keeps the bars read before it.
        /// </summary>
        public void Define(string p_spec, MSPAddInDataPersister p_persister)
        {
            m_listBars.Clear();
            m_mapDateFields.Clear();
            m_barSort = null;
            m_eBarSort = BarSort.NONE;
            m_bIsCurrency = false;
            if (p_spec.Length >= 14)
            {
                string[] arrVars = p_spec.Substring(2, p_spec.Length - 3).Split(',');
                int nIndex = 0;
                try
                {
                    InterpretBarBools(arrVars[nIndex++]);
                    int nBars = int.Parse(arrVars[nIndex++]);
                    for (int i = 0; i < nBars; i++)
                    {
                        string sDateField1 = arrVars[nIndex++];
                        string sDateField2 = arrVars[nIndex++];
                        MSPFieldSpec fs1 = AddField(sDateField1, p_persister);
                        MSPFieldSpec fs2 = AddField(sDateField2, p_persister);
                        Color color = Color.FromArgb(int.Parse(arrVars[nIndex++]));
                        int nLineNumber = int.Parse(arrVars[nIndex++]);
                        int nHeight = int.Parse(arrVars[nIndex++]);
                        int nOffset = int.Parse(arrVars[nIndex++]);
                        BarSort eBarSort = (BarSort)(int.Parse(arrVars[nIndex++].Substring(1)));

                        BarChartBar bar = GetBarChartBar(sDateField1, sDateField2, fs1, fs2, color, nLineNumber, nHeight, nOffset);
                        if (eBarSort != BarSort.NONE)
                        {
                            bar.m_bIsSortBar = true;
                            m_barSort = bar;
                            m_eBarSort = eBarSort;
                        }
                        if (bar.IsCurrency())
                        {
                            m_bIsCurrency = true;
                        }
                        m_listBars.Add(bar);
                    }
                }
                catch (Exception ex)
                {
                    TopLevelObject.ShowMessage(ex.Message, "Barchart Column");
                }
            }
            SortMode = (m_eBarSort == BarSort.NONE) ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
        }

        private MSPFieldSpec AddField(string p_sField, MSPAddInDataPersister p_persister)
        {
            MSPFieldSpec spec = p_persister.GetMSPFieldSpec(p_sField);
            if (p_sField != String.Empty && !m_mapDateFields.ContainsKey(p_sField))
            {
                m_mapDateFields.Add(p_sField, spec);
            }
            return spec;
        }

        /// <summary>
        /// Filter, show holidays, break bars and extend grid, then the data type letter. Missing
        /// characters keep the current settings.
        /// </summary>
        protected void InterpretBarBools(string p_s)
        {
            if (p_s.Length > 0) m_bFilter = (p_s[0] == 'T');
            if (p_s.Length > 1) m_bShowHolidays = (p_s[1] == 'T');
            if (p_s.Length > 2) m_bBreakBars = (p_s[2] == 'T');
            if (p_s.Length > 3) m_bExtendGrid = (p_s[3] == 'T');
            if (p_s.Length > 4) m_eDataType = (p_s[4] == 'N') ? DataType.NUMERIC : DataType.DATE;
        }

        protected virtual BarChartBar GetBarChartBar(string sDateField1, string sDateField2, MSPFieldSpec fs1, MSPFieldSpec fs2, Color color, int nLineNumber, int nHeight, int nOffset)
        {
            return new BarChartBar(sDateField1, sDateField2, fs1, fs2, color, nLineNumber, nHeight, nOffset, m_eDataType);
        }

        public string GetSpec()
        {
            StringBuilder sb = new StringBuilder("B[");
            sb.Append(m_bFilter ? 'T' : 'F');
            sb.Append(m_bShowHolidays ? 'T' : 'F');
            sb.Append(m_bBreakBars ? 'T' : 'F');
            sb.Append(m_bExtendGrid ? 'T' : 'F');
            sb.Append(m_eDataType == DataType.NUMERIC ? 'N' : 'D');
            sb.Append(',').Append(m_listBars.Count);
            foreach (BarChartBar bar in m_listBars)
            {
                sb.Append(',').Append(bar.m_sDate1);
                sb.Append(',').Append(bar.m_sDate2);
                sb.Append(',').Append(bar.m_color.ToArgb());
                sb.Append(',').Append(bar.m_nLineNumber);
                sb.Append(',').Append(bar.m_nHeight);
                sb.Append(',').Append(bar.m_nOffset);
                sb.Append(",S").Append(bar.m_bIsSortBar ? (int)m_eBarSort : 0);
            }
            sb.Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// The bar definition as the dialog shows it.
        /// </summary>
        public List<BarChartBar> GetBars()
        {
            return m_listBars;
        }

        public DataType GetDataType()
        {
            return m_eDataType;
        }

        public bool GetShowHolidays()
        {
            return m_bShowHolidays;
        }

        public bool GetBreakBars()
        {
            return m_bBreakBars;
        }

        public bool GetExtendGrid()
        {
            return m_bExtendGrid;
        }

        public int GetHeaderHeight()
        {
            return 2 * Control.DefaultFont.Height + 10;
        }

        /// <summary>
        /// Reads the bars of the visible rows to set the scale, puts each row's sort value in its
        /// cell, and finds the non-working days inside the scale.
        /// </summary>
        public void Load(MSPDataAccess p_dataAccess)
        {
            m_header = null;
            m_listHolidays.Clear();
            if (DataGridView == null)
            {
                return;
            }
            m_nLow = int.MaxValue;
            m_nHigh = int.MinValue;
            int n1, n2;
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                MSP.Task task = (row.Cells[0].Value is TaskCell) ? ((TaskCell)row.Cells[0].Value).m_task : null;
                if (task == null)
                {
                    continue;
                }
                if (row.Visible)
                {
                    foreach (BarChartBar bar in m_listBars)
                    {
                        if (bar.GetValues(p_dataAccess, task, out n1, out n2))
                        {
                            m_nLow = Math.Min(m_nLow, Math.Min(n1, n2));
                            m_nHigh = Math.Max(m_nHigh, Math.Max(n1, n2));
                        }
                    }
                }
                if (Index < row.Cells.Count)
                {
                    row.Cells[Index].Value = GetSortValue(p_dataAccess, task);
                }
            }
            if (m_nLow > m_nHigh)
            {
                return;
            }
            m_header = CreateHeader(Width);
            if (m_eDataType == DataType.DATE && (m_bShowHolidays || m_bBreakBars) && m_calProject != null)
            {
                DateTime dtEnd = Date.DateToDateTime(m_nHigh);
                // Day by day only while a day is at least two pixels wide.
                if ((dtEnd - Date.DateToDateTime(m_nLow)).TotalDays * 2 <= Width)
                {
                    for (DateTime dt = Date.DateToDateTime(m_nLow).Date; dt <= dtEnd; dt = dt.AddDays(1))
                    {
                        int nDay = Date.DateTimeToDate(dt);
                        if (m_calProject.Subtract(nDay + 1440, nDay) == 0)
                        {
                            m_listHolidays.Add(nDay);
                        }
                    }
                }
            }
        }

        private BarHeader CreateHeader(int p_nWidth)
        {
            if (m_eDataType == DataType.DATE)
            {
                return new BarHeader(p_nWidth, m_nLow, m_nHigh);
            }
            return new NumericBarHeader(p_nWidth, m_nLow, m_nHigh, m_bIsCurrency);
        }

        /// <summary>
        /// The sort bar's start, finish or length, typed so that the grid and the hierarchy sort
        /// compare it; null when the task has no sort bar.
        /// </summary>
        private object GetSortValue(MSPDataAccess p_dataAccess, MSP.Task p_task)
        {
            int n1, n2;
            if (m_barSort == null || !m_barSort.GetValues(p_dataAccess, p_task, out n1, out n2))
            {
                return null;
            }
            int nValue = (m_eBarSort == BarSort.START) ? n1 : n2;
            if (m_eDataType == DataType.DATE)
            {
                if (m_eBarSort == BarSort.LENGTH)
                {
                    return new DurationCell((m_calProject != null) ? m_calProject.Subtract(n2, n1) : n2 - n1);
                }
                return new DateCell(Date.DateToDateTime(nValue));
            }
            if (m_eBarSort == BarSort.LENGTH)
            {
                nValue = n2 - n1;
            }
            return m_bIsCurrency ? (object)new CostCell(nValue / 100.0) : new NumberCell(nValue / 100.0);
        }

        /// <summary>
        /// True when a bar of the task has positive length.
        /// </summary>
        public bool HasBars(MSPDataAccess p_dataAccess, MSP.Task p_task)
        {
            int n1, n2;
            foreach (BarChartBar bar in m_listBars)
            {
                if (bar.GetValues(p_dataAccess, p_task, out n1, out n2) && n2 > n1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A scale for a printed width, used until RestoreBarHeader.
        /// </summary>
        public void CreateTemporaryBarHeader(int p_nWidth)
        {
            m_headerSaved = m_header;
            if (m_header != null)
            {
                m_header = CreateHeader(p_nWidth);
            }
        }

        public void RestoreBarHeader()
        {
            m_header = m_headerSaved;
        }

        public void PaintHeader(Graphics p_g, Font p_font, Rectangle p_rect)
        {
            if (m_header == null)
            {
                Rectangle rect = p_rect;
                rect.Width--;
                p_g.DrawRectangle(Pens.Black, rect);
                return;
            }
            m_header.PaintHeader(p_g, p_font, p_rect);
        }

        /// <summary>
        /// Non-working days shaded, grid lines at the header's markers, then the bars. With broken
        /// bars the non-working days are cut out of the bars.
        /// </summary>
        public void PaintCell(MSPDataAccess p_dataAccess, MSP.Task p_task, Graphics p_g, Rectangle p_rect)
        {
            if (m_header == null || p_task == null)
            {
                return;
            }
            int nDayWidth = m_header.GetPixelFromDate(1440) - m_header.GetPixelFromDate(0);
            List<Rectangle> listHolidays = new List<Rectangle>();
            foreach (int nDay in m_listHolidays)
            {
                listHolidays.Add(new Rectangle(p_rect.Left + m_header.GetPixelFromDate(nDay), p_rect.Top, nDayWidth, p_rect.Height));
            }
            if (m_bShowHolidays)
            {
                foreach (Rectangle rect in listHolidays)
                {
                    p_g.FillRectangle(Brushes.Gainsboro, rect);
                }
            }
            if (m_bExtendGrid)
            {
                foreach (int nX in m_header.GetMarkerPixels(p_rect.Width))
                {
                    p_g.DrawLine(Pens.LightGray, p_rect.Left + nX, p_rect.Top, p_rect.Left + nX, p_rect.Bottom);
                }
            }
            Region regionSaved = p_g.Clip;
            if (m_bBreakBars)
            {
                foreach (Rectangle rect in listHolidays)
                {
                    p_g.ExcludeClip(rect);
                }
            }
            foreach (BarChartBar bar in m_listBars)
            {
                bar.Paint(p_dataAccess, p_task, p_g, p_rect, m_header);
            }
            p_g.Clip = regionSaved;
        }
    }
}
