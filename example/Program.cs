using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;
using MxExcelAddInUI;

/// <summary>
/// Does Excel's part and no more: starts the add-in with the Excel stand-in's Application, lists
/// the ribbon's buttons and presses the one named on the command line, then shuts the add-in down.
/// </summary>
static class Program
{
    class PressedControl : IRibbonControl
    {
    }

    [STAThread]
    static int Main(string[] args)
    {
        var addIn = new ThisAddIn(new Microsoft.Office.Interop.Excel.Application());
        addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);
        var ribbon = addIn.CreateRibbonExtensibilityObject();
        var buttons = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook"))
            .Descendants().Where(e => e.Name.LocalName == "button").ToList();
        foreach (var b in buttons)
            Console.WriteLine((string)b.Attribute("id") + "\t" + (string)b.Attribute("label"));

        if (args.Length > 0)
        {
            var button = buttons.FirstOrDefault(b => (string)b.Attribute("id") == args[0]);
            if (button == null)
            {
                Console.Error.WriteLine("no button " + args[0]);
                return 1;
            }
            ribbon.GetType().GetMethod((string)button.Attribute("onAction"))
                .Invoke(ribbon, new object[] { new PressedControl() });
        }
        addIn.ThisAddIn_Shutdown(addIn, EventArgs.Empty);
        foreach (var line in ThisAddIn.LogViewModel_.Lines_)
            Console.WriteLine("log: " + line);
        return 0;
    }
}
