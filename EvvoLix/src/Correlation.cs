using System;
using System.Collections.Generic;

namespace EvvoLix
{
    /// <summary>
    /// Correlates the draws of tasks that name the same correlation source. Each source gets one
    /// standard normal draw per iteration; a task with coefficient r draws
    /// u = cdf(r * zSource + sqrt(1 - r*r) * zOwn), which is still uniform on [0,1), so every task
    /// keeps its own distribution while tasks of one source move together.
    /// </summary>
    public static class Correlation
    {
        static List<string> s_listSources = new List<string>();
        static List<int> s_listHandleSources = new List<int>();
        static List<double> s_listHandleCoefficients = new List<double>();
        static double[] s_arrSourceDraws = new double[0];

        /// <summary>
        /// Forgets the sources and handles of an earlier run.
        /// </summary>
        public static void Reset()
        {
            s_listSources.Clear();
            s_listHandleSources.Clear();
            s_listHandleCoefficients.Clear();
            s_arrSourceDraws = new double[0];
        }

        /// <summary>
        /// Returns the handle for a source name and a coefficient in percent (-100 to 100). A
        /// blank source or a zero coefficient gives '\0', which draws independently. Source
        /// names are compared without regard to case.
        /// </summary>
        public static char Register(string p_sSource, double p_dPercent)
        {
            string sSource = (p_sSource == null) ? string.Empty : p_sSource.Trim().ToUpper();
            if (sSource.Length == 0 || p_dPercent == 0.0 || double.IsNaN(p_dPercent))
            {
                return '\0';
            }
            double dCoefficient = Math.Max(-1.0, Math.Min(1.0, p_dPercent * 0.01));
            int nSource = s_listSources.IndexOf(sSource);
            if (nSource < 0)
            {
                nSource = s_listSources.Count;
                s_listSources.Add(sSource);
                s_arrSourceDraws = new double[s_listSources.Count];
            }
            for (int i = 0; i < s_listHandleSources.Count; i++)
            {
                if (s_listHandleSources[i] == nSource && s_listHandleCoefficients[i] == dCoefficient)
                {
                    return (char)(i + 1);
                }
            }
            s_listHandleSources.Add(nSource);
            s_listHandleCoefficients.Add(dCoefficient);
            return (char)s_listHandleSources.Count;
        }

        /// <summary>
        /// Draws the common value of every source; call once at the start of each iteration.
        /// </summary>
        public static void NewIteration()
        {
            for (int i = 0; i < s_arrSourceDraws.Length; i++)
            {
                s_arrSourceDraws[i] = NormalSampler.GetTrueSample();
            }
        }

        /// <summary>
        /// A uniform draw in [0,1) for the handle; '\0' or an unknown handle draws independently.
        /// </summary>
        public static double CorrelatedNextDouble(char p_cCorrelation)
        {
            if (Sampler.random == null)
            {
                Sampler.InitializeRandom(-1);
            }
            int nHandle = p_cCorrelation - 1;
            if (nHandle < 0 || nHandle >= s_listHandleSources.Count)
            {
                return Sampler.random.NextDouble();
            }
            double r = s_listHandleCoefficients[nHandle];
            double z = r * s_arrSourceDraws[s_listHandleSources[nHandle]] + Math.Sqrt(1.0 - r * r) * NormalSampler.GetTrueSample();
            return Math.Min(cdf(z), Sampler.NEARLY_ONE);
        }

        /// <summary>
        /// The spread factor of a handle, by which the samplers stretch the gap above their low
        /// end. CorrelatedNextDouble already carries the whole correlation in the draw, and its
        /// draw is uniform for every handle, so each task keeps the distribution it was given
        /// (the optimistic, pessimistic, mean and percentiles its sampler reports, and the ends
        /// NewSensitivity fits at draws 0 and 1). A factor other than 1 would change that
        /// distribution, so every handle has the factor 1.
        /// </summary>
        public static double GetFactor(char p_cCorrelation)
        {
            return 1.0;
        }

        /// <summary>
        /// Standard normal cumulative distribution, from a Chebyshev fit of the complementary
        /// error function (fractional error below 1.2E-7).
        /// </summary>
        public static double cdf(double p_x)
        {
            double z = Math.Abs(p_x) / Math.Sqrt(2.0);
            double t = 1.0 / (1.0 + 0.5 * z);
            double erfc = t * Math.Exp(-z * z - 1.26551223 + t * (1.00002368 + t * (0.37409196 + t * (0.09678418
                + t * (-0.18628806 + t * (0.27886807 + t * (-1.13520398 + t * (1.48851587
                + t * (-0.82215223 + t * 0.17087277)))))))));
            return (p_x >= 0.0) ? 1.0 - 0.5 * erfc : 0.5 * erfc;
        }
    }
}
