using System.IO;

namespace MxExcelAddInUI
{
    /// <summary>A program and its arguments, such as the editor and the generated script.</summary>
    public class RunExecuteInfo
    {
        public string ProgramFilePath_ { get; set; }
        public string Args_ { get; set; }

        /// <summary>Only a program file that exists runs; the settings' "None" does not.</summary>
        public bool isRunnable()
        {
            return File.Exists(ProgramFilePath_);
        }
    }
}
