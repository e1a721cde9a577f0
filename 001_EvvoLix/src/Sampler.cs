using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    public abstract class Sampler
    {
        public enum DistributionTypeIndices
        {
            DIST_CONSTANT,
            DIST_UNIFORM,
            DIST_TRIANGULAR,
            DIST_NORMAL,
            DIST_LOGNORMAL,
            DIST_BETA,
        }

        public const double VERY_SMALL = 0;

        public const double NEARLY_ONE = 0;

        public static string[] arrDistributionTypeStrings;

        public static Random random;

        protected char m_cNewCorrelation;

        public static void InitializeRandom(int p_nSeed)
        {
            throw new NotImplementedException();
        }

        public static Sampler CreateSamplerFromString(string p_s)
        {
            throw new NotImplementedException();
        }

        public static void GetPercentilesFromConfidence(int p_nConfidence, out double p_dLow, out double p_dHigh)
        {
            throw new NotImplementedException();
        }

        public static void GetPercentilesFromConfidence(int p_nConfidence, char p_cDistribution, out double p_dLow, out double p_dHigh)
        {
            throw new NotImplementedException();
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
