// Stands in for Microsoft Project: the control that the host passes to a ribbon callback.
using Microsoft.Office.Core;

namespace MSProjectHost
{
    /// <summary>
    /// One control of the add-in's Ribbon XML, as handed to its onAction callback.
    /// </summary>
    public class RibbonControl : IRibbonControl
    {
        private string m_sId;
        private string m_sTag;

        public RibbonControl(string p_sId, string p_sTag)
        {
            m_sId = p_sId;
            m_sTag = p_sTag;
        }

        public string Id
        {
            get { return m_sId; }
        }

        public string Tag
        {
            get { return m_sTag; }
        }
    }
}
