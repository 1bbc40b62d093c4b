/*
 * Lets an implementer hand out a WPF Control through drop_view.
 */
using System.Windows.Controls;

namespace MxExcelAddInUI {
	public interface IDropView {
		Control drop_view();
	}
}
