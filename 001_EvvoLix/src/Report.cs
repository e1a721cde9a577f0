using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class Report
    {
        public enum Mode
        {
            FROM_GRID,
        }

        public enum HistogramUnits
        {

        }

        public Report(MSP.Project p_project, MSPAddInDataPersister p_persister, MSPDataAccess p_dataAccess, bool p_b)
        {
            throw new NotImplementedException();
        }

        public void SetOptionsFromString(string p_sOptions)
        {
            throw new NotImplementedException();
        }

        public string GetOptionString()
        {
            throw new NotImplementedException();
        }

        public void ShowReport(Form1 p_owner, Report.Mode p_eMode, MSP.Task p_task, MSPDataAccess.TextFields p_eField, object p_4, object p_5, object p_6, object p_7)
        {
            throw new NotImplementedException();
        }

        public static string FormatTaskName(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public static bool HasData(string p_sText)
        {
            throw new NotImplementedException();
        }

        public static bool InterpretOneHistogram(string p_sRaw, out int p_n1, out int p_n2, out bool p_b7, ref int p_hrSize, out Report.HistogramUnits p_eUnits, out int p_n4, out int p_n5, out int p_nHistStart, out int p_nHistCount, out int p_nHistInterval, out string p_s9, out double[] p_arrCumValues, out int p_nLow, out int p_nHigh)
        {
            throw new NotImplementedException();
        }
    }
}
