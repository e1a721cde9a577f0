using System;
using System.Drawing;
using System.Globalization;

namespace EvvoLix
{
	/// <summary>
	/// A numeric bar header.
	/// </summary>
	public class NumericBarHeader : BarHeader
	{
		#region Member variables

		private bool m_bIsCurrency = false;
		#endregion

		/// <summary>
		/// Finds the total number of intervals spanned by two numbers taking into account
		/// which intervals are already present.
		/// </summary>
		/// <param name="p_nNumber1">lower number</param>
		/// <param name="p_nNumber2">higher number</param>
		/// <param name="p_nInterval">interval</param>
		/// <param name="p_nBarStart">number corresponding with the start of the bar</param>
		/// <param name="p_dBarFactor">factor for the bar</param>
		/// <returns>theoretical number of markers needed.</returns>
		public static int GetSpannedIntervals(int p_nNumber1, int p_nNumber2, int p_nInterval, 
											out int p_nBarStart, out double p_dBarFactor)
		{
			// n1 is the floor, so the bar starts at or below p_nNumber1 also for negative input.
			// n2 always lands one interval past p_nNumber2. Example: 7..23 with interval 5
			// gives n1=1, n2=5, bar start 5, span 20, factor 1/20, result 4.
			int n1 = (int)Math.Floor((double)p_nNumber1 / p_nInterval);
			int n2 = (p_nNumber2 + p_nInterval)/ p_nInterval;

			p_nBarStart = n1 * p_nInterval;
			p_dBarFactor = 1.0/((n2 - n1) * p_nInterval);
			return n2 - n1;
		}
		/// <summary>
		/// create the header
		/// </summary>
		/// <param name="p_nWidth"></param>
		/// <param name="p_nNumber1"></param>
		/// <param name="p_nNumber2"></param>
		/// <param name="p_bIsCurrency"></param>
		public NumericBarHeader(int p_nWidth, int p_nNumber1, int p_nNumber2, bool p_bIsCurrency)
		{
			m_nDate1 = p_nNumber1;	/// these remain constant, unlike date1 and date2 which changes 
			m_nDate2 = p_nNumber2;	/// with the view.
			m_bIsCurrency = p_bIsCurrency;

			// Allows at most one marker per 40 pixels, and at least one marker.
			int n = Math.Max(1, p_nWidth/40);
			m_nInterval = 1;

			// Tries intervals 1, 2, 5, 10, 20, 50, 100 and so on. The value is doubled, then
			// multiplied by 2.5, then doubled again. The multiply by 5 and divide by 2 is exact
			// because the interval is even at that point.
			while(true)
			{
				if (GetSpannedIntervals(p_nNumber1, p_nNumber2, m_nInterval, 
										out m_nBarStart,
										out m_dBarFactor) <= n)
					break;
				m_nInterval *= 2;
				if (GetSpannedIntervals(p_nNumber1, p_nNumber2, m_nInterval, 
										out m_nBarStart,
										out m_dBarFactor) <= n)
					break;
				m_nInterval = (m_nInterval*5)/2;
				if (GetSpannedIntervals(p_nNumber1, p_nNumber2, m_nInterval, 
										out m_nBarStart,
										out m_dBarFactor) <= n)
					break;
				// This result is not checked here. The next pass checks the same interval first.
				m_nInterval *= 2;
				GetSpannedIntervals(p_nNumber1, p_nNumber2, m_nInterval, 
										out m_nBarStart,
										out m_dBarFactor);
			}
			// Turns the fraction per unit into pixels per unit.
			m_dBarFactor *= p_nWidth;
		}

		#region defined abstract members

