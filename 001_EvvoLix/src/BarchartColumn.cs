using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class BarchartColumn : ZenvilioColumn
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

        }

        public BarchartColumn()
        {
            throw new NotImplementedException();
        }

        public BarchartColumn(string p_spec, Calendar p_calProject, MSPAddInDataPersister p_persister)
        {
            throw new NotImplementedException();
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

        protected void InterpretBarBools(string p_s)
        {
            throw new NotImplementedException();
        }

        protected virtual BarChartBar GetBarChartBar(string sDateField1, string sDateField2, MSPFieldSpec fs1, MSPFieldSpec fs2, Color color, int nLineNumber, int nHeight, int nOffset)
        {
            throw new NotImplementedException();
        }

        public int GetHeaderHeight()
        {
            throw new NotImplementedException();
        }

        public void Load(MSPDataAccess p_dataAccess)
        {
            throw new NotImplementedException();
        }

        public bool HasBars(MSPDataAccess p_dataAccess, MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public void CreateTemporaryBarHeader(int p_nWidth)
        {
            throw new NotImplementedException();
        }

        public void RestoreBarHeader()
        {
            throw new NotImplementedException();
        }

        public void PaintHeader(Graphics p_g, Font p_font, Rectangle p_rect)
        {
            throw new NotImplementedException();
        }

        public void PaintCell(MSPDataAccess p_dataAccess, MSP.Task p_task, Graphics p_g, Rectangle p_rect)
        {
            throw new NotImplementedException();
        }
    }
}
