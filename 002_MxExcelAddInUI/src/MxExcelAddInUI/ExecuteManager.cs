using System.Diagnostics;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Starts programs and hands each line they print, output and errors, to LogViewModel_.
    /// </summary>
    public class ExecuteManager
    {
        Process process_;

        public LogViewModel LogViewModel_ { get; set; }

        /// <summary>Starts the program with its arguments and returns its process without waiting.</summary>
        public Process execute(RunExecuteInfo info)
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo(info.ProgramFilePath_, info.Args_)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                },
            };
            DataReceivedEventHandler toLog = (s, e) => { if (e.Data != null) LogViewModel_.addOutput(e.Data); };
            process.OutputDataReceived += toLog;
            process.ErrorDataReceived += toLog;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process_ = process;
            return process;
        }

        /// <summary>Stops the program started last, when it still runs.</summary>
        public void stop()
        {
            if (process_ != null && !process_.HasExited)
            {
                process_.Kill();
                LogViewModel_.addOutput("stopped.");
            }
        }
    }
}
