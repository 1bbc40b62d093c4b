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
            return process;
        }

        /// <summary>Starts the script as execute does; it is the one that stop() ends.</summary>
        public Process run_script(RunExecuteInfo info)
        {
            process_ = execute(info);
            return process_;
        }

        /// <summary>Stops the script started last by run_script, when it still runs.</summary>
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
