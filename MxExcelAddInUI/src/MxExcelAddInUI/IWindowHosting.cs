/*
 * Contract through which an implementer supplies a width, a height and a WPF resize mode.
 */
namespace MxExcelAddInUI
{
    public interface IWindowHosting
    {
        double width();
        double height();
        System.Windows.ResizeMode resizeModel();
    }
}
