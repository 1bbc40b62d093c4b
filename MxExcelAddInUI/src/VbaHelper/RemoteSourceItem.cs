/*
 * Wraps a remote repository URL, names it by the last URI path segment, and carries a validity
 * flag that notifies on change.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VbaHelper
{
    public class RemoteSourceItem : INotifyPropertyChanged
    {
        #region base
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion base

        public RemoteSourceItem(string url)
        {
            url_parsing(url);
        }

        private void url_parsing(string url)
        {
            URL_ = url;
            // The Uri constructor throws UriFormatException for text that is not an absolute URI,
            // so construction fails.
            var uri = new Uri(url);
            // Segments keeps a trailing slash, so a path ending "/tools.git" gives "tools.git" and
            // one ending "/tools/" gives "tools/".
            Name_ = uri.Segments.LastOrDefault();
            IsValid_ = false;
        }

        public string Name_ { get; set; }
        public string URL_ { get; set; }

        bool isValid_;
        public bool IsValid_ {
            get
            {
                return isValid_;
            }
            set
            {
                if( value != isValid_ )
                {
                    isValid_ = value;
                    RaisePropertyChanged("IsValid_");
                }
            }
        }

        public void check_valid()
        {
            IsValid_ = true;
        }
    }
}
