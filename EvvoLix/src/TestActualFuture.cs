/*
 * Checks each task's actual start and actual finish against the project status date. Every date
 * present adds to the total, and every one past the status date adds to the failure count. The
 * test is enabled only when the checker reports a status date; otherwise the tooltip explains why.
 * Fix-all asks the user first and then hands the reset of late dates to the checker. The retest
 * mask flags the invalid-actual and out-of-sequence tests for rerun afterwards.
 */
namespace EvvoLix
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using MSProject = Microsoft.Office.Interop.MSProject;

  public class TestActualFuture : DCMATest
  {
    public TestActualFuture(Tests p_eTest)
      : base(p_eTest)
    { }

    public override bool CanFixAll()
    {
      return true;
    }

    public override string RequiredExclusions()
    {
      return "S";
    }

    public override UInt32 GetRetestMask()
    {
      return CheckerTest.s_testMasks[(int)Tests.INVALID_ACTUAL] | CheckerTest.s_testMasks[(int)Tests.OUT_OF_SEQUENCE];
    }

    public override bool FixAll(Checker p_inspector)
    {
      string sMessage = FormText("Are you sure you want to set actual dates after status date to planned dates");
      // The default button is No, so pressing Enter leaves the dates alone.
      DialogResult result = MessageBox.Show(sMessage, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
      // Short-circuit evaluation means the checker's reset runs only after the user picks Yes.
      return result == DialogResult.Yes && p_inspector.SetAllDatesAfterStatusDatePlanned(this);
    }

    public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
    {
      string sTestText = "Invalid actual date(s)";
      if(p_bDCMA)
      {
        sTestText += " (DCMA metric # 9 Part 2)";
      }
      else if(p_bCIOB)
      {
        // CIOB replaces the whole text rather than appending to it, and DCMA wins when both flags
        // are set.
        sTestText = "Invalid dates";
        sTestText += " (CIOB metric # 9)";
      }

      return sTestText;
    }

    public override bool GetToolTipText(out string sToolTipText, Checker p_inspector)
    {
      if (!p_inspector.m_bStatusDateExists)
      {
        sToolTipText = "There is no status date defined.";
        return true;
      }

      sToolTipText = string.Empty;
      return false;
    }

    public override bool UsesStatusDate()
    {
      return true;
    }

    public override bool Enable(Checker p_inspector)
    {
      return p_inspector.m_bStatusDateExists;
    }

    protected override bool ApplyTestInternal(MSProject.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
    {
      bool bFailure = false;
      // Only DateTime values are counted; a value of another type adds nothing to either count.
      if (p_task.ActualStart is DateTime)
      {
        m_nTotal++;
        if (p_inspector.AfterStatusDate(p_task.ActualStart, true))
        {
          m_nCount++;
          bFailure = true;
        }
      }

      // Start and finish are counted separately: a task with both dates late adds 2 to the total
      // and 2 to the count but returns true once.
      if (p_task.ActualFinish is DateTime)
      {
        m_nTotal++;
        if (p_inspector.AfterStatusDate(p_task.ActualFinish, false))
        {
          m_nCount++;
          bFailure = true;
        }
      }

      return bFailure;
    }

    public override SITaskDetail.Tabs GetTab()
    {
      return SITaskDetail.Tabs.DATES;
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
      return "Actual S/F";
    }

    public override object GetDetail(MSProject.Task p_task, Checker p_inspector)
    {
      // Start is checked first, so when both dates are late only the start is shown.
      if (p_task.ActualStart is DateTime && p_inspector.AfterStatusDate(p_task.ActualStart, true))
      {
        return new StartDateObject(p_task.ActualStart);
      }
      else if (p_task.ActualFinish is DateTime && p_inspector.AfterStatusDate(p_task.ActualFinish, false))
      {
        return new FinishDateObject(p_task.ActualFinish);
      }
      else
      {
        // A task that passes still yields a start date object, holding null.
        return new StartDateObject(null);
      }
      
    }

    public override DataGridViewColumn GetSortColumn(SIDetail p_dlg, out ListSortDirection p_sortDirection)
    {
      p_sortDirection = ListSortDirection.Ascending;
      return p_dlg.GetDetailColumn();
    }
  }
}
