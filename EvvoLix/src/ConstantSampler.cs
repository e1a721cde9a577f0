using System;
using System.Drawing;

namespace EvvoLix
{
	/// <summary>
	/// The "c" input: the remaining duration is taken as it is in every iteration. Nothing is
	/// drawn, so the task never contributes to sensitivity.
	/// </summary>
	class ConstantSampler : Sampler
	{
		public override Int32 GetSample(Int32 p_nDuration)
		{
			return p_nDuration;
		}

		public override Int32 GetOptimistic(Int32 p_nDuration)
		{
			return p_nDuration;
		}

		public override Int32 GetPessimistic(Int32 p_nDuration)
		{
			return p_nDuration;
		}

		public override Int32 GetStandardDeviation(Int32 p_nDuration)
		{
			return 0;
		}

		public override Int32 GetMode(Int32 p_nDuration)
		{
			return p_nDuration;
		}

		public override Int32 GetMean(Int32 p_nDuration)
		{
			return p_nDuration;
		}

		public override Double GetMeanInZeroOne()
		{
			return 0.5;
		}

		/// <summary>
		/// Every percentile is the duration itself, a multiplier of 1.
		/// </summary>
		public override Double GetPercentile(Double percent)
		{
			return 1.0;
		}

		public override Double GetPercentileInZeroOne(Double fraction)
		{
			return 0.5;
		}

		/// <summary>
		/// A single spike at a multiplier of 1; the range has no width.
		/// </summary>
		public override PointF[] GetFrequencyFunction(out float dMinX, out float dMaxX, out float dMaxY)
		{
			PointF[] apf = new PointF[3];

			dMinX = 1.0f;
			dMaxX = 1.0f;
			dMaxY = 1.0f;

			apf[0].X = 1.0f; apf[0].Y = 0.0f;
			apf[1].X = 1.0f; apf[1].Y = 1.0f;
			apf[2].X = 1.0f; apf[2].Y = 0.0f;

			return apf;
		}
	}
}
