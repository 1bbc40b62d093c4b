/*
 * Image variable item that shows the variable_image_16x resource and creates a fresh
 * ImageVariableDataViewer on each request.
 */
using System.Windows.Controls;
using MxExcelAddInUI.Properties;

namespace MxExcelAddInUI {
    public class ImageVariableItem : VariableItem {

        public ImageVariableItem( MetaKeyManager.MetaData metaData )
                : base( metaData ) {
            Image_ = DataUtil.BitmapConvert(Resources.variable_image_16x);
        }

        public override Control data_view() {
            return new ImageVariableDataViewer();
        }
    }
}
