/*
 * Hosts the settings dialog: a category list on one side and the selected category's own view in a
 * detail grid. The dialog size is fixed at 800 by 400 with no resizing. setViewModel fills the
 * list, selects the first entry to show its view, and listens to the general category so the save
 * button follows its validation. OK saves through the view model and closes with true only on
 * success. Cancel closes with false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Interaction logic for MxSettingView.xaml
    /// </summary>
    public partial class MxSettingView : UserControl, ISetViewModel<MxSettingViewModel>, IWindowHosting
    {
        #region IWindowHosting method
        public double width()
        {
            return 800;
        }
        public double height()
        {
            return 400;
        }

        public ResizeMode resizeModel()
        {
            return ResizeMode.NoResize;
        }
        #endregion

        public MxSettingViewModel ViewModel_ { get; set; }
        public MxSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call after the view model's initialize, because load replaces GeneralOptionCategory_ and
        /// only the instance present here is subscribed.
        /// </summary>
        public void setViewModel(MxSettingViewModel vm)
        {
            ViewModel_ = vm;
            this.settingCategoryListView_.ItemsSource = vm.OptionCategoryList_;
            // Selecting index 0 fires SelectionChanged, which shows the first category, General,
            // straight away.
            this.settingCategoryListView_.SelectedIndex = 0;
            vm.GeneralOptionCategory_.PropertyChanged += GeneralOptionCategory__PropertyChanged;
        }

        /// <summary>
        /// Other property names, such as the directory properties, leave the button unchanged.
        /// </summary>
        private void GeneralOptionCategory__PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if( e.PropertyName == "save_avaliable")
            {
                this.saveBtn_.IsEnabled = true;
            }
            else if (e.PropertyName == "save_not_avaliable")
            {
                this.saveBtn_.IsEnabled = false;
            }
        }

        /// <summary>
        /// Each selection asks the category for a fresh control and replaces whatever the grid
        /// showed before.
        /// </summary>
        private void settingCategoryListView__SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var category = this.settingCategoryListView_.SelectedItem as OptionCategory;
            this.settingDetailGrid_.Children.Clear();
            this.settingDetailGrid_.Children.Add(category.view());
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Save errors are logged inside save(); the dialog then stays open with the edits.
            // Parent must be the hosting Window.
            if (this.ViewModel_.save() == false)
            {
                MessageBox.Show("setting file save fail");
                return;
            }
            ((Window)this.Parent).DialogResult = true;
            ((Window)this.Parent).Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent).DialogResult = false;
            ((Window)this.Parent).Close();
        }
    }
}
