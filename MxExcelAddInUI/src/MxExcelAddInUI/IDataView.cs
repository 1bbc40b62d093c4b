/*
 * Lets an implementer hand out a WPF Control through data_view.
 */
using System.Windows.Controls;

namespace MxExcelAddInUI {
	public interface IDataView {
		Control data_view();
	}
}
