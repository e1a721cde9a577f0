/*
 * Accumulates running sums of (x, y, cost) samples and, once enough samples are in, fits
 * least-squares lines through x→y and x→cost and projects both onto a caller-supplied x range.
 * Callers feed samples through AddValueTriad and then call GetSensitivityValues, which reads only
 * the accumulated sums, so samples can be added in any order. When s_bQuadratic is set, the y
 * projection uses a quadratic fit instead, clamped to its turning point when that lies inside the
 * range. Pearson correlations and a one-sided t-test decide whether each projection is reported as
 * significant.
 */
using System;

namespace EvvoLix
{
    internal class NewSensitivity
    {
        /// <summary>
        /// Running sums over the samples in the regression: the letters name the factors multiplied
        /// (X = x, Y = y, C = cost), so m_dXY is Σx·y.
        /// </summary>
        private double m_dX;
        private double m_dXX;
        private double m_dY;
        private double m_dYY;
        private double m_dXY;
        private double m_dC;
        private double m_dCC;
        private double m_dXC;
        /// <summary>
        /// The three cubic and quartic sums are filled only while s_bQuadratic is set.
        /// </summary>
        private double m_dXXY;
        private double m_dXXX;
        private double m_dXXXX;
        private int m_nCount;
        private int m_nCountNonCritical;
        /// <summary>
        /// Per-input minimum and maximum over the regression samples.
        /// </summary>
        private double m_dXLow;
        private double m_dXHigh;
        private double m_dYLow;
        private double m_dYHigh;
        private double m_dCLow;
        private double m_dCHigh;
        /// <summary>
        /// Non-critical samples are tallied here instead of entering the regression sums.
        /// </summary>
        private double m_dYNonCritical;

        public NewSensitivity()
        {
            m_nCount = 0;
            m_dX = 0.0;
            m_dXX = 0.0;
            m_dY = 0.0;
            m_dYY = 0.0;
            m_dXY = 0.0;
            m_dXXY = 0.0;
            m_dXXX = 0.0;
            m_dXXXX = 0.0;
            m_dC = 0.0;
            m_dCC = 0.0;
            m_dXC = 0.0;

            m_nCountNonCritical = 0;
            m_dYNonCritical = 0.0;
        }

        /// <summary>
        /// With s_bSeparateCritical false, every sample enters the regression whatever p_bCritical
        /// says.
        /// </summary>
        public void AddValueTriad(double p_dX, double p_dY, double p_dCost, int p_nUID, bool p_bCritical)
        {
            if (p_bCritical || !s_bSeparateCritical)
            {
                AddValueTriad(p_dX, p_dY, p_dCost);
            }
            else
            {
                m_nCountNonCritical++;
                m_dYNonCritical += p_dY;
            }
        }

        public void AddValueTriad(double p_dX, double p_dY, double p_dCost)
        {
            m_nCount++;
            m_dX += p_dX;
            m_dY += p_dY;
            m_dXX += p_dX * p_dX;
            m_dYY += p_dY * p_dY;
            m_dXY += p_dX * p_dY;
            m_dC += p_dCost;
            m_dXC += p_dCost * p_dX;
            m_dCC += p_dCost * p_dCost;
            if (s_bQuadratic)
            {
                m_dXXX += p_dX * p_dX * p_dX;
                m_dXXXX += p_dX * p_dX * p_dX * p_dX;
                m_dXXY += p_dX * p_dX * p_dY;
            }

            // The first sample seeds the bounds; otherwise Min/Max would compare against the field
            // default of 0.
            if (m_nCount == 1)
            {
                m_dXLow = p_dX;
                m_dXHigh = p_dX;
                m_dYLow = p_dY;
                m_dYHigh = p_dY;
                m_dCLow = p_dCost;
                m_dCHigh = p_dCost;
            }
            else
            {
                m_dXLow = Math.Min(m_dXLow, p_dX);
                m_dXHigh = Math.Max(m_dXHigh, p_dX);
                m_dYLow = Math.Min(m_dYLow, p_dY);
                m_dYHigh = Math.Max(m_dYHigh, p_dY);
                m_dCLow = Math.Min(m_dCLow, p_dCost);
                m_dCHigh = Math.Max(m_dCHigh, p_dCost);
            }
        }       

