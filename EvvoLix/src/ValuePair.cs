/*
 * Holds two integer values and the ranks Spearman assigns after sorting; ranks stay 0 until they
 * are set. Every getter returns double, and squares and products are computed in double, so the
 * sums built from them cannot overflow int for large inputs.
 */
namespace EvvoLix
{
	class ValuePair
	{
		private int valueA;
		private int valueB;
		private int rankA;
		private int rankB;

		public ValuePair(int p_valueA, int p_valueB)
		{
			valueA = p_valueA;
			valueB = p_valueB;
		}

		public void SetRankA(int n)
		{
			rankA = n;
		}

		public void SetRankB(int n)
		{
			rankB = n;
		}

		public double GetValueA()
		{
			return valueA;
		}

		public double GetValueB()
		{
			return valueB;
		}

		public double GetRankA()
		{
			return rankA;
		}

		public double GetRankB()
		{
			return rankB;
		}

		public double GetSquareRankA()
		{
			return (double)rankA * rankA;
		}

		public double GetSquareRankB()
		{
			return (double)rankB * rankB;
		}

		public double GetRankProduct()
		{
			return (double)rankA * rankB;
		}

		public double GetSquareValueA()
		{
			return (double)valueA * valueA;
		}

		public double GetSquareValueB()
		{
			return (double)valueB * valueB;
		}

		public double GetValueProduct()
		{
			return (double)valueA * valueB;
		}
	}
}
