/*
 * Pairs a report name with its spec string, both stored as passed.
 */
namespace EvvoLix
{
    public class StandardReportSpecObject
    {
        public string m_sName;
        public string m_sSpec;

        public StandardReportSpecObject(string p_sName, string p_sSpec)
        {
            m_sName = p_sName;
            m_sSpec = p_sSpec;
        }
    }
    
}
