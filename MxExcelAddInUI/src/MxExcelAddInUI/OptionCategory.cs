/*
 * Abstract base for the settings categories. Each subclass supplies its own view, save and load,
 * and raises change notifications through the protected RaisePropertyChanged. Name_ is kept out of
 * JSON.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    public abstract class OptionCategory : IView, INotifyPropertyChanged
    {
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public String Name_ { get; set; }

        public OptionCategory()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #region INotifyPropertyChanged Implementation
        protected void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// MxSettingView calls this on every selection, so it should return a new control each
        /// time.
        /// </summary>
        public abstract Control view();

        public abstract void save();

        public abstract void load();
    }
}
