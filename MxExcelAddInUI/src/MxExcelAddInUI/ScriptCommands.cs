using System;
using System.IO;
using System.Windows.Input;
using Microsoft.Win32;

namespace MxExcelAddInUI
{
    /// <summary>Runs the RunExecuteInfo given as parameter (the editor on the generated script); enabled by IsExecutable_.</summary>
    public class RunExecuteCommand : ICommand
    {
        readonly ExecuteManager executeManager_;

        public RunExecuteCommand(ExecuteManager executeManager)
        {
            executeManager_ = executeManager;
        }

        public bool IsExecutable_ { get; set; }

        public bool CanExecute(object parameter)
        {
            // The owner sets this flag. The button picks up a change only on the next
            // CommandManager requery.
            return IsExecutable_;
        }

        public void Execute(object parameter)
        {
            // Any failure is written to the log instead of thrown. That includes a parameter that
            // is not a RunExecuteInfo, which fails the cast.
            try
            {
                // A null parameter casts to null and reaches execute unchanged.
                executeManager_.execute((RunExecuteInfo)parameter);
            }
            catch (Exception e)
            {
                executeManager_.LogViewModel_.addOutput("execute fail : " + e.Message);
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }

    /// <summary>Base of the script pane's commands: always enabled.</summary>
    public abstract class ScriptCommand : ICommand
    {
        protected ScriptCommand(ScriptViewModel viewModel)
        {
            ViewModel_ = viewModel;
        }

        protected ScriptViewModel ViewModel_ { get; }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);

        public event EventHandler CanExecuteChanged
        {
            // Handlers go to CommandManager, so every script command is re-queried whenever WPF
            // suggests it. An override of CanExecute is re-read at that point.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }

    /// <summary>A .py file the user picks becomes Source_ and SourceFile_.</summary>
    public class LoadScriptCommand : ScriptCommand
    {
        public LoadScriptCommand(ScriptViewModel viewModel) : base(viewModel) { }

        public override void Execute(object parameter)
        {
            var dlg = new OpenFileDialog { Filter = "Python script (*.py)|*.py|All files (*.*)|*.*" };
            // ShowDialog returns bool?. Cancel gives false, so only a confirmed pick loads.
            if (dlg.ShowDialog() == true)
            {
                // The text is read before SourceFile_ is set, so a failed read leaves both
                // properties as they were.
                ViewModel_.Source_ = File.ReadAllText(dlg.FileName);
                ViewModel_.SourceFile_ = new FileInfo(dlg.FileName);
            }
        }
    }

    /// <summary>Writes Source_ into SourceFile_.</summary>
    public class SaveScriptCommand : ScriptCommand
    {
        public SaveScriptCommand(ScriptViewModel viewModel) : base(viewModel) { }

        public override void Execute(object parameter)
        {
            // SourceFile_ must be set already, for example by a load. The log line is written only
            // after the write succeeds.
            File.WriteAllText(ViewModel_.SourceFile_.FullName, ViewModel_.Source_);
            ViewModel_.LogViewModel_.addOutput("saved " + ViewModel_.SourceFile_.FullName);
        }
    }

    /// <summary>Saves the script, then runs SourceFile_ with the interpreter; enabled when Python is installed.</summary>
    public class RunScriptCommand : ScriptCommand
    {
        public RunScriptCommand(ScriptViewModel viewModel) : base(viewModel) { }

        public override bool CanExecute(object parameter)
        {
            // Without an installed interpreter the Run button stays disabled.
            return ViewModel_.Interpreter_.IsInstalled_;
        }

        public override void Execute(object parameter)
        {
            // Saving first makes the interpreter run the text in the editor, not an older copy on
            // disk.
            ViewModel_.SaveScriptCommand_.Execute(null);
            // "-u" makes Python's output unbuffered, so lines reach the log as the script prints
            // them. The path is quoted so that spaces in it stay inside one argument.
            ViewModel_.Interpreter_.ExecuteManager_.run_script(new RunExecuteInfo
            {
                ProgramFilePath_ = ViewModel_.Interpreter_.PythonFile_,
                Args_ = "-u \"" + ViewModel_.SourceFile_.FullName + "\"",
            });
        }
    }

    /// <summary>Stops the running script.</summary>
    public class StopScriptCommand : ScriptCommand
    {
        public StopScriptCommand(ScriptViewModel viewModel) : base(viewModel) { }

        public override void Execute(object parameter)
        {
            ViewModel_.Interpreter_.ExecuteManager_.stop();
        }
    }

    /// <summary>Installs the library named by the parameter with the interpreter's pip.</summary>
    public class InstallPythonLibCommand : ICommand
    {
        readonly PythonInterpreter interpreter_;

        public InstallPythonLibCommand(PythonInterpreter interpreter)
        {
            interpreter_ = interpreter;
        }

        public bool CanExecute(object parameter)
        {
            return interpreter_.IsInstalled_;
        }

        public void Execute(object parameter)
        {
            // The parameter goes in as its text with no quoting. A null parameter gives "-m pip
            // install " with no library name.
            interpreter_.ExecuteManager_.execute(new RunExecuteInfo
            {
                ProgramFilePath_ = interpreter_.PythonFile_,
                Args_ = "-m pip install " + parameter,
            });
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
