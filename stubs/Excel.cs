// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel): Excel itself can't be had.
// It holds only what the add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
    }
}
