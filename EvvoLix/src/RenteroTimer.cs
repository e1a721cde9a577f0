using System.Diagnostics;

namespace EvvoLix
{
    /// <summary>
    /// Times the writes to Project's fields ("special" sections) and counts the exceptions met
    /// while reading or writing them, so the analysis can report both in its log.
    /// </summary>
    public static class RenteroTimer
    {
        public static int nCountExceptions;

        private static Stopwatch s_stopwatchSpecial = new Stopwatch();

        /// <summary>
        /// Starts or resumes the special timer; sections add up until Reset.
        /// </summary>
        public static void StartSpecialStatic()
        {
            s_stopwatchSpecial.Start();
        }

        public static void EndSpecialStatic()
        {
            s_stopwatchSpecial.Stop();
        }

        /// <summary>
        /// Clears the time and the exception count before a new run.
        /// </summary>
        public static void Reset()
        {
            s_stopwatchSpecial.Reset();
            nCountExceptions = 0;
        }

        public static long GetSpecialMilliseconds()
        {
            return s_stopwatchSpecial.ElapsedMilliseconds;
        }
    }
}
