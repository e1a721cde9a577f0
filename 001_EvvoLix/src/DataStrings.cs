using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public class DataStrings
    {
        public DataStrings(MSPDataAccess p_dataAccess, MSP.Project p_project, bool p_b)
        {
            throw new NotImplementedException();
        }

        public string m_sPreferences;

        public string m_sMappings;

        public string m_sCorrelationSources;

        public void SetSummaryDataStrings()
        {
            throw new NotImplementedException();
        }

        public void GetAllDataStrings(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public string GetDistributionType()
        {
            throw new NotImplementedException();
        }

        public string GetOptimistic(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public string GetMostLikely(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public string GetPessimistic(MSP.Task p_task)
        {
            throw new NotImplementedException();
        }

        public string GetBranchingData()
        {
            throw new NotImplementedException();
        }

        public string GetCorrelationGroups()
        {
            throw new NotImplementedException();
        }

        public string GetCorrelationPercent()
        {
            throw new NotImplementedException();
        }
    }
}
