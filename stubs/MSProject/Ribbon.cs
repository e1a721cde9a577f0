// Stands in for Microsoft Project's host: the two Office ribbon interfaces that an add-in implements.
namespace Microsoft.Office.Core
{
    /// <summary>The add-in's ribbon: the host asks it for its Ribbon XML.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The control that an onAction callback was called for.</summary>
    public interface IRibbonControl
    {
        string Id { get; }

        string Tag { get; }
    }
}
