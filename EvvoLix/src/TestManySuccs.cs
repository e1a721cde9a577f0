using MSP = Microsoft.Office.Interop.MSProject;

namespace EvvoLix
{
    /// <summary>
    /// Flags tasks with more successors than the threshold, a plain count, as TestManyPreds does
    /// for predecessors.
    /// </summary>
    public class TestManySuccs : TestManyPreds
    {
        public TestManySuccs(CheckerTest.Tests p_eTest)
            : base(p_eTest)
        {
        }

        public override string GetTestText(bool p_bDCMA, bool p_bCIOB, Checker p_inspector)
        {
            return "Number of successors exceeds threshold";
        }

        public override string GetDetailHeader()
        {
            return "# of Successors";
        }

        protected override int GetLinkCount(MSP.Task p_task)
        {
            return p_task.SuccessorTasks.Count;
        }
    }
}
