using System;

namespace MxExcelAddInUI
{
    /// <summary>
    /// The add-in's start. Excel creates it with its Application, calls ThisAddIn_Startup, asks
    /// CreateRibbonExtensibilityObject for the ribbon and calls ThisAddIn_Shutdown at the end.
    /// The statics are the shared view models every pane and command reads.
    /// </summary>
    public partial class ThisAddIn
    {
        public static LogViewModel LogViewModel_ { get; private set; }
        public static MxSettingViewModel MxSettingViewModel_ { get; private set; }
        public static MxVariableViewModel MxVariableViewModel_ { get; private set; }
        public static bool IsThisAddInStarted_ { get; private set; }

        public Microsoft.Office.Interop.Excel.Application Application;

        public ThisAddIn(Microsoft.Office.Interop.Excel.Application application)
        {
            Application = application;
        }

        /// <summary>
        /// The order matters: SystemVariables are static and ready before anything reads them, the
        /// settings log through LogViewModel_, and the panes read the loaded settings.
        /// </summary>
        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Globals.ThisAddIn = this;
            LogViewModel_ = new LogViewModel();
            MxSettingViewModel_ = new MxSettingViewModel();
            MxSettingViewModel_.load();
            // The settings dialog's OK needs the General page's folders to exist.
            var general = MxSettingViewModel_.GeneralOptionCategory_;
            foreach (var dir in new[] { general.RepositoryDirectory_, general.ExportDirectory_, general.LogDirectory_ })
                System.IO.Directory.CreateDirectory(dir);
            MxVariableViewModel_ = new MxVariableViewModel();
            IsThisAddInStarted_ = true;
        }

        public void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            IsThisAddInStarted_ = false;
            Globals.ThisAddIn = null;
        }

        public Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }
    }

    /// <summary>
    /// Declared here, not imported: Microsoft.VisualBasic has a Globals class of its own.
    /// </summary>
    internal static class Globals
    {
        public static ThisAddIn ThisAddIn { get; set; }
    }
}
