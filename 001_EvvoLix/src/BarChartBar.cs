using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class BarChartBar
    {
        public BarChartBar(string p_sDate1, string p_sDate2, MSPFieldSpec p_fs1, MSPFieldSpec p_fs2, Color p_color, int p_nLineNumber, int p_nHeight, int p_nOffset, BarchartColumn.DataType p_eDataType)
        {
            throw new NotImplementedException();
        }

        public bool m_bIsSortBar;

        public bool IsCurrency()
        {
            throw new NotImplementedException();
        }

        protected bool IsValidData(int p_date)
        {
            throw new NotImplementedException();
        }

        protected virtual void DrawRoundedShadedRectangle(Graphics p_g, Color p_color, Rectangle p_rect, int p_radius, Rectangle p_rectImage, BarHeader p_barHeader)
        {
            throw new NotImplementedException();
        }
    }
}
