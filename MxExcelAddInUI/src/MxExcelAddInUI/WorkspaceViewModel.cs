using System.Collections.ObjectModel;
using System.Linq;

namespace MxExcelAddInUI
{
    /// <summary>
    /// A workspace: a named set of variables, each kept with its bytes.
    /// </summary>
    public class WorkspaceViewModel
    {
        public WorkspaceViewModel(MetaKeyManager.MetaData metaData)
        {
            MetaData_ = metaData;
        }

        public MetaKeyManager.MetaData MetaData_ { get; }
        public ObservableCollection<VariableItem> VariableItems_ { get; } = new ObservableCollection<VariableItem>();

        /// <summary>
        /// Keeps the variable and its bytes. A variable of the same name is replaced, as the add
        /// dialogs' "Overwrite" says.
        /// </summary>
        public VariableItem add_variable(MetaKeyManager.MetaData metaData, byte[] data)
        {
            var existing = VariableItems_.FirstOrDefault(v => v.MetaData_.Name_ == metaData.Name_);
            if (existing != null)
            {
                VariableItems_.Remove(existing);
            }
            var item = metaData.Type_ == VariableItem._Type.Image ? new ImageVariableItem(metaData) : new VariableItem(metaData);
            item.Data_ = data;
            VariableItems_.Add(item);
            return item;
        }
    }
}
