namespace EvvoLix
{
	/// <summary>
	/// Collects one date of a task (early or late start or finish) over the iterations. The values
	/// are dates in minutes, so the mean is a date and the histogram is a DateHistogram (type
	/// "D"). DateToDuration gives the working time of a date from the task's deterministic date,
	/// which is what a standard deviation of a date is measured in.
	/// </summary>
	class DateAccumulator : StatisticAccumulator
	{
		int m_dateReference;

		public DateAccumulator(bool p_bCreateHistogram, int p_dateReference)
		{
			m_eStatus = Status.DATA_NONE;
			m_dateReference = p_dateReference;
			if (p_bCreateHistogram)
			{
				m_histogram = new DateHistogram(0);
			}
		}

		/// <summary>
		/// Working minutes from the reference date to the date on the calendar, negative for dates
		/// before the reference.
		/// </summary>
		public override int DateToDuration(int p_nData, Calendar p_cal)
		{
			return p_cal.Subtract(p_nData, m_dateReference);
		}

		public int GetReference()
		{
			return m_dateReference;
		}

		public string GetHistogramData(int p_nIterations)
		{
			return GetHistogramDataGeneric(p_nIterations, "D");
		}
	}
}
