/*
 * Holds the clipboard image and creates the naming view bound to itself.
 */
using System.Drawing;

using System.Windows.Controls;

namespace MxExcelAddInUI {
    public class ImageVariableAddViewModel : IView {

        public Control view() {
            var iv = new ImageVariableAddView();
            iv.setViewModel(this);

            return iv;
        }

        public System.Drawing.Image SelectedImage_ { get; set; }
    }
}