        public void GetSensitivityValues(int p_nLowX, int p_nHighX, out bool p_bScheduleOK, out int p_nLowY, 
            out int p_nHighY, out bool p_bCostOK, out double p_dLowC, out double p_dHighC, out double p_dPearson, 
            out double p_dCostPearson, out double p_dSDRatio)
        {
            p_nLowY = 0;
            p_nHighY = 0;
            p_dPearson = 0;
            p_dLowC = 0;
            p_dHighC = 0;
            p_dCostPearson = 0;
            p_dSDRatio = 0;
            
            p_bScheduleOK = false;
            p_bCostOK = false;

            // With fewer than 50 samples every output stays zero or false.
            if (m_nCount < 50)
            {
                return;
            }
            p_dPearson = GetPearson(m_dX, m_dY, m_dXX, m_dYY, m_dXY);

            // Passing true makes the quadratic fit return sentinels instead of the turning-point
            // value, so the linear result below can stand in for them.
            GetQuadraticSensitivityValues(p_nLowX, p_nHighX, true, out int quadraticLow, out int quadraticHigh);
            TestSignificance(p_dPearson, m_nCount, 3.7);
            CheckError(p_nLowX, p_nHighX, quadraticLow, quadraticHigh, m_dX, m_dY, m_dXX, m_dYY, m_dXY, p_dPearson);

            GetLinearSensitivityValues(m_dX, m_dY, m_dXX, m_dYY, m_dXY, p_nLowX, p_nHighX, out p_nLowY, out p_nHighY);
            TestSignificance(p_dPearson, m_nCount, 3.7);
            CheckError(p_nLowX, p_nHighX, p_nLowY, p_nHighY, m_dX, m_dY, m_dXX, m_dYY, m_dXY, p_dPearson);

            // A sentinel from the quadratic fit leaves the linear bound in place for that end.
            if (s_bQuadratic)
            {
                if (quadraticLow != Int32.MaxValue)
                {
                    p_nLowY = quadraticLow;
                }
                if (quadraticHigh != Int32.MinValue)
                {
                    p_nHighY = quadraticHigh;
                }
            }
            GetLinearSensitivityValues(m_dX, m_dC, m_dXX, m_dCC, m_dXC, p_nLowX, p_nHighX, out p_dLowC, out p_dHighC);
            p_dPearson = GetPearson(m_dX, m_dY, m_dXX, m_dYY, m_dXY);
            p_dCostPearson = GetPearson(m_dX, m_dC, m_dXX, m_dCC, m_dXC);
            p_bScheduleOK = TestSignificance(p_dPearson, m_nCount, 3.7);
            p_bCostOK = TestSignificance(p_dCostPearson, m_nCount, 3.7);
        }

