/*
 * Describes a tree by parent node: whether it has children, and its children as an untyped
 * sequence.
 */
using System.Collections;

namespace MxExcelAddInUI {
	public interface ITreeModel {
		IEnumerable GetChildren(object parent);

		bool HasChildren(object parent);
	}
}
