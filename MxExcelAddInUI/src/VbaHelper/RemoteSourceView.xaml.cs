/*
 * Code-behind for the remote list control. setViewModel loads the URLs and binds the list, the
 * buttons build or add items from the text box and show errors in a message box, and a selection
 * sets the model's current remote.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VbaHelper
{
    /// <summary>
    /// RemoteSourceView.xaml の相互作用ロジック
    /// </summary>
    public partial class RemoteSourceView : UserControl
    {
        public RemoteSourceViewModel ViewModel_ { get; private set; } = null;

        public RemoteSourceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the add button or a selection change, since both use ViewModel_. Each
        /// call reloads URLs_ from settings, dropping unsaved additions.
        /// </summary>
        public void setViewModel( RemoteSourceViewModel vm )
        {
            ViewModel_ = vm;
            ViewModel_.load();
            remoteRepoListView_.ItemsSource = ViewModel_.URLs_;
        }
        /// <summary>
        /// check url
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkURLButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An invalid URL throws from the constructor, and the catch then shows "invalid".
                var item = new RemoteSourceItem(urlTb_.Text);
                item.check_valid();
                isValidLb_.Content = item.IsValid_ ? "valid" : "invalid";
            }
            catch (Exception ex)
            {
                isValidLb_.Content = "invalid";
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// add url
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addURLButton_Click(object sender, RoutedEventArgs e)
        {
            var url = urlTb_.Text;
            try
            {
                ViewModel_.add_url(url);
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void remoteRepoListView__SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast yields null when the selection is cleared, and pull_from_remote then
            // refuses to run.
            ViewModel_.CurrentRemoteSourceItem_ = remoteRepoListView_.SelectedItem as RemoteSourceItem;
        }
    }
}
