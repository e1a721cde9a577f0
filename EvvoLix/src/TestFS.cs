/*
 * Measures how many predecessor links are Finish-to-Start and keeps side tallies of the other
 * three link types. ApplyTestInternal loads each task's predecessors through GetPredecessors and
 * hands them to CountFS. CountFS adds every link to the total, FS links to the flagged count, and
 * SS, FF and SF links to their own fields. GetExtraStringsAndColors turns those tallies into
 * counts, percentages and an inverted goal for display. GetDetail recounts one task's non-FS links
 * into a RelCountObject, which prints and sorts them.
 */
using System;
using Microsoft.Office.Interop.MSProject;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace EvvoLix
{
    public class TestFS : DCMATest
    {
	    /// <summary>
	    /// These tallies only grow as tasks are tested and are reset only in Initialize, so they
	    /// keep accumulating across passes unless Initialize runs first.
	    /// </summary>
	    public int m_nCountSS;	
	    public int m_nCountFF;	
	    public int m_nCountSF;		

	    public TestFS(Tests p_eTest) 
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            string sText = "Finish-Start relationships";
            if (p_bDCMA)
            {
                sText += " (DCMA metric # 4)";
            }
            else if (p_bCIOB)
            {
                // For CIOB the label is replaced rather than appended to, so the Finish-Start
                // wording is dropped.
                sText = "Logic Type";            
                sText += " (CIOB metric # 4)";
            }

            return (sText);        

        }


	    public override void Initialize()
	    {
            base.Initialize();
            m_nCountFF = 0;
            m_nCountSS = 0;
            m_nCountSF = 0;
	    }

        protected override bool ApplyTestInternal(Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
        {
            bool bReturn;
            // m_nCount grows by FS links only, while m_nTotal is passed by ref and grows by every
            // predecessor link, so the metric is per relationship, not per task. For example, a
            // task with two FS and one SS predecessor adds 2 to the count, 3 to the total and 1 to
            // m_nCountSS, and is reported as flagged.
            m_nCount += (CountFS(p_task, ref m_nTotal, out bReturn, p_bFromTaskDetail));
            return bReturn;
        }

        /// <summary>
        /// Returns the number of FS links and sets p_bReturn when at least one link is SS, FF or
        /// SF. A task with no predecessors returns 0 and false.
        /// </summary>
        protected int CountFS(Task p_task, ref int p_nTotal, out bool p_bReturn, bool p_bForceRefresh)
		{
			p_bReturn = false;
			int nCount = 0;
			// s_listPreds is read only after GetPredecessors has run for this task, with the
			// refresh flag passed through from the task-detail caller.
			GetPredecessors(p_task, p_bForceRefresh);
			foreach (CheckerRelationship rel in s_listPreds)
			{
				// Counted before the switch, so a link of a type not matched below still raises
				// the total without touching any tally.
				p_nTotal++;
				switch (rel.GetRelType())
				{
					case PjTaskLinkType.pjFinishToStart:
						++nCount;
						break;
					case PjTaskLinkType.pjStartToStart:
						++m_nCountSS;
						p_bReturn = true;
						break;
					case PjTaskLinkType.pjFinishToFinish:
						++m_nCountFF;
						p_bReturn = true;
						break;
					case PjTaskLinkType.pjStartToFinish:
						++m_nCountSF;
						p_bReturn = true;
						break;
				}
			}
			return nCount;
		}

        public void GetExtraStringsAndColors(out string sFF, out string sSS, out string sSF,
            out string sFFPC, out string sSSPC, out string sSFPC, out Color colorFFSS, out Color colorSF, out string sFFGoal)
        {
            sFF = MSPDataAccess.NotAvailableStringLocal;
            sSS = MSPDataAccess.NotAvailableStringLocal;
            sSF = MSPDataAccess.NotAvailableStringLocal;
            sFFPC = MSPDataAccess.NotAvailableStringLocal;
            sSSPC = MSPDataAccess.NotAvailableStringLocal;
            sSFPC = MSPDataAccess.NotAvailableStringLocal;
            sFFGoal = MSPDataAccess.NotAvailableStringLocal;
            colorFFSS = System.Drawing.Color.White;
            colorSF = System.Drawing.Color.White;

            // Without a current result every string stays at the not-available text. Both colours
            // remain white on every path here.
            if (!m_bCurrent)
            {
                return;
            }

            sFF = m_nCountFF.ToString();
            sSS = m_nCountSS.ToString();
            sSF = m_nCountSF.ToString();

            int nGoalDifference;
            GoalType eGoalType = GoalType.EQ;
            // The goal is stated for FS links, but this output describes the non-FS share, so each
            // comparison is flipped (LT becomes GT, LE becomes GE). EQ and EQPC stay as they are.
            // The difference is m_nTotal - m_nGoal for a count, 100 - m_nGoal for a percentage.
            switch (m_eGoalType)
            {
                case GoalType.LT:
                    {
                        eGoalType = GoalType.GT;
                        nGoalDifference = m_nTotal - m_nGoal;
                        break;
                    }
                case GoalType.LE:
                    {
                        eGoalType = GoalType.GE;
                        nGoalDifference = m_nTotal - m_nGoal;
                        break;
                    }
                case GoalType.EQ:
                    {
                        nGoalDifference = m_nTotal - m_nGoal;
                        break;
                    }
                case GoalType.GE:
                    {
                        // For example, 200 relationships with a goal of at least 180 FS links give
                        // LE with a difference of 20, describing at most 20 non-FS links.
                        eGoalType = GoalType.LE;
                        nGoalDifference = m_nTotal - m_nGoal;
                        break;
                    }
                case GoalType.GT:
                    {
                        eGoalType = GoalType.LT;
                        nGoalDifference = m_nTotal - m_nGoal;
                        break;
                    }
                case GoalType.LTPC:
                    {
                        eGoalType = GoalType.GTPC;
                        nGoalDifference = 100 - m_nGoal;
                        break;
                    }
                case GoalType.LEPC:
                    {
                        eGoalType = GoalType.GEPC;
                        nGoalDifference = 100 - m_nGoal;
                        break;
                    }
                case GoalType.EQPC:
                    {
                        eGoalType = GoalType.EQPC;
                        nGoalDifference = 100 - m_nGoal;
                        break;
                    }
                case GoalType.GEPC:
                    {
                        // For example, GEPC 90 becomes LEPC 10, whatever m_nTotal is.
                        eGoalType = GoalType.LEPC;
                        nGoalDifference = 100 - m_nGoal;
                        break;
                    }
                case GoalType.GTPC:
                    {
                        eGoalType = GoalType.LTPC;
                        nGoalDifference = 100 - m_nGoal;
                        break;
                    }
                default:
                    {
                        // An unrecognised goal type is treated like LT, giving GT with a count
                        // difference.
                        eGoalType = GoalType.GT;
                        nGoalDifference = m_nTotal - m_nGoal;
                        break;
                    }
            }

            sFFGoal = GetGoalString(nGoalDifference, eGoalType);
            
            // With no relationships the doubles would compute 0/0, giving NaN, so the percentages
            // keep the not-available text instead.
            if (m_nTotal > 0)
            {
                // For example, 5 SS links out of 200 give 2.5, formatted by F2 as 2.50 using the
                // current culture's decimal separator.
                sSSPC = (m_nCountSS * 100.0 / m_nTotal).ToString("F2") + "%";
                sFFPC = (m_nCountFF * 100.0 / m_nTotal).ToString("F2") + "%";
                sSFPC = (m_nCountSF * 100.0 / m_nTotal).ToString("F2") + "%";
            }
        }

        public override SITaskDetail.Tabs GetTab()
        {
            return (SITaskDetail.Tabs.PREDECESSORS);
        }

        public override string GetDenomString()
        {
            return (" relationships");
        }

        public override string GetDetailHeader()
        {
            return ("# of SF/SS/FF");
        }

        /// <summary>
        /// Recounts this task's links apart from the running tallies, forcing a predecessor
        /// refresh. FS links are skipped, so a task with only FS predecessors shows 0/0/0.
        /// </summary>
        public override object GetDetail(Task p_task, Checker p_inspector)
        {
            GetPredecessors(p_task, true);
            int nSF = 0;
            int nSS = 0;
            int nFF = 0;

            foreach (CheckerRelationship rel in s_listPreds)
            {
                switch (rel.GetRelType())
                {
                    case PjTaskLinkType.pjStartToStart:
                        ++nSS;
                        break;
                    case PjTaskLinkType.pjFinishToFinish:
                        ++nFF;
                        break;
                    case PjTaskLinkType.pjStartToFinish:
                        ++nSF;
                        break;
                }
            }
            return (new RelCountObject(nSF, nSS, nFF));
        }

        public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
        {
            // With descending order on the RelCountObject column, tasks with the most SF links
            // come first, and ties are broken by SS, then FF.
            p_sortDirection = ListSortDirection.Descending;
            return (p_dlg.GetDetailColumn());
        }

    }

    /// <summary>
    /// Holds one task's SF, SS and FF link counts, printed as SF/SS/FF to match the detail header.
    /// </summary>
    public class RelCountObject : IComparable
    {
        private int m_nSF;
        private int m_nSS;
        private int m_nFF;

        public RelCountObject(int p_nSF, int p_nSS, int p_nFF)
        {
            m_nFF = p_nFF;
            m_nSF = p_nSF;
            m_nSS = p_nSS;
        }

        public override string ToString()
        {
            return (m_nSF.ToString() + "/" + m_nSS.ToString() + "/" + m_nFF.ToString());
        }


        #region IComparable Members

        /// <summary>
        /// Compares SF first, then SS, then FF, so 1/0/0 sorts above 0/9/9. The cast makes any
        /// other type throw InvalidCastException, and null throws NullReferenceException when its
        /// fields are read.
        /// </summary>
        public int CompareTo(object p_other)
        {
            RelCountObject other = (RelCountObject)p_other;
            int nCompare = this.m_nSF.CompareTo(other.m_nSF);
            if (nCompare != 0)
            {
                return (nCompare);
            }

            nCompare = this.m_nSS.CompareTo(other.m_nSS);
            if (nCompare != 0)
            {
                return (nCompare);
            }

            return (this.m_nFF.CompareTo(other.m_nFF));
        }

        #endregion
    }
}
