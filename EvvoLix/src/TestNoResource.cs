/*
 * Flags tasks that have no resource assignments, no positive fixed cost and no positive work,
 * counting every task checked in the total.
 */
namespace EvvoLix
{
  using MSProject = Microsoft.Office.Interop.MSProject;

  public class TestNoResource : DCMATest
  {
    public TestNoResource(Tests p_eTest)
      : base(p_eTest)
    { }

    public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
    {
      string sTestText = "No resources";
      if (p_bDCMA)
      {
        sTestText += " (DCMA metric # 10)";
      }
      return sTestText;
    }

    protected override bool ApplyTestInternal(MSProject.Task p_task, Checker p_inspector, bool p_bFromTaskDetail)
    {
      m_nTotal++;
      // All three must hold: a task with no assignments but a fixed cost of 500 passes.
      if (p_task.Assignments.Count == 0 && p_task.FixedCost <= 0 && p_task.Work <= 0)
      {
        m_nCount++;
        return true;
      }
      
      return false;
    }

    public override SITaskDetail.Tabs GetTab()
    {
      return SITaskDetail.Tabs.RESOURCES;
    }
  }
}
