/*
 * Generic contract for receiving one view model of type T.
 */
namespace MxExcelAddInUI {
	public interface ISetViewModel<T> {
		void setViewModel(T vm);
	}
}
