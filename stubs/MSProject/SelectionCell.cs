// Stands in for Microsoft Project: the active cell of the active view.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>The active cell: the task of its row.</summary>
    public class SelectionCell : Cell
    {
        public Task Task { get; private set; }

        internal SelectionCell(Task p_task)
        {
            Task = p_task;
        }
    }
}
