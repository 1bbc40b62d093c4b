/*
 * Code-behind for the Git settings panel; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Interaction logic for GitOptionCategoryView.xaml
    /// </summary>
    public partial class GitOptionCategoryView : UserControl
    {
        public GitOptionCategoryView()
        {
            InitializeComponent();
        }
    }
}
