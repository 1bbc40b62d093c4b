/*
 * Like ISetViewModel, but setViewModel takes two view models of separate types.
 */
namespace MxExcelAddInUI {
	public interface ISetViewModel2<T1, T2> {
		void setViewModel(T1 vm1, T2 vm2);
	}
}
