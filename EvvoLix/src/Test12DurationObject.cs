namespace EvvoLix
{
    /// <summary>
    /// A task's slack (minutes) from the critical path test's deterministic pass, shown in the
    /// detail column headed s_sCaption.
    /// </summary>
    public class Test12DurationObject : DurationObject
    {
        public static string s_sCaption = "Delay absorbed";

        public Test12DurationObject(int p_nSlack)
            : base(p_nSlack, Duration.DurationToString(p_nSlack))
        {
        }

        public int GetSlack()
        {
            return m_nDuration;
        }
    }
}
