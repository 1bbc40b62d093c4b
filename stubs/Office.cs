// Stand-in for Office's ribbon interfaces (Microsoft.Office.Core), which come with Office and
// can't be had here. The host asks the add-in for its ribbon XML and calls each button's
// onAction method with the pressed control.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonControl
    {
    }
}
