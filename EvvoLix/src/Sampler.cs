using System;
using System.Drawing;
using System.Globalization;

namespace EvvoLix
{
    /// <summary>
    /// Base of every duration distribution. A sampler works in multipliers of a task's remaining
    /// duration: 1.0 is the deterministic duration, 0.8 is 80 percent of it.
    /// </summary>
    public abstract class Sampler
    {
        /// <summary>
        /// The order must match arrDistributionTypeStrings, because the edit dialogs cast a combo
        /// box index to this enum, and Options stores the value as one character.
        /// </summary>
        public enum DistributionTypeIndices
        {
            DIST_BETA,
            DIST_TRIANGULAR,
            DIST_LOGNORMAL,
            DIST_NORMAL,
            DIST_UNIFORM,
            DIST_CONSTANT,
        }

        /// <summary>
        /// The first character of each name is the type letter of the stored input data. The
        /// constant type starts with "(" and is stored as "c".
        /// </summary>
        public static string[] arrDistributionTypeStrings = { "Beta", "Triangular", "Lognormal", "Normal", "Uniform", "(Constant)" };

        /// <summary>
        /// Draws below this, or above NEARLY_ONE, are treated as the ends of the unit interval.
        /// </summary>
        public const double VERY_SMALL = 1.0E-10;

        public const double NEARLY_ONE = 1.0 - 1.0E-10;

        public static Random random;

        /// <summary>
        /// The correlation handle that Correlation.Register gave this task; '\0' draws
        /// independently.
        /// </summary>
        protected char m_cNewCorrelation;

        /// <summary>
        /// A negative seed gives a time-seeded generator, so each run differs; any other seed
        /// repeats the same draws.
        /// </summary>
        public static void InitializeRandom(int p_nSeed)
        {
            random = (p_nSeed < 0) ? new Random() : new Random(p_nSeed);
        }

        public void SetCorrelation(char p_cCorrelation)
        {
            m_cNewCorrelation = p_cCorrelation;
        }

        /// <summary>
        /// Parses segment 0 of the input data: a type letter, then optimistic, most likely and
        /// pessimistic in percent of the remaining duration, a fourth field, and an optional
        /// confidence, e.g. "t80,100,150,1" or "N50,,150,1,90". The letter may be either case and
        /// the fourth field does not change the distribution. "c" alone is a constant. Returns
        /// null for anything that is not a valid distribution.
        /// </summary>
        public static Sampler CreateSamplerFromString(string p_s)
        {
            if (p_s == null)
            {
                return null;
            }
            string s = p_s.Trim();
            if (s.Length == 0)
            {
                return null;
            }
            char cType = char.ToUpper(s[0]);
            if (cType == 'C')
            {
                return new ConstantSampler();
            }
            string[] ss = s.Substring(1).Split(',');
            // The fourth field must be there, the confidence is optional.
            if (ss.Length < 4 || ss.Length > 5)
            {
                return null;
            }
            double dLow, dMid, dHigh;
            if (!ParsePercent(ss[0], out dLow) || !ParsePercent(ss[2], out dHigh))
            {
                return null;
            }
            bool bHasMid = ss[1].Trim().Length > 0;
            if (!bHasMid)
            {
                dMid = dLow;
            }
            else if (!ParsePercent(ss[1], out dMid))
            {
                return null;
            }
            int nConfidence = 100;
            if (ss.Length == 5 && !int.TryParse(ss[4].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nConfidence))
            {
                return null;
            }
            if (nConfidence < 1 || nConfidence > 100)
            {
                return null;
            }
            if (dLow > dMid || dMid > dHigh || dLow >= dHigh || dLow < 0)
            {
                return null;
            }
            switch (cType)
            {
                case 'B':
                    return bHasMid ? new BetaSampler(dLow, dMid, dHigh, nConfidence) : null;
                case 'T':
                    return bHasMid ? new TriangularSampler(dLow, dMid, dHigh, nConfidence) : null;
                case 'L':
                    return (dLow > 0) ? new LogNormalSampler(dLow, dHigh, nConfidence) : null;
                case 'N':
                    return new NormalSampler(dLow, dHigh, nConfidence);
                case 'U':
                    return new UniformSampler(dLow, dHigh, nConfidence);
            }
            return null;
        }

        /// <summary>
        /// Percents are stored with '.' as decimal point; a trailing '%' is accepted.
        /// </summary>
        internal static bool ParsePercent(string p_s, out double p_dPercent)
        {
            string s = p_s.Trim().TrimEnd('%');
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out p_dPercent);
        }

        /// <summary>
        /// Tail fractions for a confidence in percent: 80 gives 0.1 and 0.9, 100 or more gives 0
        /// and 1.
        /// </summary>
        public static void GetPercentilesFromConfidence(int p_nConfidence, out double p_dLow, out double p_dHigh)
        {
            if (p_nConfidence >= 100 || p_nConfidence <= 0)
            {
                p_dLow = 0.0;
                p_dHigh = 1.0;
                return;
            }
            p_dLow = (100 - p_nConfidence) / 200.0;
            p_dHigh = 1.0 - p_dLow;
        }

        /// <summary>
        /// The percentiles, in percent, at which the optimistic and pessimistic values of a
        /// distribution of this type letter lie, as GetPercentile takes them. At full confidence
        /// the normal and lognormal put those values at three sigma, which are the 0.135 and
        /// 99.865 percentiles; the other types put them at 0 and 100.
        /// </summary>
        public static void GetPercentilesFromConfidence(int p_nConfidence, char p_cDistribution, out double p_dLow, out double p_dHigh)
        {
            GetPercentilesFromConfidence(p_nConfidence, out p_dLow, out p_dHigh);
            char c = char.ToUpper(p_cDistribution);
            if (p_dLow <= 0.0 && (c == 'N' || c == 'L'))
            {
                p_dLow = Correlation.cdf(-3.0);
                p_dHigh = 1.0 - p_dLow;
            }
            p_dLow *= 100.0;
            p_dHigh *= 100.0;
        }

        public abstract PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY);

        public abstract int GetMean(int p_nDuration);

        public abstract double GetMeanInZeroOne();

        public abstract int GetMode(int p_nDuration);

        public abstract int GetOptimistic(int p_nDuration);

        public abstract int GetPessimistic(int p_nDuration);

        public abstract int GetSample(int p_nDuration);

        public abstract int GetStandardDeviation(int p_nDuration);

        public abstract double GetPercentile(double percent);

        public abstract double GetPercentileInZeroOne(double fraction);
    }
}
