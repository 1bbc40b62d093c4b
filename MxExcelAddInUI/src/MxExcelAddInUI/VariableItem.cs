using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MxExcelAddInUI
{
    /// <summary>
    /// A variable of a workspace. Matrix and Formatting variables have no viewer of their own;
    /// ImageVariableItem shows its picture.
    /// </summary>
    public class VariableItem : IDataView
    {
        public enum _Type
        {
            Matrix,
            Formatting,
            Image,
        }

        public VariableItem(MetaKeyManager.MetaData metaData)
        {
            MetaData_ = metaData;
        }

        public MetaKeyManager.MetaData MetaData_ { get; }
        public BitmapImage Image_ { get; protected set; }

        /// <summary>The variable's bytes, as add_variable was given them.</summary>
        public byte[] Data_ { get; set; }

        public virtual Control data_view()
        {
            return null;
        }
    }
}
