/*
 * Code-behind for the package manager panel. It forwards list selection, button clicks and filter
 * text to a PackageManagerViewModel, which must be attached through setViewModel before the
 * control loads, since the Loaded handler calls its load. It toggles the detail pane and button
 * enablement from the selected PackageItem and hands hyperlink URIs to Process.Start. Through
 * IWindowHosting it reports a fixed size and a resize grip to its host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using MxExcelAddInUI;

using System.Diagnostics;
using System.Security.Cryptography;

namespace VbaHelper
{
    public partial class PackageManagerView : UserControl, IWindowHosting
    {
        public PackageManagerView()
        {
            this.InitializeComponent();
        }

        public PackageManagerViewModel ViewModel_ { get; set; }


        public void setViewModel(PackageManagerViewModel vm)
        {
            this.ViewModel_ = vm;
            this.DataContext = this.ViewModel_;

            
            // Until something is selected, the empty placeholder shows instead of the detail pane.
            this.detailControl_.Visibility = Visibility.Hidden;
            this.detailEmptyControl_.Visibility = Visibility.Visible;
            
        }

        private void InstallPackageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // install_package is async void, so this catch sees only failures raised before
                // its first await; the view model shows later failures itself.
                var remoteItem = this.remoteListView_.SelectedItem as RemotePackageItem;
                if (remoteItem != null)
                    this.ViewModel_.install_package(remoteItem);
            }
            catch(Exception ee)
            {
                
                MessageBox.Show(ee.Message, "Install", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void UpdatePackageButton_Click(object sender, RoutedEventArgs e)
        {
            // Update and remove act on the remote list's selection, which may be any PackageItem
            // kind; a null selection does nothing.
            var item = this.remoteListView_.SelectedItem as PackageItem;
            if (item != null)
                this.ViewModel_.update_package(item);
        }
        private void RemovePackageButton_Click(object sender, RoutedEventArgs e)
        {
            var item = this.remoteListView_.SelectedItem as PackageItem;
            if (item != null)
                this.ViewModel_.remove_package(item);
        }

        private void refresh_btn(PackageItem packageItem)
        {
            this.installBtn_.IsEnabled = packageItem.IsInstallable_;
            this.updateBtn_.IsEnabled = packageItem.IsUpdatable_;
        }

        private void remoteListView__SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The detail pane is shown on any selection change, even one that clears the
            // selection; the buttons refresh only for a real item.
            this.detailControl_.Visibility = Visibility.Visible;
            this.detailEmptyControl_.Visibility = Visibility.Hidden;

            var item = this.remoteListView_.SelectedItem as PackageItem;
            if (item != null)
                this.refresh_btn(item);
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
        }

        private void remoteFilterTb__TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = this.remoteFilterTb_.Text;
            if (this.ViewModel_ != null)
            {
                this.ViewModel_.packageFiltering(tb);
                // Refreshes the list after packageFiltering has set each item's IsFiltered_ flag.
                this.remoteListView_.Items.Refresh();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel_.load();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// These fields are static, so every instance reports the same size, and changing them
        /// affects later hosts too.
        /// </summary>
        public static double ThisWidth_ = 800;
        public static double ThisHeight_ = 600;
        public double width()
        {
            return ThisWidth_;
        }

        public double height()
        {
            return ThisHeight_;
        }

        public ResizeMode resizeModel()
        {
            return ResizeMode.CanResizeWithGrip;
        }
    }
}