	/// <summary>
	/// paint the header
	/// </summary>
	/// <param name="p_g">Graphics object</param>
	/// <param name="p_font">font</param>
	/// <param name="p_rect">The rectangle containing the bar</param>
		public override void PaintHeader(Graphics p_g, Font p_font, Rectangle p_rect)
		{
			Rectangle rect = p_rect;
			// Keeps the right border edge inside p_rect.
			rect.Width--;
			p_g.DrawRectangle(Pens.Black, rect);

			int bottom = p_rect.Bottom;
			int top = p_rect.Bottom-p_rect.Height/3;
			int y = p_rect.Top+p_rect.Height/4;

			int x;
			int n;
			int nDP1;
			int nDP2;

			// The first pass only finds the largest number of decimals among the markers shown.
			// This gives every label the same format.
			int number = GetFirstMarkerDP(out nDP1);
			x = p_rect.Left+(int)((number-m_nBarStart)*m_dBarFactor);
		
			while( x < p_rect.Right)
			{
				number = GetNextMarkerDP(number, out nDP2);
				nDP1 = Math.Max(nDP1, nDP2);
				x = (int) ((number-m_nBarStart)*m_dBarFactor);
				x = p_rect.Left+x;
			}

			string sText;
			string sFormat;
			if (m_bIsCurrency)
				sFormat = "C"+nDP1.ToString();
			else
				sFormat = "F"+nDP1.ToString();

			number = GetFirstMarker(sFormat, out sText);
			x = p_rect.Left+(int)((number-m_nBarStart)*m_dBarFactor);

			while( x < p_rect.Right)
			{
				// No tick is drawn on the left border itself.
				if ( x > p_rect.Left)
					p_g.DrawLine(Pens.Black, x, bottom, x, top);

				n = (int) p_g.MeasureString(sText, p_font).Width;
				// Stops at the first label that would overflow the right edge.
				if( (x+n/2) > p_rect.Right)
					break;
				n = x -n/2;
				if( n >= p_rect.Left)
					p_g.DrawString(sText, p_font, Brushes.Black, (PointF)new Point(n, y));

				number = GetNextMarker(number, sFormat, out sText);
				x = (int) ((number-m_nBarStart)*m_dBarFactor);
				if(x < 1)
					break;
				x = p_rect.Left+x;
			}
		}

		/// <summary>
		/// Get the pixel position of this date. 
		/// </summary>
		/// <param name="p_date"></param>
		/// <returns></returns>
		public override int GetPixelFromDate(int p_date)
		{
			return (int) ((p_date-m_nBarStart)*m_dBarFactor);
		}
		#endregion

		/// <summary>
		/// get decimal places and find the first marker.
		/// </summary>
		/// <param name="p_nDP">number of decimal places needed to display all numbers</param>
		/// <returns>position of the first marker</returns>
		public int GetFirstMarkerDP(out int p_nDP)
		{
			// C# % keeps the dividend's sign, so a negative remainder is wrapped into
			// 0..interval-1. This makes n the first multiple of the interval at or after the bar
			// start.
			int n = m_nBarStart%m_nInterval;
			if( n == 0)
				n = m_nBarStart;
			else 
			{
				if( n < 0)
					n += m_nInterval;
				n = m_nBarStart+m_nInterval-n;
			}
			// Invariant culture guarantees that '.' is the separator being searched for.
			string s = (n*0.01).ToString("F2", CultureInfo.InvariantCulture);
			p_nDP = s.IndexOf('.');
			s = s.Substring(p_nDP);
			if( s == ".00")			
				p_nDP = 0;
			else if( s.Substring(2) == "0")
				p_nDP = 1;
			else
				p_nDP = 2;
			return n;
		}

		#region defined abstract members

		/// <summary>
		/// Get the first marker, the position and string.
		/// </summary>
		/// <param name="p_sFormat">format string for this bar.</param>
		/// <param name="p_sText">the string to display</param>
		/// <returns></returns>
		public override int GetFirstMarker(string p_sFormat, out string p_sText)
		{
			// Same rounding up to an interval multiple as GetFirstMarkerDP. Keep the two in step.
			int n = m_nBarStart%m_nInterval;
			if( n == 0)
				n = m_nBarStart;
			else 
			{
				if( n < 0)
					n += m_nInterval;
				n = m_nBarStart+m_nInterval-n;
			}
			// The value is divided by 100 before formatting.
			p_sText = (n*0.01).ToString(p_sFormat, Formatting.NumberFormat);
			
			return n;
		}

		/// <summary>
		/// Get the next date and position
		/// </summary>
		/// <param name="p_nDate"></param>
		/// <param name="p_sFormat"></param>
		/// <param name="p_sText"></param>
		/// <returns></returns>
		public override int GetNextMarker(int p_nDate, string p_sFormat, out string p_sText)
		{
			int n = p_nDate + m_nInterval;
			p_sText = (n*0.01).ToString(p_sFormat, Formatting.NumberFormat);
			return n;
		}
		#endregion

		/// <summary>
		/// Get the next date and position
		/// </summary>
		/// <param name="p_nDate"></param>
		/// <param name="p_nDP"></param>
		/// <returns></returns>
		public int GetNextMarkerDP(int p_nDate, out int p_nDP)
		{
			// format as nnn.nn
			int n = p_nDate + m_nInterval;
			// Same decimal count rule as GetFirstMarkerDP.
			string s = (n*0.01).ToString("F2", CultureInfo.InvariantCulture);
			p_nDP = s.IndexOf('.');
			s = s.Substring(p_nDP);
			if( s == ".00")			
				p_nDP = 0;
			else if( s.Substring(2) == "0")
				p_nDP = 1;
			else
				p_nDP = 2;
			return n;
		}
	}
}
