using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class BarHeader
    {
        protected int m_nDate1;

        protected int m_nDate2;

        protected int m_nInterval;

        protected int m_nBarStart;

        protected double m_dBarFactor;

        public virtual int GetFirstMarker(string p_sFormat, out string p_sText)
        {
            throw new NotImplementedException();
        }

        public virtual int GetNextMarker(int p_nDate, string p_sFormat, out string p_sText)
        {
            throw new NotImplementedException();
        }

        public virtual int GetPixelFromDate(int p_date)
        {
            throw new NotImplementedException();
        }

        public virtual void PaintHeader(Graphics p_g, Font p_font, Rectangle p_rect)
        {
            throw new NotImplementedException();
        }
    }
}
