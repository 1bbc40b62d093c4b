/*
 * Shows a script log in a text box. setViewModel detaches from the previous view model's
 * OutputAdded, rebuilds the text from the new one's Lines_ and subscribes to later lines; it runs
 * again whenever the control's DataContext changes. Lines can arrive from any thread, so each one
 * is appended through the dispatcher, which then scrolls to the end. ScriptLogEntry raises
 * PropertyChanged through the application dispatcher for the same reason.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    internal class ScriptLogEntry : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // BeginInvoke returns at once. The handler is read only when the queued action runs on
            // the UI thread, so it reaches whoever is subscribed at that time.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }));
        }

        public DateTime DateTime { get; set; }
        public int Index { get; set; }
        public string Message { get; set; }
    }

    public partial class ScriptLogView : UserControl, ISetViewModel<ScriptLogViewModel>
    {
        public ScriptLogViewModel ViewModel_ { get; set; }

        public ScriptLogView()
        {
            InitializeComponent();
        }

        /// <summary>Shows the log's lines, and each new one as it comes from any thread.</summary>
        public void setViewModel(ScriptLogViewModel vm)
        {
            // Detaching first stops the old view model from still writing into this text box.
            if (ViewModel_ != null)
            {
                ViewModel_.OutputAdded -= ViewModel__OutputAdded;
            }
            ViewModel_ = vm;
            mainGrid_.DataContext = ViewModel_;
            // The box is cleared before the replay, so lines from a previous log never mix with
            // the new one.
            logTb_.Text = "";
            if (ViewModel_ != null)
            {
                ViewModel_.OutputAdded += ViewModel__OutputAdded;
                foreach (var line in ViewModel_.Lines_)
                {
                    logTb_.Text += line + Environment.NewLine;
                }
            }
        }

        private void ViewModel__OutputAdded(string line)
        {
            // The append is queued on the UI thread without waiting, so the thread that raised
            // OutputAdded does not block.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                logTb_.Text += line + Environment.NewLine;
                scrollViewer_.ScrollToEnd();
            }));
        }

        /// <summary>Writes the log's lines to a file the user picks.</summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog { Filter = "Log (*.log)|*.log|All files (*.*)|*.*", FileName = "script.log" };
            // The check runs before the dialog, so no dialog opens when there is no log.
            // Cancelling the dialog writes nothing.
            if (ViewModel_ != null && dlg.ShowDialog() == true)
            {
                System.IO.File.WriteAllLines(dlg.FileName, ViewModel_.Lines_);
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that is not a ScriptLogViewModel gives null here; setViewModel then
            // only detaches and clears the box.
            var vm = e.NewValue as ScriptLogViewModel;
            setViewModel(vm);
        }
    }
}
