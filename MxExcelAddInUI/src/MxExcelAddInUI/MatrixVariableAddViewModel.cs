/*
 * Creates the naming view and binds itself to it through setViewModel; the command calls view()
 * and casts the result back.
 */
using System.Drawing;
using System.Windows.Controls;


namespace MxExcelAddInUI
{
    public class MatrixVariableAddViewModel : IView
    {
        public Control view()
        {
            MatrixVariableAddView n = new MatrixVariableAddView();
            n.setViewModel(this);
            return n;
        }
        public System.Drawing.Image SelectedImage_ { get;  set; }

        public MatrixVariableAddViewModel()
        {

        }


    }
}
