using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// One bar of a bar chart column: from the value of one field to the value of another. A
    /// field is a result code ("D4", "C2", "N3") or a Project field ("M4", with its spec). Date
    /// bars work in minute counts; number bars in hundredths, as NumericBarHeader expects.
    /// Height and offset are percentages of the row height.
    /// </summary>
    public class BarChartBar
    {
        public string m_sDate1;
        public string m_sDate2;
        public Color m_color;
        public int m_nLineNumber;
        public int m_nHeight;
        public int m_nOffset;
        public bool m_bIsSortBar;

        private MSPFieldSpec m_fs1;
        private MSPFieldSpec m_fs2;
        private BarchartColumn.DataType m_eDataType;

        public BarChartBar(string p_sDate1, string p_sDate2, MSPFieldSpec p_fs1, MSPFieldSpec p_fs2, Color p_color, int p_nLineNumber, int p_nHeight, int p_nOffset, BarchartColumn.DataType p_eDataType)
        {
            m_sDate1 = p_sDate1;
            m_sDate2 = p_sDate2;
            m_fs1 = p_fs1;
            m_fs2 = p_fs2;
            m_color = p_color;
            m_nLineNumber = p_nLineNumber;
            m_nHeight = p_nHeight;
            m_nOffset = p_nOffset;
            m_eDataType = p_eDataType;
        }

        /// <summary>
        /// A bar is in currency when either end is a cost field.
        /// </summary>
        public bool IsCurrency()
        {
            return IsCostField(m_sDate1, m_fs1) || IsCostField(m_sDate2, m_fs2);
        }

        private static bool IsCostField(string p_sCode, MSPFieldSpec p_fs)
        {
            if (p_fs != null)
            {
                return p_fs.m_cDataType == 'C';
            }
            return p_sCode.Length > 0 && p_sCode[0] == 'C';
        }

        protected bool IsValidData(int p_date)
        {
            if (m_eDataType == BarchartColumn.DataType.DATE)
            {
                return p_date != Date.EARLIEST && Date.IsValidMSPDate(p_date);
            }
            return p_date != int.MinValue;
        }

        /// <summary>
        /// Both ends of the bar for the task; false when either end has no value.
        /// </summary>
        public bool GetValues(MSPDataAccess p_dataAccess, Task p_task, out int p_n1, out int p_n2)
        {
            p_n1 = GetValue(p_dataAccess, p_task, m_sDate1, m_fs1);
            p_n2 = GetValue(p_dataAccess, p_task, m_sDate2, m_fs2);
            return IsValidData(p_n1) && IsValidData(p_n2);
        }

        private int GetValue(MSPDataAccess p_dataAccess, Task p_task, string p_sCode, MSPFieldSpec p_fs)
        {
            int nInvalid = (m_eDataType == BarchartColumn.DataType.DATE) ? Date.EARLIEST : int.MinValue;
            if (p_task == null || p_sCode.Length < 2)
            {
                return nInvalid;
            }
            object oValue;
            if (p_fs != null)
            {
                oValue = MSPAddInDataPersister.GetMSPFieldValueAsObject(p_task, p_fs.m_eField);
            }
            else
            {
                int nIndex = int.Parse(p_sCode.Substring(1));
                switch (p_sCode[0])
                {
                    case 'D':
                        oValue = p_dataAccess.GetDateField(p_task, (MSPDataAccess.DateFields)nIndex);
                        break;
                    case 'C':
                        oValue = p_dataAccess.GetCostField(p_task, (MSPDataAccess.CostFields)nIndex);
                        break;
                    case 'N':
                        oValue = p_dataAccess.GetNumericField(p_task, (MSPDataAccess.NumericFields)nIndex);
                        break;
                    default:
                        return nInvalid;
                }
            }
            if (m_eDataType == BarchartColumn.DataType.DATE)
            {
                if (oValue is DateTime && Date.IsValidMSPDate((DateTime)oValue))
                {
                    return Date.DateTimeToDate(oValue);
                }
                return nInvalid;
            }
            double dValue = MSPAddInDataPersister.GetMSPNumberAsDouble(oValue);
            if (Double.IsNaN(dValue) || !MSPAddInDataPersister.IsNumeric(oValue))
            {
                return nInvalid;
            }
            return (int)Math.Round(dValue * 100.0);
        }

        /// <summary>
        /// Draws the bar for the task in the cell, between the header's pixels for its two ends.
        /// </summary>
        public void Paint(MSPDataAccess p_dataAccess, Task p_task, Graphics p_g, Rectangle p_rectCell, BarHeader p_barHeader)
        {
            int n1, n2;
            if (!GetValues(p_dataAccess, p_task, out n1, out n2))
            {
                return;
            }
            int nX1 = p_rectCell.Left + p_barHeader.GetPixelFromDate(Math.Min(n1, n2));
            int nX2 = p_rectCell.Left + p_barHeader.GetPixelFromDate(Math.Max(n1, n2));
            int nTop = p_rectCell.Top + p_rectCell.Height * m_nOffset / 100;
            int nHeight = Math.Max(1, p_rectCell.Height * m_nHeight / 100);
            // A bar of no length still shows as a thin mark.
            Rectangle rect = new Rectangle(nX1, nTop, Math.Max(2, nX2 - nX1), nHeight);
            DrawRoundedShadedRectangle(p_g, m_color, rect, nHeight / 2, p_rectCell, p_barHeader);
        }

        /// <summary>
        /// A vertical gradient from white at the top to the colour at the bottom, with rounded ends
        /// when the radius fits, and a black outline.
        /// </summary>
        protected virtual void DrawRoundedShadedRectangle(Graphics p_g, Color p_color, Rectangle p_rect, int p_radius, Rectangle p_rectImage, BarHeader p_barHeader)
        {
            if (p_rect.Height <= 0)
            {
                p_rect.Height = 1;
            }
            if (p_rect.Width <= 0)
            {
                p_rect.Width = 1;
            }
            LinearGradientBrush brush = new LinearGradientBrush(p_rect, Color.White, p_color, LinearGradientMode.Vertical);
            if (p_radius == 0 || p_radius > p_rect.Height / 2 || p_radius > p_rect.Width / 2)
            {
                p_g.FillRectangle(brush, p_rect);
                p_g.DrawRectangle(Pens.Black, p_rect);
                brush.Dispose();
                return;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddArc(p_rect.Left, p_rect.Top, p_radius, p_radius, 180, 90);
            path.AddArc(p_rect.Right - p_radius, p_rect.Top, p_radius, p_radius, 270, 90);
            path.AddArc(p_rect.Right - p_radius, p_rect.Bottom - p_radius, p_radius, p_radius, 0, 90);
            path.AddArc(p_rect.Left, p_rect.Bottom - p_radius, p_radius, p_radius, 90, 90);
            path.CloseFigure();
            p_g.FillPath(brush, path);
            p_g.DrawPath(Pens.Black, path);
            brush.Dispose();
            path.Dispose();
        }
    }
}
