/*
 * Internal contract for types that expose a WPF Control as their view.
 */
using System.Windows.Controls;

namespace VbaHelper
{
    internal interface IView
    {
        Control view();
    }
}
