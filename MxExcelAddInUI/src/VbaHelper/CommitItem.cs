/*
 * Describes one commit for binding: its full ID, message and time, a HEAD flag that notifies only
 * on change, and text forms derived for display.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VbaHelper
{
    public class CommitItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public CommitItem(BranchItem branchItem, string id, string message, DateTime commitTime)
        {
            BranchItem_ = branchItem;
            ID_ = id;
            Message_ = message;
            Time_ = commitTime;
        }

        private Boolean isHEAD_;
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
        /// Private, and set only by the constructor in this class.
        /// </summary>
        BranchItem BranchItem_ { get; set; }

        public string ID_ { get; set; }
        public string Message_ { get; set; }
        public DateTime Time_ { get; private set; }

        public string TimeStr_
        {
            get
            {
                // Uses a 24-hour clock to the second, so 2:05:09 PM shows as 14:05:09 after the
                // date.
                return Time_.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public bool IsMessageEmpty_
        {
            get
            {
                return string.IsNullOrEmpty(Message_);
            }
        }

        public string ShortName_
        {
            get
            {
                // Takes the first 7 characters of the ID. An ID shorter than 7 characters makes
                // Substring throw ArgumentOutOfRangeException, while the 11-character "(no
                // commit)" placeholder passes.
                return ID_.Substring(0, 7);
            }
        }
    }
}
