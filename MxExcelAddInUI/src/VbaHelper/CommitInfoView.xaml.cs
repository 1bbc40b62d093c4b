/*
 * Code-behind for a dialog body: setViewModel binds the inner grid to a CommitInfoViewModel, and
 * the OK button accepts the host window and closes it.
 */
using System.Windows.Controls;
using System.Windows;

namespace VbaHelper
{
    /// <summary>
    /// Interaction logic for CommitInfoView.xaml
    /// </summary>
    public partial class CommitInfoView : UserControl
    {
        public CommitInfoView()
        {
            this.InitializeComponent();
        }
        

        public CommitInfoViewModel ViewModel_ { get; private set; }

        public void setViewModel(CommitInfoViewModel vm)
        {
            this.ViewModel_ = vm;
            this.mainGrid_.DataContext = this.ViewModel_;
        }

        /// <summary>
        /// Requires the control to be the direct content of a Window; setting DialogResult to true
        /// lets a ShowDialog caller see that the dialog was accepted.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent).DialogResult = true;
            ((Window)this.Parent).Close();
        }
    }
}
