namespace EvvoLix
{
    /// <summary>
    /// One result (virtual field) as the mapping dialog lists it: its user name, the kind of
    /// Project custom field it can be mapped to, and whether it must be mapped.
    /// </summary>
    public class UserFieldObject
    {
        public enum DataTypes
        {
            DATE,
            DURATION,
            NUMERIC,
            COST,
            TEXT,
        }

        public string m_sName;
        public DataTypes m_eType;
        public bool m_bRequired;

        public UserFieldObject(string p_sName, UserFieldObject.DataTypes p_eType, bool p_bRequired)
        {
            m_sName = p_sName;
            m_eType = p_eType;
            m_bRequired = p_bRequired;
        }
    }
}
