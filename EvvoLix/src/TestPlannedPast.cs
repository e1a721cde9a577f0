using Microsoft.Office.Interop.MSProject;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
	public class TestPlannedPast : DCMATest
	{
		public TestPlannedPast(CheckerTest.Tests p_eTest)
			: base(p_eTest)
		{
		}
		//************************************************************
        public override bool CanFixAll()
        {
            return true;
        }
		//************************************************************
        public override bool FixAll(Checker p_inspector)
        {
            bool bContinue = true;

            // The second button (No) is the default, so pressing Enter cancels the bulk change to
            // actual dates.
            if (MessageBox.Show(FormText("Are you sure you want to set planned dates before status date to actual dates"),
                "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                bContinue = p_inspector.SetAllDatesBeforeStatusDateActual(this);
            }
            else
            {
                // Declining returns false, the same value returned when the inspector reports
                // failure.
                bContinue = false;
            }
            return bContinue;
        }
		//************************************************************
		/// <summary>
		/// Returns the text of this test. This is displayed in the test listbox  on
		/// SIColumnSelectiontsd and should be overridden by all derived classes.
		/// </summary>
		/// <param name="p_bDCMA">true = use the DCMO number, i.e. DCMA metric #2</param>
		/// <param name="p_bCIOB">true = use the CIO number, i.e. CIO metric #5</param>
		/// <returns>the test description</returns>
		/// 
		public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
		{
			string sText = "Invalid forecast date(s)";

            if (p_bDCMA)
            {
                // The DCMA suffix is added only when requested; the CIOB flag is ignored here.
                sText += " (DCMA metric # 9 Part 1)";
            }
			return sText;
		}
		//********************************************************************
		/// <summary>
		/// This method gets the tooltip text for this test. If the project has
		/// no status date the caller will be notified.
		/// </summary>
		/// <param name="sToolTipText"></param>
		/// <param name="p_inspector"></param>
		/// <returns></returns>
		public override bool GetToolTipText(out string sToolTipText, Checker p_inspector)
		{
			// Returning true tells the caller there is a message to show; without a status date
			// the test cannot be evaluated.
			if (!p_inspector.m_bStatusDateExists)
			{
				sToolTipText = "There is no status date defined.";
				return true;
			}
			sToolTipText = string.Empty;
			return false;
		}
		//********************************************************************
		/// <summary>
		/// Tells caller if this test uses the status date.
		/// </summary>
		/// <returns>true</returns>
		public override bool UsesStatusDate()
		{
			return true;
		}
		//********************************************************************
		/// <summary>
		/// Enables/disables this test according to whether or not the project
		/// has a status date.
		/// </summary>
		public override bool Enable(Checker p_inspector)
		{
			// The test is disabled whenever the project has no status date, because every
			// comparison depends on it.
			return p_inspector.m_bStatusDateExists;
		}
		//************************************************************
		protected override bool ApplyTestInternal(MSP.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
		{
			// Each unstarted task adds one date to the total and each unfinished task adds
			// another, so one task can add up to two to both the total and the count.
			bool bFail = false;

            //started tasks can have late starts 
			if (!(p_task.ActualStart is System.DateTime))
			{
				m_nTotal++;

                // A missing forecast start counts as a failure, the same as a start before the
                // status date.
                if (!(p_task.EarlyStart is System.DateTime) || p_inspector.BeforeStatusDate(p_task.EarlyStart, false))
				{
					m_nCount++;
					bFail = true;
				}

			}

            //finished tasks can have late finishes, therefore use the milestone test applied to tasks with a milestone indicator
			if (!(p_task.ActualFinish is System.DateTime))
			{
				m_nTotal++;
                // Milestones use the same comparison flag as the start test, while other tasks
                // pass true, so the two kinds may be judged differently against the status date.
                if (p_task.Milestone)  //still use milestone test for started and unstarted tasks
                {
				    if (!(p_task.EarlyFinish is System.DateTime) || p_inspector.BeforeStatusDate(p_task.EarlyFinish, false))
                    {
					    m_nCount++;
					    bFail = true;
                    }
                }
                else
                {
			        if (!(p_task.EarlyFinish is System.DateTime) || p_inspector.BeforeStatusDate(p_task.EarlyFinish, true))
				    {
					    m_nCount++;
					    bFail = true;
				    }
                }

			}

			return bFail;
		}

		public override SITaskDetail.Tabs GetTab()
		{
			return SITaskDetail.Tabs.NONE;
		}

		public override string AllowedExclusions()
		{
			return "LMNPSX";
		}
        public override string GetDenomString()
        {
            return " dates";
        }
		public override string GetDetailHeader()
		{
            return "Forecast S/F";
		}
		public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
		{
			p_sortDirection = ListSortDirection.Ascending;
			return p_dlg.GetDetailColumn();
		}
		public override object GetDetail(MSP.Task p_task, Checker p_inspector)
		{


			// Finish is checked first, so an unfinished task whose forecast finish is missing or
			// not after the status date shows its finish even when its start is also invalid.
			if (!(p_task.ActualFinish is System.DateTime) &&  //if not finished
				(!(p_task.EarlyFinish is System.DateTime) ||
				!p_inspector.AfterStatusDate(p_task.EarlyFinish, true)))
			{
				return new FinishDateObject(p_task.EarlyFinish);
			}
			else if (!(p_task.ActualStart is System.DateTime) &&
				(!(p_task.EarlyStart is System.DateTime) ||
				!p_inspector.AfterStatusDate(p_task.EarlyStart, false)))
			{
				return new StartDateObject(p_task.EarlyStart);
			}
			else
			{
				// Reached when neither date fails, so the detail column shows an empty start date.
				return new StartDateObject(null);
			}
		}
	}
}
