// Stands in for Microsoft Project: a view of a project.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>A view, known by its name.</summary>
    public class ProjectView : View
    {
        public string Name { get; private set; }

        internal ProjectView(string p_sName)
        {
            Name = p_sName;
        }
    }
}
