using System;
using System.Collections.Generic;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Keeps the lines the add-in logs. addOutput may be called from any thread.
    /// </summary>
    public class LogViewModel
    {
        readonly List<string> lines_ = new List<string>();

        /// <summary>Raised with each new line, on the thread that logged it.</summary>
        public event Action<string> OutputAdded;

        public void addOutput(string output)
        {
            lock (lines_)
            {
                lines_.Add(output);
            }
            OutputAdded?.Invoke(output);
        }

        /// <summary>A copy of the lines logged so far, oldest first.</summary>
        public List<string> Lines_
        {
            get { lock (lines_) { return new List<string>(lines_); } }
        }
    }
}
