/*
 * Carries a commit message and status for display; each view() call builds a new CommitInfoView
 * bound to this instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace VbaHelper
{
    public class CommitInfoViewModel: IView
    {
        public string Message_ { get; set; } = null;
        public string CommitStatus_ { get; set; }

        public Control view()
        {
            var view = new CommitInfoView();
            view.setViewModel(this);
            return view;
        }
    }
}
