/*
 * Dialog content for naming a new matrix variable, hosted in a fixed-size, non-resizable window of
 * 350 by 120. Each text change checks the name in order for emptiness, duplication against
 * ExistNames_ and syntax, then updates the message label, the OK button and the border colour. A
 * duplicated name stays accepted but relabels OK as "Overwrite". OK and Cancel set the parent
 * window's DialogResult to true or false and close it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MxExcelAddInUI
{
    /// <summary>
    /// MatrixVariableAddView.xaml の相互作用ロジック
    /// </summary>
    public partial class MatrixVariableAddView : UserControl, IWindowHosting, ISetViewModel<MatrixVariableAddViewModel>
    {
        #region Window_Hosting

        //[幅の定義]
        public double width()
        {
            return 350d;

        }

        //[高さの定義]
        public double height()
        {
            return 120d;
        }

        //[リサイズの設定]
        public ResizeMode resizeModel()
        {
            return ResizeMode.NoResize;
        }
        #endregion Window_Hosting


        public List<string> ExistNames_
        {
            get;
            set;
        }

        public MatrixVariableAddViewModel ViewModel_
        {
            get;
            set;
        }

        public MatrixVariableAddView()
        {
            InitializeComponent();
            // Starting empty keeps the duplicate check usable before the command assigns the real
            // list.
            ExistNames_ = new List<string>();
            nameTb_.Focus();
        }



        private void nameTb__TextChanged(object sender, TextChangedEventArgs e)
        {

            if (nameTb_.Text == "")
            {
                messageLb_.Visibility = Visibility.Visible;
                messageLb_.Content = "Name is Empty";
                okBtn_.IsEnabled = false;
                return;
            }
            // Duplication is tested before syntax, so a name such as an existing "a" enables
            // "Overwrite" without reaching the syntax check.
            if (NameDuplicationCheck.NameContain(ExistNames_, nameTb_.Text))
            {
                messageLb_.Visibility = Visibility.Visible;
                messageLb_.Content = "Name is Duplicated";
                okBtn_.Content = "Overwrite";
                okBtn_.IsEnabled = true;
                nameTb_.BorderBrush = Brushes.Red;
                return;
            }

            if (NameDuplicationCheck.NameValid(nameTb_.Text) == false)
            {
                messageLb_.Visibility = Visibility.Visible;
                messageLb_.Content = "Invaid Syntex";
                okBtn_.IsEnabled = false;
                return;
            }

            // Reached only for a non-empty, unique, valid name; restores the normal caption and
            // black border.
            messageLb_.Visibility = Visibility.Hidden;
            okBtn_.IsEnabled = true;
            okBtn_.Content = "OK";
            nameTb_.BorderBrush = Brushes.Black;

        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {


            // The control must be the direct content of a Window, or this cast throws.
            var window = (Window)this.Parent;
            window.DialogResult = true;
            window.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            var window = (Window)this.Parent;
            window.DialogResult = false;
            window.Close();
        }



        public void setViewModel(MatrixVariableAddViewModel vm)
        {
            ViewModel_ = vm;
            // The data context is set on mainGrid_, not on the control itself.
            mainGrid_.DataContext = ViewModel_;
        }
    }
}
