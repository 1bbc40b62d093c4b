using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Browses for a folder, starting from the TextBox given as parameter, and writes the choice
    /// back into it, as the settings view's browse buttons do.
    /// </summary>
    public class DirectoryBrowserCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return parameter is TextBox;
        }

        public void Execute(object parameter)
        {
            var tb = (TextBox)parameter;
            var dlg = new WPFFolderBrowser.WPFFolderBrowserDialog();
            dlg.InitialDirectory = tb.Text;
            if (dlg.ShowDialog() == true)
            {
                tb.Text = dlg.FileName;
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
