/*
 * Code-behind for the general settings panel, bound to a GeneralOptionCategory. After setViewModel
 * binds the grid, every text edit re-validates the repository, export and log folder boxes. It
 * colors each box red or black and reports the combined result to the view model as
 * "save_avaliable" or "save_not_avaliable". MxSettingView matches those same names to enable or
 * disable its save button. The browse and detect buttons write a chosen path both into the text
 * box and into the matching view model property.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using WPFFolderBrowser;
using Microsoft.Win32;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Interaction logic for GeneralOptionCategoryView.xaml
    /// </summary>
    public partial class GeneralOptionCategoryView : UserControl, ISetViewModel<GeneralOptionCategory>
    {
        public GeneralOptionCategory ViewModel_ { get; set; }
        public GeneralOptionCategoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any text change, since check_error dereferences ViewModel_.
        /// </summary>
        public void setViewModel(GeneralOptionCategory vm)
        {
            this.ViewModel_ = vm;
            mainGrid_.DataContext = ViewModel_;
            // The repository folder can only be edited while ThisAddIn.IsThisAddInStarted_ is not
            // true.
            if( ThisAddIn.IsThisAddInStarted_ == true)
            {
                repositoryDirSp_.IsEnabled = false;
            }
            else
            {
                repositoryDirSp_.IsEnabled = true;
            }
        }

        #region file, directory error check
        /// <summary>
        /// Shared by the folder boxes: any edit re-checks all three folders, not just the one that
        /// changed.
        /// </summary>
        private void TextBox__TextChanged(object sender, TextChangedEventArgs e)
        {
            check_error();
        }

        /// <summary>
        /// Save is reported as available only when the repository, export and log folders all pass;
        /// the Python folder and editor boxes are not checked.
        /// </summary>
        private void check_error()
        {
            if(check_directory(repositoryDirTb_) == true && 
               check_directory(exportDirTb_) == true && 
               check_directory(logDirTb_) == true)
            {
                ViewModel_.raise_event("save_avaliable");
            }else
            {
                ViewModel_.raise_event("save_not_avaliable");
            }
        }

        /// <summary>
        /// Returns true only for text that parses as a path, is not blank and names an existing
        /// directory. Each failure paints the box red, and success repaints it black. For example,
        /// a folder that was deleted parses and is not blank but fails the Directory.Exists step.
        /// </summary>
        private bool check_directory(TextBox tb)
        {
            try
            {
                // Only the exception matters, since GetFullPath throws on malformed text such as
                // illegal path characters.
                System.IO.Path.GetFullPath(tb.Text);

            }
            catch (Exception)
            {
                tb.BorderBrush = Brushes.Red;
                tb.Foreground = Brushes.Red;
                return false;
            }
            if (string.IsNullOrEmpty(tb.Text.Trim()))
            {
                tb.BorderBrush = Brushes.Red;
                tb.Foreground = Brushes.Red;
                return false;
            }
            if (Directory.Exists(tb.Text) == false)
            {
                tb.BorderBrush = Brushes.Red;
                tb.Foreground = Brushes.Red;
                return false;
            }
            // Restores the normal colors so a box that was red clears once its text becomes valid.
            tb.BorderBrush = Brushes.Black;
            tb.Foreground = Brushes.Black;
            return true;
        }
        #endregion
        #region button click handling

        /// <summary>
        /// Each folder button opens the browser at the box's current text and changes nothing if
        /// the dialog is cancelled.
        /// </summary>
        private void LogButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new WPFFolderBrowser.WPFFolderBrowserDialog();
            dlg.InitialDirectory = logDirTb_.Text;
            if(dlg.ShowDialog() == true)
            {
                logDirTb_.Text = dlg.FileName;
                ViewModel_.LogDirectory_ = dlg.FileName;
            }
        }

        private void RepositoryButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new WPFFolderBrowser.WPFFolderBrowserDialog();
            dlg.InitialDirectory = repositoryDirTb_.Text;
            if (dlg.ShowDialog() == true)
            {
                repositoryDirTb_.Text = dlg.FileName;
                ViewModel_.RepositoryDirectory_ = dlg.FileName;
            }
        }

        private void PythonButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new WPFFolderBrowser.WPFFolderBrowserDialog();
            dlg.InitialDirectory = pythonDirTb_.Text;
            if (dlg.ShowDialog() == true)
            {
                pythonDirTb_.Text = dlg.FileName;
                ViewModel_.PythonDirectory_ = dlg.FileName;
            }
        }
        /// <summary>
        /// Unlike the folder buttons, this one picks a file, pre-filling the dialog with the
        /// current editor path.
        /// </summary>
        private void PythonEditorButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = pythonEditorFileTb_.Text;
            if ( dlg.ShowDialog() == true)
            {
                pythonEditorFileTb_.Text = dlg.FileName;
                ViewModel_.PythonEditorFile_ = dlg.FileName;
            }
        }

        /// <summary>
        /// Fills the editor box with the IDLE of the configured Python folder; the box stays as it
        /// is when that folder has none.
        /// </summary>
        private void PythonEditorDetectButton_Click(object sender, RoutedEventArgs e)
        {
            // idle.bat, not idle.pyw: the editor is started without the shell, so it must be a program.
            var file = System.IO.Path.Combine(pythonDirTb_.Text, @"Lib\idlelib\idle.bat");
            if (File.Exists(file))
            {
                pythonEditorFileTb_.Text = file;
                ViewModel_.PythonEditorFile_ = file;
            }
        }


        /// <summary>
        /// Sets the export folder the same way as the other folder buttons.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new WPFFolderBrowser.WPFFolderBrowserDialog();
            dlg.InitialDirectory = exportDirTb_.Text;
            if (dlg.ShowDialog() == true)
            {
                exportDirTb_.Text = dlg.FileName;
                ViewModel_.ExportDirectory_ = dlg.FileName;
            }
        }
        #endregion
    }
}
