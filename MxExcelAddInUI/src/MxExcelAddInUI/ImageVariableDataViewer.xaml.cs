/*
 * Data viewer for image variables, built from its XAML.
 */
using System.Windows.Controls;
namespace MxExcelAddInUI {
    public partial class ImageVariableDataViewer : UserControl {
        public ImageVariableDataViewer() {
            InitializeComponent();
        }
    }
}
