/*
 * Lets an implementer hand out a WPF Control through view.
 */
using System.Windows.Controls;

namespace MxExcelAddInUI {
	public interface IView {
		Control view();
	}
}
