/*
 * A small fixed-size dialog, 335 by 120, for entering a new data source name. Every text change
 * checks the name in order: empty, already used, then invalid. It shows a message for each case. A
 * duplicate still allows confirming, with the OK button relabeled "Overwrite". OK and Cancel close
 * the hosting window with a true or false dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Interaction logic for NewDatasourceView.xaml
    /// </summary>
    public partial class NewDatasourceView : UserControl, IWindowHosting
    {
        #region IWindowHosting method
        /// <summary>
        /// Fill before the user types; the check reads it on every text change, and the default
        /// empty list never reports a duplicate.
        /// </summary>
        public List<String> ExistNames_ {get;set;}
        public double width()
        {
            return 335;
        }
        public double height()
        {
            return 120;
        }

        public ResizeMode resizeModel()
        {
            return ResizeMode.NoResize;
        }
        #endregion

        public NewDatasourceView()
        {
            InitializeComponent();
            ExistNames_ = new List<string>();
            this.nameTb_.Focus();
        }

        #region textbox Change
        /// <summary>
        /// Order matters: a taken name reports "Name is Duplicated" even if it would also fail
        /// NameValid, and stays confirmable.
        /// </summary>
        private void nameTb__TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.nameTb_.Text == "")
            {
                this.messageLb_.Visibility = System.Windows.Visibility.Visible;
                this.messageLb_.Content = "Name is Empty";
                this.okBtn_.IsEnabled = false;
            }else if (NameDuplicationCheck.NameContain(ExistNames_, this.nameTb_.Text) == true)
            {
                this.messageLb_.Visibility = System.Windows.Visibility.Visible;
                this.messageLb_.Content = "Name is Duplicated";
                this.okBtn_.Content = "Overwrite";
                this.okBtn_.IsEnabled = true;
                this.nameTb_.BorderBrush = System.Windows.Media.Brushes.Red;
            }
            else if (NameDuplicationCheck.NameValid(this.nameTb_.Text) == false)
            {
                this.messageLb_.Visibility = System.Windows.Visibility.Visible;
                this.messageLb_.Content = "Invaid Syntex";
                this.okBtn_.IsEnabled = false;
            }
            else
            {
                // A unique, valid name hides the message and restores the black border and the OK caption.
                this.messageLb_.Visibility = System.Windows.Visibility.Collapsed;
                this.okBtn_.IsEnabled = true;
                this.okBtn_.Content = "OK";
                this.nameTb_.BorderBrush = System.Windows.Media.Brushes.Black;
            }
        }
        #endregion

        #region button
        /// <summary>
        /// The parent must be a Window, which is the case when this control is hosted as a window's
        /// content.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent).DialogResult = true;
            ((Window)this.Parent).Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent).DialogResult = false;
            ((Window)this.Parent).Close();
        }
        #endregion

    }
}
