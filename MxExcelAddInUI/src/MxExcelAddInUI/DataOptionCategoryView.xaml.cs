/*
 * Code-behind for the database options panel. setViewModel must run first: it binds the main grid
 * to the category and the connection grid to its list, and every button handler reads ViewModel_.
 * Add and Edit open the OLE DB Data Link dialogs from MSDASC and copy the connection string the
 * user builds back into a DbConnection; Remove drops the entry selected in the grid.
 * BuildConnectionString joins both paths: it prompts for a new string when the entry has none and
 * edits the existing one otherwise. An exception thrown inside these dialog blocks is shown in a
 * message box instead of passing to the caller.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    public partial class DataOptionCategoryView : UserControl, ISetViewModel<DataOptionCategory>
    {
        public DataOptionCategory ViewModel_ { get; set; }

        public DataOptionCategoryView()
        {
            InitializeComponent();
        }

        public void setViewModel(DataOptionCategory vm)
        {
            ViewModel_ = vm;
            mainGrid_.DataContext = ViewModel_;
            databaseConnDataGrid_.ItemsSource = ViewModel_.DbConnectionList_;
        }


        private void resultDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions: the row at index 0 gets "1", the row at index 4
            // gets "5".
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            string default_name = "db";
            // The current names go to NewName, which builds a name from "db" that the list should
            // not already hold. The entry is named before the dialog opens.
            var count_names = ViewModel_.DbConnectionList_.Select(nm => nm.Name_);
            var connection = new DbConnection()
            {
                Name_ = NameDuplicationCheck.NewName(count_names, default_name)
            };

            try
            {
                MSDASC.DataLinks dl = new MSDASC.DataLinks();
                // Get new connection
                ADODB._Connection cn = (ADODB._Connection)dl.PromptNew();
                // The entry joins the list only when the dialog returned a connection. Otherwise
                // the named DbConnection is dropped and the list stays unchanged.
                if (cn != null)
                {
                    connection.ConnectionStr_ = cn.ConnectionString;
                    ViewModel_.DbConnectionList_.Add(connection);
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is shown. No entry is added in
                // that case.
                MessageBox.Show(ex.ToString());
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            var select = databaseConnDataGrid_.SelectedItem as DbConnection;
            // Without a selected row nothing is removed.
            if (select != null)
            {
                ViewModel_.DbConnectionList_.Remove(select);
            }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            var select = databaseConnDataGrid_.SelectedItem as DbConnection;
            if (select != null)
            {
                MSDASC.DataLinks dl = new MSDASC.DataLinks();
                // A fresh ADO connection carries the stored string, so the dialog opens with the
                // entry's current settings.
                ADODB._Connection cn = new ADODB.Connection();

                // Pass a connection to the dialog
                cn.ConnectionString = select.ConnectionStr_;
                // PromptEdit takes its argument as a ref object. obj and cn refer to the same
                // connection, so the dialog's changes are read back through cn.
                object obj = cn;

                try
                {
                    // Pass a connection to the dialog
                    bool ok = dl.PromptEdit(ref obj);
                    // When the dialog returns false, the stored string is left as it was.
                    if (ok)
                    {
                        // Get a new connection
                        select.ConnectionStr_ = cn.ConnectionString;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void BuildConnectionString(DbConnection conn)
        {
            MSDASC.DataLinks dl = new MSDASC.DataLinks();
            ADODB._Connection cn;
            // A null or empty string means there is nothing to edit, so a new connection is
            // prompted for. Any other string opens the edit dialog on it.
            if (string.IsNullOrEmpty(conn.ConnectionStr_))
            {
                try
                {
                    // Get new connection
                    cn = (ADODB._Connection)dl.PromptNew();
                    conn.ConnectionStr_ = cn.ConnectionString;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
            else
            {
                // This is the same edit sequence as EditButton_Click, applied to the passed entry
                // and not to the grid's selection.
                cn = new ADODB.Connection();
                cn.ConnectionString = conn.ConnectionStr_;
                object obj = cn;

                try
                {
                    // Pass a connection to the dialog
                    bool ok = dl.PromptEdit(ref obj);
                    if (ok)
                    {
                        // Get a new connection
                        conn.ConnectionStr_ = cn.ConnectionString;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
    }
}
