/*
 * Inversion-sampling base class: GetNextDouble draws a correlated value through Correlation and
 * keeps it, and UpdateSensitivity pairs that last draw with a date and cost.
 */
using System;

namespace EvvoLix
{
    abstract class InversionSampler : Sampler
    {
        protected InversionSampler() { }

        public void InitializeSensitivity()
        {
            m_sensitivity = new NewSensitivity();
        }

        public void UpdateSensitivity(Int32 date, Double cost)
        {
            // InitializeSensitivity must run first, since m_sensitivity starts null. Before any
            // draw, the saved value recorded here is 0.0.
            m_sensitivity.AddValueTriad(m_dSavedDouble, (Double)date, cost);
        }

        NewSensitivity m_sensitivity;

        public NewSensitivity GetSensitivity()
        {
            return m_sensitivity;
        }

        /// <summary>
        /// The value of the saved Double is the value most
        /// recently drawn.
        /// </summary>
        double m_dSavedDouble = 0.0;

        protected double GetNextDouble()
        {
            m_dSavedDouble = Correlation.CorrelatedNextDouble(m_cNewCorrelation);
            return m_dSavedDouble;
        }
    }
}
