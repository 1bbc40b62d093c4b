/*
 * Dialog content that asks for a formatting variable's name. It has a fixed, non-resizable size
 * through IWindowHosting and checks the name on every edit. It closes its parent window with a
 * DialogResult that the caller reads. The caller must set ExistNames_ before setting nameTb_.Text,
 * because that text change runs the first check against the list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MxExcelAddInUI {
    public partial class FormattingAddView : UserControl, IWindowHosting {
        public double width() { return 335; }
        public double height() { return 120; }

        /// <summary>
        /// Mirrors the formula checkbox through the two handlers at the end.
        /// </summary>
        public bool IsFormula_ = false;

        public ResizeMode resizeModel() { return ResizeMode.NoResize; }
        public List<string> ExistNames_ { get; set; }

        public FormattingAddView() {
            InitializeComponent();
            ExistNames_ = new List<string>();
            nameTb_.Focus();
        }

        /// <summary>
        /// Checks run in order: empty text, then duplicate, then syntax. A duplicate name keeps OK
        /// enabled but relabels it "Overwrite" and turns the border red, and a duplicate is never
        /// syntax-checked.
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
        /// The cast requires this control to be the direct content of a Window; any other parent
        /// throws.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e) {
            ((Window)(Parent)).DialogResult = true;
            ((Window)(Parent)).Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            ((Window)(Parent)).DialogResult = false;
            ((Window)(Parent)).Close();
        }

        private void FormulaCheckBox_Checked(object sender, RoutedEventArgs e) {
            IsFormula_ = true;
        }

        private void FormulaCheckBox_UnChecked(object sender, RoutedEventArgs e) {
            IsFormula_ = false;
        }
    }
}
