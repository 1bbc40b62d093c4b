using System;
using System.Windows.Input;

namespace MxExcelAddInUI
{
    /// <summary>
    /// An ICommand that forwards to the two delegates it is given.
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// Execute calls this delegate with no null check, so every RelayCommand needs a non-null
        /// execute.
        /// </summary>
        readonly Action<object> execute_;
        readonly Predicate<object> canExecute_;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            execute_ = execute;
            canExecute_ = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // A null canExecute leaves the command always enabled.
            return canExecute_ == null || canExecute_(parameter);
        }

        public void Execute(object parameter)
        {
            execute_(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF re-queries CanExecute when CommandManager suggests it, on input or focus
            // changes, not when the predicate's inputs change.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
