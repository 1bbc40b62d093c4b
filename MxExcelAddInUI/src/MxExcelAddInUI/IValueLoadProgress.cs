/*
 * Internal contract producing DataKeyManager.ValueData from a ProgressCounter and a
 * CancellationTokenSource.
 */
using System.Threading;

namespace MxExcelAddInUI {
	interface IValueLoadProgress {
		DataKeyManager.ValueData value_load_progress(ProgressCounter progressCounter, CancellationTokenSource tokenSource);
	}
}
