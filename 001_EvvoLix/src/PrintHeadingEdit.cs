using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class PrintHeadingEdit : ZenvilioForm
    {
        public PrintHeadingEdit(List<string> p_listDateFormats)
        {
            throw new NotImplementedException();
        }

        public List<string> m_listLeftHeader;

        public List<string> m_listRightHeader;

        public List<string> m_listLeftFooter;

        public List<string> m_listRightFooter;

        public bool m_bPrintHeader;

        public bool m_bPrintFooter;

        public bool m_bHeaderBorder;

        public bool m_bFooterBorder;

        public string m_sHeaderDateFormat;

        public string m_sFooterDateFormat;

        public void InitializeData()
        {
            throw new NotImplementedException();
        }
    }
}
