/*
 * Dialog content that asks for an image variable's name, with a fixed size of 300 by 120 that
 * cannot be resized. It holds the ImageVariableAddViewModel that created it and uses it as the
 * data context for its main grid. The name is checked on every edit against ExistNames_, which the
 * caller fills before setting the text. OK and Cancel close the parent window with a DialogResult
 * that the command reads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MxExcelAddInUI {
    public partial class ImageVariableAddView : UserControl, IWindowHosting, ISetViewModel<ImageVariableAddViewModel> {
        public double width() { return 300; }
        public double height() { return 120; }

        public ResizeMode resizeModel() { return ResizeMode.NoResize; }

        public List<string> ExistNames_ { get; set; }
        public ImageVariableAddViewModel ViewModel_ { get; set; }

        public ImageVariableAddView() {
            InitializeComponent();
            ExistNames_ = new List<string>();
            nameTb_.Focus();
        }

        /// <summary>
        /// Called by ImageVariableAddViewModel.view(); bindings inside mainGrid_ resolve against
        /// the view model.
        /// </summary>
        public void setViewModel(ImageVariableAddViewModel vm) {
            ViewModel_ = vm;
            mainGrid_.DataContext = ViewModel_;
        }

        /// <summary>
        /// Checks in order: empty, duplicate, then syntax. Only empty or invalid text disables OK,
        /// while a duplicate name turns OK into "Overwrite".
        /// </summary>
        private void nameTb__TextChanged(object sender, TextChangedEventArgs e) {

            if (nameTb_.Text == "") {
                messageLb_.Visibility = Visibility.Visible;
                messageLb_.Content = "Name is Empty";
                okBtn_.IsEnabled = false;
                return;
            }

            if (NameDuplicationCheck.NameContain(ExistNames_, nameTb_.Text)) {
                messageLb_.Visibility = Visibility.Visible;
                messageLb_.Content = "Name is Duplicated";
                okBtn_.Content = "Overwrite";
                okBtn_.IsEnabled = true;
                nameTb_.BorderBrush = Brushes.Red;
            } else if (!NameDuplicationCheck.NameValid(nameTb_.Text)) {
                messageLb_.Visibility = Visibility.Visible;
                messageLb_.Content = "Invaid Syntex";
                okBtn_.IsEnabled = false;
            } else {
                messageLb_.Visibility = Visibility.Hidden;
                okBtn_.IsEnabled = true;
                okBtn_.Content = "OK";
                nameTb_.BorderBrush = Brushes.Black;
            }
        }

        /// <summary>
        /// The Parent cast assumes this control is hosted directly as a Window's content.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e) {
            ((Window)(Parent)).DialogResult = true;
            ((Window)(Parent)).Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            ((Window)(Parent)).DialogResult = false;
            ((Window)(Parent)).Close();
        }
    }
}
