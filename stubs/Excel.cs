// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel): Excel itself can't be had.
// It holds only what the add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbook ActiveWorkbook { get; set; } = new Workbook();
    }

    public class Workbook
    {
        public Microsoft.Vbe.Interop.VBProject VBProject { get; } = new Microsoft.Vbe.Interop.VBProject();
    }
}
