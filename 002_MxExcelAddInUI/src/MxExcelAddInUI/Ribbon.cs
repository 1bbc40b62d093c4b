using System.IO;
using Microsoft.Office.Core;

namespace MxExcelAddInUI
{
    /// <summary>
    /// The add-in's ribbon tab: Ribbon.xml names one button per pane or command, and each onAction
    /// is a method here.
    /// </summary>
    public class Ribbon : IRibbonExtensibility
    {
        public string GetCustomUI(string RibbonID)
        {
            using (var stream = typeof(Ribbon).Assembly.GetManifestResourceStream("MxExcelAddInUI.Ribbon.xml"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public void OnSettings(IRibbonControl control)
        {
            ControlWindowHostingHelper.Center("Settings", ThisAddIn.MxSettingViewModel_.view());
        }

        public void OnMatrixVariable(IRibbonControl control)
        {
            new MatrixVariableAddCommand(ThisAddIn.MxVariableViewModel_.CurrentWorkspace_).Execute(null);
        }

        public void OnFormattingVariable(IRibbonControl control)
        {
            new FormattingAddCommand(ThisAddIn.MxVariableViewModel_.CurrentWorkspace_).Execute(null);
        }

        public void OnImageVariable(IRibbonControl control)
        {
            new ImageVariableAddCommand(ThisAddIn.MxVariableViewModel_.CurrentWorkspace_).Execute(null);
        }

        public void OnScript(IRibbonControl control)
        {
            var vm = new ScriptViewModel();
            vm.initialize();
            ControlWindowHostingHelper.Center("Script", vm.view());
        }

        public void OnPackageManager(IRibbonControl control)
        {
            ControlWindowHostingHelper.Center("Package Manager", new VbaHelper.PackageManagerViewModel().view());
        }
    }
}