        /// <summary>
        /// Solves the normal equations for y = b·x² + c·x + d by Cramer's rule: dA is the
        /// determinant of the 3×3 moment matrix, and dB, dC, dD replace one column each with the y
        /// moments. The casts on the projections truncate toward zero rather than round.
        /// </summary>
        private void GetQuadraticSensitivityValues(int p_nLowX, int p_nHighX, bool p_bLetCallerModify, out int p_nLowY, 
            out int p_nHighY)
        {
            var dN = (double)m_nCount;
            var dA = m_dXXXX * (m_dXX * dN - m_dX * m_dX) - m_dXXX * (m_dXXX * dN - m_dX * m_dXX) + m_dXX * (m_dXXX * m_dX - m_dXX * m_dXX);
            var dB = m_dXXY * (m_dXX * dN - m_dX * m_dX) - m_dXY * (m_dXXX * dN - m_dX * m_dXX) + m_dY * (m_dXXX * m_dX - m_dXX * m_dXX);
            var dC = m_dXXXX * (m_dXY * dN - m_dY * m_dX) - m_dXXX * (m_dXXY * dN - m_dY * m_dXX) + m_dXX * (m_dXXY * m_dX - m_dXY * m_dXX);
            var dD = m_dXXXX * (m_dXX * m_dY - m_dX * m_dXY) - m_dXXX * (m_dXXX * m_dY - m_dX * m_dXXY) + m_dXX * (m_dXXX * m_dXY - m_dXX * m_dXXY);
            dB /= dA;
            dC /= dA;
            dD /= dA;

            p_nLowY = (int)(dB * p_nLowX * p_nLowX + dC * p_nLowX + dD);
            p_nHighY = (int)(dB * p_nHighX * p_nHighX + dC * p_nHighX + dD);
            // When the turning point -c/(2b) is strictly inside the range, an upward parabola (b >
            // 0) has its minimum there and a downward one its maximum. The affected end is either
            // replaced by the turning-point value or set to Int32.MaxValue or Int32.MinValue for
            // the caller to handle.
            if (dB != 0)
            {
                var dInflection = -dC / (2 * dB);
                if (dInflection > p_nLowX && dInflection < p_nHighX)
                {
                    if (dB > 0)
                    {
                        if (p_bLetCallerModify)
                        {
                            p_nLowY = Int32.MaxValue;
                        }
                        else
                        {
                            p_nLowY = (int)(dB * dInflection * dInflection + dC * dInflection + dD);
                        }
                    }
                    else
                    {
                        if (p_bLetCallerModify)
                        {
                            p_nHighY = Int32.MinValue;
                        }
                        else
                        {
                            p_nHighY = (int)(dB * dInflection * dInflection + dC * dInflection + dD);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The slope is the centred cross sum divided by the centred x sum, and the intercept is
        /// (Σy − slope·Σx)/n. Example: with points (1,2), (2,4), (3,6), the slope is
        /// (28−24)/(14−12) = 2 and the intercept is 0. At x = 5 this gives 10 + 0.5, which the cast
        /// truncates to 10.
        /// </summary>
        private void GetLinearSensitivityValues(double p_dX, double p_dY, double p_dXX, double p_dYY, double p_dXY,
            int p_nLowX, int p_nHighX, out int p_nLowY, out int p_nHighY)         
        {
            var dN = (double)m_nCount;
            var dSlope = p_dXY - p_dX * p_dY / dN;
            dSlope /= p_dXX - p_dX * p_dX / dN;
            var dYIntercept = (p_dY - dSlope * p_dX) / dN;
            p_nLowY = (int)(dYIntercept + dSlope * p_nLowX + 0.5);
            p_nHighY = (int)(dYIntercept + dSlope * p_nHighX + 0.5);
        }

        /// <summary>
        /// Same fit as the integer overload but unrounded; this one serves the cost projection.
        /// </summary>
        private void GetLinearSensitivityValues(double p_dX, double p_dY, double p_dXX, double p_dYY, double p_dXY, 
            int p_nLowX, int p_nHighX, out double p_dLowY, out double p_dHighY)         
        {
            var dN = (double)m_nCount;
            var dSlope = p_dXY - p_dX * p_dY / dN;
            dSlope /= p_dXX - p_dX * p_dX / dN;
            var dYIntercept = (p_dY - dSlope * p_dX) / dN;
            p_dLowY = dYIntercept + dSlope * p_nLowX;
            p_dHighY = dYIntercept + dSlope * p_nHighX;
        }

        /// <summary>
        /// Computes the standard error of the fitted mean at each end as sqrt(s²·(1/n +
        /// (x−x̄)²/Sxx)), where s² is the residual sum of squares SSyy·(1−r²) over n−2. Each error
        /// is truncated to an integer before they are combined, and the result is true when the
        /// projected spread exceeds three times their root-sum-square.
        /// </summary>
        private bool CheckError(int p_nLowX, int p_nHighX, double p_dLowY, double p_dHighY, double p_dX, double p_dY,
            double p_dXX, double p_dYY, double p_dXY, double p_dPearson) 
        {
            var dN = (double)m_nCount;
            var dXBar = p_dX / dN;
            var dYBar = p_dY / dN;
            var dVarianceOfX = p_dXX - dXBar * p_dX;
            var dVarianceR = (p_dYY - dYBar * p_dY) * (1 - p_dPearson * p_dPearson);
            var nStdLow = (int)Math.Sqrt(1 / (dN - 2) * dVarianceR * (1 / dN + (p_nLowX - dXBar) * (p_nLowX - dXBar) / dVarianceOfX));
            var nStdHigh = (int)Math.Sqrt(1 / (dN - 2) * dVarianceR * (1 / dN + (p_nHighX - dXBar) * (p_nHighX - dXBar) / dVarianceOfX));
            return p_dHighY - p_dLowY > 3 * Math.Sqrt(nStdLow * nStdLow + nStdHigh * nStdHigh);
        }

        private double GetPearson(double p_dX, double p_dY, double p_dXX, double p_dYY, double p_dXY)
        {
            var dN = (double)m_nCount;
            var dXBar = p_dX / dN;
            var dYBar = p_dY / dN;
            var dDX = p_dXX - dXBar * p_dX;
            var dDY = p_dYY - dYBar * p_dY;
            var dC = p_dXY - dXBar * p_dY;
            var dR = 0.0;
            // A zero or negative centred sum, from constant input or rounding, yields r = 0
            // instead of a division by zero or the root of a negative number.
            if (dDX > 0 && dDY > 0)
            {
                dR = dC / Math.Sqrt(dDX * dDY);
            }

            return dR;
        }

        /// <summary>
        /// Applies a one-sided t-test on r, t = r / sqrt((1−r²)/(n−2)), so a negative correlation
        /// never passes. Example: r = 0.5 with n = 50 gives t = 0.5 / sqrt(0.75/48) = 4, which
        /// passes the cutoff of 3.7. An r of exactly 0 or a count of 2 or less fails outright.
        /// </summary>
        public static bool TestSignificance(double p_dPearson, double p_dCount, double p_dCutoff)
        {
            if (p_dCount <= 2 || p_dPearson == 0)
            {
                return false;
            }

            var dR2 = p_dPearson * p_dPearson;
            // |r| = 1 would divide by zero below, so a perfect positive fit counts as significant.
            if (dR2 >= 1)
            {
                return p_dPearson > 0;
            }

            var dT = p_dPearson / Math.Sqrt((1 - dR2) / (p_dCount - 2));
            return dT > p_dCutoff;
        }
        
        /// <summary>
        /// Changing s_bQuadratic between the first AddValueTriad and GetSensitivityValues leaves
        /// the cubic and quartic sums covering only some of the samples.
        /// </summary>
        public static bool s_bQuadratic = true;
        public static bool s_bIncludeAll = true;
        public static bool s_bSeparateCritical = false;
        public static bool s_bSensitivityIndexUseSquare = false;
        public static bool s_bSensitivityUseDuration = false;
    }
}
