using System;
using System.IO;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Fixed names and folders, ready before anything else runs: settings and repositories live
    /// under the user's application data as CompanyName_\AppName_.
    /// </summary>
    public static class SystemVariables
    {
        public static readonly string CompanyName_ = "Mx";
        public static readonly string AppName_ = "MxExcelAddIn";
        public static readonly string ApplicationDirectory_ = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName_, AppName_);
        public static readonly string DefaultGitRepoPath_ = Path.Combine(ApplicationDirectory_, "git");
    }
}
