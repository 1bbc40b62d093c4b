/*
 * Turns the current Excel selection into a formatting variable in the current workspace. It reads
 * the selection's A1 address and size, then shows a naming dialog prefilled with a name that does
 * not clash with existing variables. On confirmation it builds metadata and stores the selection's
 * XML spreadsheet value as UTF-8 bytes. A failure while storing is shown in a message box and
 * rethrown, and the outer handler then writes it to the log view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace MxExcelAddInUI {
    public class FormattingAddCommand : ICommand {
        public WorkspaceViewModel WorksapceVM_ { get; set; }
        public FormattingAddCommand(WorkspaceViewModel worksapceVM) {
            WorksapceVM_ = worksapceVM;
        }

        public bool CanExecute(object parameter) {
            return true;
        }
        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter) {
            try {
                var selectedRange = Globals.ThisAddIn.Application.ActiveWindow.RangeSelection;
                // The A1 address is shown read-only in the dialog; it is not stored in the
                // metadata.
                var addressStr = selectedRange.get_Address(Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

                var fd = new FormattingAddView();
                List<string> existNames = (from nm in ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.VariableItems_
                                           select nm.MetaData_.Name_).ToList();
                fd.ExistNames_ = existNames;


                var defaultName = "newFormattingVar";
                var newName = NameDuplicationCheck.NewName(existNames, defaultName);
                fd.nameTb_.Text = newName;
                fd.nameTb_.SelectAll();

                fd.addrresTb_.Text = addressStr;
                // These row and column counts feed both the shape string and the splitting of the
                // FormulaR1C1 data below.
                var rows = selectedRange.EntireRow.Count;
                var cols = selectedRange.EntireColumn.Count;
                // This check runs before the dialog opens, so the user is never asked for a name
                // when there is no value to store.
                if (selectedRange.Value == null) {
                    MessageBox.Show("empty cell");
                    return;
                }

                // Nothing is stored unless the hosted dialog reports success; the view sets
                // DialogResult to true only from its OK button.
                if (!ControlWindowHostingHelper.Center("New Variable", fd)) {
                    return;
                }

                var mmd = new MetaKeyManager.MetaData();
                try {
                    // This XML spreadsheet string is the stored payload; the R1C1 formulas below
                    // only feed the summary.
                    var valueStr = (string)selectedRange.get_Value(Microsoft.Office.Interop.Excel.XlRangeValueDataType.xlRangeValueXMLSpreadsheet);

                    string jsonStr = DataUtil.CommaSeperate2(selectedRange.FormulaR1C1,
                        rows, cols);

                    // For example, a selection of 3 rows and 2 columns gives "(3,2)".
                    mmd.Shapes_ = "(" + rows + "," + cols + ")";
                    mmd.Name_ = fd.nameTb_.Text;
                    mmd.Description_ = DescriptionHelper.default_description();
                    mmd.SummaryData_ = DataUtil.MakeSummaryData(jsonStr);
                    mmd.Type_ = VariableItem._Type.Formatting;
                    mmd.WorkspaceKey_ = ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.MetaData_.Key_;

                    // The name may match an existing variable, because the dialog allows that case
                    // as "Overwrite".
                    ThisAddIn.MxVariableViewModel_.CurrentWorkspace_
                        .add_variable(mmd, System.Text.Encoding.UTF8.GetBytes(valueStr));
                } catch (Exception e) {

                    MessageBox.Show(e.Message, "New Matrix Variable", MessageBoxButton.OK, MessageBoxImage.Error);
                    // Rethrowing passes control to the outer catch, so the same error is also
                    // logged.
                    throw e;
                }
            } catch (Exception e) {

                ThisAddIn.LogViewModel_.addOutput("formatting variable add fail : "
                        + e.Message);
            }

        }
    }
}
