/*
 * Keeps working time as a list of shifts in minutes, with a cached total of working minutes.
 * AddShift builds both. The lookup methods convert between elapsed and working minutes by walking
 * the shifts in list order, so they rely on that order being chronological. Merge combines another
 * calendar's shifts, either as a union or in a task mode that reshapes and drops shifts by their
 * overlap. It then re-sorts and recomputes the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace EvvoLix
{
	abstract class SubCalendar
	{
		public List<Shift> m_listShifts;
		public int m_nWorkingMinutes;
		public int m_nCalendarMinutes;

		public void AddShift(int p_nStart, int p_nFinish)
		{
			// Equal start and finish means a full 24-hour shift, so 1440 minutes are added to the
			// finish.
			if (p_nFinish == p_nStart)
				p_nFinish += 24 * 60;
			m_nWorkingMinutes += p_nFinish - p_nStart;
			// Only the last shift is checked for joining: adding 480 to 720 and then 720 to 1020
			// leaves one shift, 480 to 1020, with 540 working minutes.
			if (m_listShifts.Count > 0)
			{
				int index = m_listShifts.Count - 1;
				if (p_nStart == m_listShifts[index].m_nFinish)
				{
					m_listShifts[index].m_nFinish = p_nFinish;
					return;
				}
			}
			m_listShifts.Add(new Shift(p_nStart, p_nFinish));
		}

		public int GetWorkingMinutes()
		{
			return m_nWorkingMinutes;
		}

		public int GetWorkingMinutes(int p_nElapsed)
		{
			int nWorked = 0;
			// Sums whole shifts up to the first one that finishes at or after p_nElapsed, then
			// adds only the part of that shift before p_nElapsed. With shifts 480 to 720 and 780
			// to 1020, elapsed 900 gives 240 + 120 = 360, and elapsed 750 gives 240.
			for (int i = 0; i < m_listShifts.Count; i++)
			{
				if (m_listShifts[i].m_nFinish >= p_nElapsed)
				{
					if (m_listShifts[i].m_nStart < p_nElapsed)
						nWorked += p_nElapsed - m_listShifts[i].m_nStart;

					return nWorked;
				}
				nWorked += m_listShifts[i].m_nFinish - m_listShifts[i].m_nStart;
			}
			return m_nWorkingMinutes;
		}

		/// <summary>
		/// Inverse of the lookup above: with those two shifts and 240 working minutes, the &gt;=
		/// test stops at the first shift's end, 720.
		/// </summary>
		public int GetElapsedMinutesEarliest(int p_nWorking)
		{
			int nTotal = 0;
			int i;
			for (i = 0; i < m_listShifts.Count; i++)
			{
				nTotal += m_listShifts[i].m_nFinish - m_listShifts[i].m_nStart;
				if (nTotal >= p_nWorking)
					return m_listShifts[i].m_nFinish - nTotal + p_nWorking;
			}
			return m_nCalendarMinutes;
		}


		/// <summary>
		/// The strict test moves a total that lands on a boundary to the next shift's start: 1020 -
		/// 480 + 240 = 780. Too little work in the shifts returns m_nCalendarMinutes.
		/// </summary>
		public int GetElapsedMinutesLatest(int p_nWorking)
		{
			int nTotal = 0;
			int i;
			for (i = 0; i < m_listShifts.Count; i++)
			{
				nTotal += m_listShifts[i].m_nFinish - m_listShifts[i].m_nStart;
				if (nTotal > p_nWorking)
					return m_listShifts[i].m_nFinish - nTotal + p_nWorking;
			}
			return m_nCalendarMinutes;
		}

		public bool IsEmpty()
		{
			return m_nWorkingMinutes == 0;
		}

		public void Merge(SubCalendar p_other, bool p_bTaskMode)
		{
			try
			{
				if (m_listShifts.Count == 0 || p_other.m_listShifts.Count == 0)
					return;
				m_listShifts.Sort();
				p_other.m_listShifts.Sort();

				List<Shift> listRelocatedShifts = new List<Shift>();
				int indexThis = 0, indexOther = 0;

				// A two-index walk over both sorted lists in which every branch advances at least
				// one index.
				while (indexThis < m_listShifts.Count && indexOther < p_other.m_listShifts.Count)
				{
					if (m_listShifts[indexThis].m_nStart < p_other.m_listShifts[indexOther].m_nStart)
					{
						if (m_listShifts[indexThis].m_nFinish <= p_other.m_listShifts[indexOther].m_nStart)
						{
							// No overlap, just move on.
							if (p_bTaskMode)
								m_listShifts[indexThis].m_nFinish = m_listShifts[indexThis].m_nStart;
							indexThis++;
						}
						else
						{
							// We have an overlap.
							if (p_bTaskMode)
								// Extend our shift to cover the other's interior.
								m_listShifts[indexThis].m_nFinish = p_other.m_listShifts[indexOther].m_nFinish;
							else
							{
								// Widen our shift to the union, which then covers the other's.
								m_listShifts[indexThis].m_nFinish = Math.Max(m_listShifts[indexThis].m_nFinish, p_other.m_listShifts[indexOther].m_nFinish);
								// Union mode stays on the same shift of ours so it can absorb
								// later shifts of the other that it now reaches.
								++indexOther;
								continue;
							}
							indexThis++;
							// Task mode moves on to our next shift, and passes the other's shift
							// only once our next shift starts at or after its end.
							if (indexThis < m_listShifts.Count && m_listShifts[indexThis].m_nStart >= p_other.m_listShifts[indexOther].m_nFinish)
									++indexOther;
						}
					}
					else if (m_listShifts[indexThis].m_nStart > p_other.m_listShifts[indexOther].m_nStart)
					{
						if (m_listShifts[indexThis].m_nFinish <= p_other.m_listShifts[indexOther].m_nFinish)
						{
							if (p_bTaskMode)
								m_listShifts[indexThis].m_nFinish = m_listShifts[indexThis].m_nStart;
							else
							{
								m_listShifts[indexThis].m_nStart = p_other.m_listShifts[indexOther].m_nStart;
								m_listShifts[indexThis].m_nFinish = p_other.m_listShifts[indexOther].m_nFinish;
							}
							indexThis++;
							indexOther++;
						}
						else
						{
							// We have an overlap.
							if (!p_bTaskMode)
								listRelocatedShifts.Add(p_other.m_listShifts[indexOther]);
							indexOther++;
						}
					}
					else	// They start exactly when we start.
					{
						if (m_listShifts[indexThis].m_nFinish == p_other.m_listShifts[indexOther].m_nFinish)
						{
							// We have a one-to-one match.  Use up both.
							++indexThis; ++indexOther;
						}
						else if (p_bTaskMode && m_listShifts[indexThis].m_nFinish > p_other.m_listShifts[indexOther].m_nFinish)
						{
							// They cover part of our shift.
							listRelocatedShifts.Add(new Shift(p_other.m_listShifts[indexOther]));
							++indexOther;
						}
						else if (!p_bTaskMode && m_listShifts[indexThis].m_nFinish < p_other.m_listShifts[indexOther].m_nFinish)
						{
							// Expand our shift to theirs though we cover part of theirs.
							m_listShifts[indexThis].m_nFinish = p_other.m_listShifts[indexOther].m_nFinish;
							++indexThis; ++indexOther;
						}
						else if (m_listShifts[indexThis].m_nFinish > p_other.m_listShifts[indexOther].m_nFinish)
							// They cover part of our shift - nothing to do.
							++indexOther;
						else
							// We cover part of their shift - nothing to do.
							++indexThis;
					}
				}
				// Our shifts left after the walk met no shift of the other, so task mode collapses
				// them as well.
				if (p_bTaskMode)
					for (int i = indexThis; i < m_listShifts.Count; i++)
						m_listShifts[i].m_nFinish = m_listShifts[i].m_nStart;
				//
				//	Destructive merge implementation:
				//
				for (int i = m_listShifts.Count - 1; i >= 0; i--)
				{
					if (m_listShifts[i].IsEmpty())
					{
						m_listShifts.RemoveAt(i);
					}
				}
				if (!p_bTaskMode)
				{
					// Union mode appends the shifts of the other that the walk did not reach,
					// after which the total is rebuilt from the shifts.
					for (; indexOther < p_other.m_listShifts.Count; indexOther++)
						m_listShifts.Add(p_other.m_listShifts[indexOther]);
				}
				m_listShifts.AddRange(listRelocatedShifts);
				m_listShifts.Sort();
				m_nWorkingMinutes = 0;
				for (int i=m_listShifts.Count-1; i>=0; i--)
					m_nWorkingMinutes += m_listShifts[i].GetWorkingMinutes();
			}
			catch (Exception e)
			{
				TopLevelObject.ShowMessage(e.Message, "Calendar merge");
			}
		}

		/// <summary>
		/// Rebuilds the cached total from the shifts, for use after direct edits to m_listShifts.
		/// </summary>
		public void CheckWorkingMinutes()
		{
			int nMinutes = 0;
			for (int i = 0; i < m_listShifts.Count; i++)
				nMinutes += m_listShifts[i].GetWorkingMinutes();
			if (nMinutes != m_nWorkingMinutes)
				m_nWorkingMinutes = nMinutes;
		}

		public abstract void Trace();
	}
}
