/*
 * Runs real python3 scripts through PythonInterpreter and its ExecuteManager, with the output
 * collected in a LogViewModel. Each test builds an interpreter from the PATH folder that holds
 * python3, attaching the log before initialize. It writes its scripts into its own temporary
 * folder, which Dispose deletes. execute starts a separate process, while run_script starts the
 * process that stop ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using MxExcelAddInUI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The script pane's interpreter and runner, joined as ScriptViewModel joins them, with this
    /// machine's python3.
    /// </summary>
    public class ScriptRunTests : IDisposable
    {
        /// <summary>
        /// Takes the first PATH folder containing a file named python3; First throws when no folder
        /// has one, so the tests here fail on a machine without it.
        /// </summary>
        static readonly string PythonDirectory = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
            .First(d => File.Exists(Path.Combine(d, "python3")));

        readonly string dir_ = Path.Combine(Path.GetTempPath(), "script_" + Guid.NewGuid().ToString("N"));

        public ScriptRunTests() { Directory.CreateDirectory(dir_); }
        public void Dispose() { Directory.Delete(dir_, true); }

        static PythonInterpreter Interpreter(LogViewModel log)
        {
            var interpreter = new PythonInterpreter(PythonDirectory);
            interpreter.ExecuteManager_.LogViewModel_ = log;
            interpreter.initialize();
            return interpreter;
        }

        [Fact]
        public void PythonInterpreter_FindsPythonAndAsksItForLibraries()
        {
            var interpreter = Interpreter(new LogViewModel());
            Assert.True(interpreter.IsInstalled_);
            // get_library returns a version string for an installed library, here pip, and null
            // for a library that is not installed.
            Assert.Matches(@"^\d+\.\d+", interpreter.get_library("pip"));
            Assert.Null(interpreter.get_library("no_such_library_here"));

            // A directory of "None" finds no interpreter, so IsInstalled_ stays false and library
            // lookups return null.
            var none = new PythonInterpreter("None");
            none.initialize();
            Assert.False(none.IsInstalled_);
            Assert.Null(none.get_library("pip"));
        }

        /// <summary>
        /// Writes the source to a new .py file in the test folder and runs python3 -u on it. The -u
        /// flag turns off Python's output buffering, so lines reach the log as they are printed.
        /// </summary>
        RunExecuteInfo Script(PythonInterpreter interpreter, string source)
        {
            var file = FileUtil.GetTempFileNameWithPath(dir_, "py");
            File.WriteAllText(file, source);
            return new RunExecuteInfo { ProgramFilePath_ = interpreter.PythonFile_, Args_ = "-u \"" + file + "\"" };
        }

        [Fact]
        public void ExecuteManager_LogsOutputAndErrorLines()
        {
            var log = new LogViewModel();
            var interpreter = Interpreter(log);
            var process = interpreter.ExecuteManager_.execute(Script(interpreter,
                "import sys\nprint('out line')\nprint('err line', file=sys.stderr)\nraise SystemExit(3)\n"));
            process.WaitForExit();
            // The exit code 3 from SystemExit comes through unchanged, and both the stdout line
            // and the stderr line land in the log.
            Assert.Equal(3, process.ExitCode);
            Assert.Contains("out line", log.Lines_);
            Assert.Contains("err line", log.Lines_);
        }

        [Fact]
        public void ExecuteManager_StopsTheRunningScript()
        {
            var log = new LogViewModel();
            var interpreter = Interpreter(log);
            var process = interpreter.ExecuteManager_.run_script(Script(interpreter,
                "import time\nprint('started')\ntime.sleep(60)\nprint('finished')\n"));
            // Waits up to about ten seconds for the first line, so stop reaches the script in the
            // middle of its sleep.
            for (int i = 0; i < 100 && !log.Lines_.Contains("started"); i++)
                Thread.Sleep(100);
            // The editor or pip, started after the script, does not change what Stop ends.
            var editor = interpreter.ExecuteManager_.execute(Script(interpreter, "import time\ntime.sleep(3)\n"));
            interpreter.ExecuteManager_.stop();
            // The process from execute is still running after stop.
            Assert.False(editor.HasExited);
            Assert.True(process.WaitForExit(10000));
            // The script ends long before its 60-second sleep would, so "finished" is never
            // printed and the log records "stopped.".
            Assert.DoesNotContain("finished", log.Lines_);
            Assert.Contains("stopped.", log.Lines_);
        }

        [Fact]
        public void RunExecuteInfo_RunsOnlyAnExistingProgram()
        {
            // isRunnable depends on the program file existing; the "None" path fails, and the
            // located python3 passes.
            Assert.False(new RunExecuteInfo { ProgramFilePath_ = "None" }.isRunnable());
            Assert.True(new RunExecuteInfo { ProgramFilePath_ = Interpreter(new LogViewModel()).PythonFile_ }.isRunnable());
        }
    }
}
