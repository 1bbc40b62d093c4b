/*
 * Internal contract with a single parameterless load_items method returning nothing.
 */
namespace MxExcelAddInUI {
	interface ILazyLoading {
		void load_items();
	}
}
