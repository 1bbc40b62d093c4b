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
            // The resource name is the default namespace plus the file name. A wrong name gives a
            // null stream, and the StreamReader constructor then throws.
            using (var stream = typeof(Ribbon).Assembly.GetManifestResourceStream("MxExcelAddInUI.Ribbon.xml"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public void OnSettings(IRibbonControl control)
        {
            // Every pane opens through Center, so the pane view must be something Center can host.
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
            // Each click builds a fresh view model. initialize runs before view() so the view sees
            // a ready model.
            var vm = new ScriptViewModel();
            vm.initialize();
            ControlWindowHostingHelper.Center("Script", vm.view());
        }

        /// <summary>
        /// The settings' git repository beside the workbook; the remote repositories list is saved
        /// when the window closes.
        /// </summary>
        public void OnRepository(IRibbonControl control)
        {
            // Both the repository and the workbook load before setViewModel, because the view
            // binds their lists there.
            var repository = new VbaHelper.GitLocalSourceItem(ThisAddIn.MxSettingViewModel_.GitOptionCategory_.repo_path);
            repository.load();
            var workBook = new VbaHelper.WorkBook();
            workBook.load();
            var view = new VbaHelper.RepositoryView();
            view.setViewModel(repository, workBook);
            ControlWindowHostingHelper.Center("VBA Repository", view);
            // Center returns only when the window closes, so this saves the list as edited in the
            // window.
            repository.RemoteSourceViewModel_.save();
        }

        public void OnPackageManager(IRibbonControl control)
        {
            // A new package manager view model is made on each click, so nothing is kept between
            // openings.
            ControlWindowHostingHelper.Center("Package Manager", new VbaHelper.PackageManagerViewModel().view());
        }
    }
}
