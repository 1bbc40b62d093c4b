using System.Collections.ObjectModel;

namespace MxExcelAddInUI
{
    /// <summary>
    /// The workspaces of this Excel session; new variables go to CurrentWorkspace_. It starts with
    /// one workspace, whose Key_ is also the name the generated Python gives its object.
    /// </summary>
    public class MxVariableViewModel
    {
        public ObservableCollection<WorkspaceViewModel> WorkspaceVMList_ { get; } = new ObservableCollection<WorkspaceViewModel>();
        public WorkspaceViewModel CurrentWorkspace_ { get; set; }

        public MxVariableViewModel()
        {
            CurrentWorkspace_ = new WorkspaceViewModel(new MetaKeyManager.MetaData
            {
                Key_ = "ws1",
                Name_ = "default",
                Description_ = DescriptionHelper.default_description(),
            });
            WorkspaceVMList_.Add(CurrentWorkspace_);
        }
    }
}
