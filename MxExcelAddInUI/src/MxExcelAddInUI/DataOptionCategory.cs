/*
 * Keeps the database connections for the options dialog. Each DbConnection holds a name, an OLE DB
 * connection string and a validity flag, and raises PropertyChanged when one of them really
 * changes, so a bound grid refreshes. valid_test opens the connection string on a worker thread
 * and sets IsValid_ from whether the open worked. DataOptionCategory, shown as "Database", owns
 * the observable list of entries and builds its view by handing itself to a
 * DataOptionCategoryView.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.OleDb;
using System.Threading.Tasks;
using System.Windows;

namespace MxExcelAddInUI
{
    public partial class DbConnection : ICloneable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Name_
        private string name_;
        public string Name_
        {
            get { return name_; }
            set
            {
                // Each setter notifies only on a real change. Assigning the same value again
                // raises no PropertyChanged; Name_, ConnectionStr_ and IsValid_ all follow this
                // rule.
                if (name_ != value)
                {
                    name_ = value;
                    RaisePropertyChanged("Name_");
                }
            }
        }
        #endregion

        #region ConnectionStr_
        private string connectionStr_;
        public string ConnectionStr_
        {
            get { return connectionStr_; }
            set
            {
                if (connectionStr_ != value)
                {
                    connectionStr_ = value;
                    RaisePropertyChanged("ConnectionStr_");
                }
            }
        }
        #endregion

        #region IsValid_
        private bool isValid_;
        public bool IsValid_
        {
            get { return isValid_; }
            set
            {
                if (isValid_ != value)
                {
                    isValid_ = value;
                    RaisePropertyChanged("IsValid_");
                }
            }
        }
        #endregion
    }

    public partial class DbConnection
    {
        /// <summary>
        /// connection string 의 상태를 테스트해서 조정한다.
        /// </summary>
        public async void valid_test()
        {
            try
            {
                // The connection is only a probe. The using block disposes it as soon as the open
                // succeeds, so nothing stays open.
                using (var Connection = new OleDbConnection(connectionStr_))
                {
                    // Open blocks, so it runs on a thread-pool thread. When valid_test is called
                    // from the UI thread, the code after the await returns to that thread, so
                    // IsValid_ raises its notification there.
                    await Task.Run(() => Connection.Open());
                    IsValid_ = true;
                }
            }
            catch (Exception)
            {
                // Any failure, a malformed or empty connection string too, marks the connection
                // invalid; nothing leaves this async void method.
                IsValid_ = false;
            }
        }

        /// <summary>
        /// 복사본을 제공한다.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Object initializer syntax runs the property setters, so the copy is a separate
            // DbConnection that starts with the same name, string and flag. Changing the copy
            // leaves the original as it was.
            return new DbConnection
            {
                Name_ = this.Name_,
                ConnectionStr_ = this.ConnectionStr_,
                IsValid_ = this.IsValid_,
            };
        }
    }

    public class DataOptionCategory : OptionCategory
    {
        /// <summary>
        /// The connection grid binds to this list. Adding or removing entries raises collection
        /// notifications that the grid follows.
        /// </summary>
        public ObservableCollection<DbConnection> DbConnectionList_ { get; set; }
        public DbConnection SelectedDbConnection_ { get; set; }

        public DataOptionCategory()
        {
            // Name_ is the category's display name in the options list.
            Name_ = "Database";
            DbConnectionList_ = new ObservableCollection<DbConnection>();
        }

        public override System.Windows.Controls.Control view()
        {
            DataOptionCategoryView view = new DataOptionCategoryView();
            // Each call builds a new view bound to this same instance, so edits in any view go
            // into the one shared list.
            view.setViewModel(this);

            return view;
        }

        public void test_all_dbconnection()
        {
            foreach (var connect in DbConnectionList_)
            {
                Task.Run(() => { });
            }
        }

        public override void save()
        {
        }

        public override void load()
        {
        }
    }
}
