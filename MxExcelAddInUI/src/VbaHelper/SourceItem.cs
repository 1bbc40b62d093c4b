/*
 * Base class for component sources. It holds the folder path, the component and branch lists bound
 * to views, and a selected component that notifies on change, while subclasses supply loading,
 * checkout and component actions.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;

namespace VbaHelper
{
    public abstract class SourceItem : INotifyPropertyChanged
    {
        // special files
        public readonly string COMPONENTS_DIR = "components";

        public enum ActionComponent
        {
            Add,
            Overwrite,
            /// <summary>
            /// The local Git source returns null for Append and makes no change.
            /// </summary>
            Append,
            Remove
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public abstract void load();

        ComponentItem selectedComponentItem_ = null;
        /// <summary>SelectedComponentItem property</summary>
        public ComponentItem SelectedComponentItem_
        {
            get
            {
                return this.selectedComponentItem_;
            }

            set
            {
                if (value != this.selectedComponentItem_)
                {
                    this.selectedComponentItem_ = value;
                    RaisePropertyChanged("SelectedComponentItem_");
                }
            }
        }


        public string Name_ { get; set; }
        public string Path_ { get; set; }
        /// <summary>
        /// Path.Combine throws ArgumentNullException while Path_ is null, so Path_ must be set
        /// before this is read.
        /// </summary>
        public string ComponentPath_ {
            get
            {
                return System.IO.Path.Combine(Path_, COMPONENTS_DIR);
            }
        }

        public ObservableCollection<ComponentItem> ComponentItems_ { get; set; } = new ObservableCollection<ComponentItem>();
        public ObservableCollection<BranchItem> BranchItems_ { get; set; } = new ObservableCollection<BranchItem>();

        public abstract void check_out(BranchItem branchItem, CommitItem commitItem);

        public abstract ComponentItem action_to_component(ComponentItem componentItem, ActionComponent actionComponent);
    }
}
