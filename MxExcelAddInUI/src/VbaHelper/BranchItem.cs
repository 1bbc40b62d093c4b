/*
 * Holds one branch name and its commit list for data binding. Its HEAD flag raises PropertyChanged
 * only when the value actually changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VbaHelper
{
    public class BranchItem : INotifyPropertyChanged
    {
        #region base
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion base

        public string Name_ { get; set; }

        private Boolean isHEAD_;
        /// <summary>
        /// The source item sets this to true on the branch that holds the checked-out commit.
        /// Setting the same value again raises no notification.
        /// </summary>
        public Boolean IsHEAD_
        {
            get
            {
                return isHEAD_;
            }
            set
            {
                if( value != isHEAD_ )
                {
                    isHEAD_ = value;
                    RaisePropertyChanged("IsHEAD_");
                }
            }
        }

        /// <summary>
        /// Clears the HEAD flag of the branch and of each of its commits. Callers must set any new
        /// flags after this call, because flags set before it would be cleared again.
        /// </summary>
        public void reset_commit_isHEAD()
        {
            IsHEAD_ = false;
            foreach(var item in CommitItems_)
            {
                item.IsHEAD_ = false;
            }

        }


        public ObservableCollection<CommitItem> CommitItems_ { get; set; } = new ObservableCollection<CommitItem>();

        public BranchItem(string name)
        {
            Name_ = name;
        }


    }
}
