using System;
using System.Collections.Generic;

namespace EvvoLix
{
	class Spearman
	{
		private List<ValuePair> listValuePairs;
		
		public Spearman()
		{
			listValuePairs = new List<ValuePair>();
		}

		public void AddValuePair(int p_valueA, int p_valueB)
		{
			listValuePairs.Add(new ValuePair(p_valueA,p_valueB));
		}

		/// <summary>
		/// Means and standard deviations are population figures (divided by n, not n-1). With no
		/// pairs every result is NaN; if all A or all B values are equal the correlation divides by
		/// zero.
		/// </summary>
		public double CalculatePearson(out double p_dMean1, out double p_dSD1, out double p_dMean2, out double p_dSD2)
		{
			double sum1 = 0, sum2 = 0, sumsq1 = 0, sumsq2 = 0, prod = 0;
			for (int i = 0; i < listValuePairs.Count; i++)
			{
				sum1 += listValuePairs[i].GetValueA();
				sum2 += listValuePairs[i].GetValueB();
				sumsq1 += listValuePairs[i].GetSquareValueA();
				sumsq2 += listValuePairs[i].GetSquareValueB();
				prod += listValuePairs[i].GetValueProduct();
			}
			p_dMean1 = sum1 / listValuePairs.Count;
			p_dSD1 = Math.Sqrt(sumsq1 / listValuePairs.Count - p_dMean1 * p_dMean1);
			p_dMean2 = sum2 / listValuePairs.Count;
			p_dSD2 = Math.Sqrt(sumsq2 / listValuePairs.Count - p_dMean2 * p_dMean2);
			// Computed from the raw sums rather than from the means, e.g. pairs (1,2),(2,4),(3,6):
			// (3*28-6*12)/sqrt((3*14-36)*(3*56-144)) = 12/12 = 1.
			prod = (listValuePairs.Count * prod - sum1 * sum2) / Math.Sqrt((listValuePairs.Count * sumsq1 - sum1 * sum1) * (listValuePairs.Count * sumsq2 - sum2 * sum2));
			return prod;
		}

		/// <summary>
		/// Ranks are list positions starting at 0, so equal values get distinct ranks rather than
		/// averaged ones. The list is left sorted by B afterwards, so GetValue1 and GetValue2
		/// return pairs in that order after this call.
		/// </summary>
		public double CalculateSpearman()
		{
			double sum1, sum2, sumsq1, sumsq2, prod;
			listValuePairs.Sort(delegate(ValuePair x, ValuePair y)
			{
				return x.GetValueA().CompareTo(y.GetValueA());
			});
			for (int i = 0; i < listValuePairs.Count; i++)
			{
				listValuePairs[i].SetRankA(i);
			}
			//
			//	NOTES
			//
			//	The obvious algorithm would be to reorder the ValuePairs by B value, but then we couldn't keep
			//	reordering according to B, and
			//	
			//	We can't leave the list sorted according to A, because it's essential in a further step to have
			//	Entries with the same B differentiated not by A but by the previously determined RankA.
			//	
			//	Also, ordering by B if B values are equal is just complicated because we have (valueA, rankA) tuples,
			//	and we want to first sort by B, then keep the cases with equal B and put them in the ValuePair list
			//	reordered by rankA,
			//	
			//	If we stored valueB and rankA as a single object that would make this easier.
			listValuePairs.Sort(delegate(ValuePair x, ValuePair y)
			{
				// Pairs equal in B are ordered by RankA, so their RankB follows the same order as
				// their RankA.
				if (x.GetValueB().CompareTo(y.GetValueB()) != 0)
					return x.GetValueB().CompareTo(y.GetValueB());
				else
					return x.GetRankA().CompareTo(y.GetRankA());
			});
			for (int i = 0; i < listValuePairs.Count; i++)
			{
				listValuePairs[i].SetRankB(i);
			}
			sum1 = 0;
			sum2 = 0;
			sumsq1 = 0;
			sumsq2 = 0;
			prod = 0;
			for (int i = 0; i < listValuePairs.Count; i++)
			{
				sum1 += listValuePairs[i].GetRankA();
				sum2 += listValuePairs[i].GetRankB();
				sumsq1 += listValuePairs[i].GetSquareRankA();
				sumsq2 += listValuePairs[i].GetSquareRankB();
				prod += listValuePairs[i].GetRankProduct();
			}
			// Same product-moment formula as CalculatePearson, applied to ranks. With fewer than
			// two pairs the denominator is zero and the result is NaN or infinite.
			prod = (listValuePairs.Count * prod - sum1 * sum2) / Math.Sqrt((listValuePairs.Count * sumsq1 - sum1 * sum1) * (listValuePairs.Count * sumsq2 - sum2 * sum2));
			return prod;
		}

		public int GetCount()
		{
			return listValuePairs.Count;
		}

		public int GetValue1(int i)
		{
			return (int)(listValuePairs[i].GetValueA());
		}

		public int GetValue2(int i)
		{
			return (int)(listValuePairs[i].GetValueB());
		}
	}
}
