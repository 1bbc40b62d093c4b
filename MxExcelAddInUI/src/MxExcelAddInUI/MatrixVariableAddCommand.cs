/*
 * Turns the cells selected in the active Excel window into a new matrix variable of the current
 * workspace. Execute reads the selection and its A1 address, gets the naming view from a fresh
 * view model, pre-fills a default name checked against the existing variable names, and shows the
 * view as a modal "New Variable" window. Only when that window returns true does it convert the
 * selected values to bytes, build the metadata and hand both to add_variable. Any failure ends in
 * the log output, and failures after the dialog also show a message box first.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Office.Interop.Excel;

namespace MxExcelAddInUI
{
    //======================================================================
    // Matrix Variabl Add
    //======================================================================

    /// <summary>
    /// Matrxi Variable Add Command Class
    /// </summary>
    public class MatrixVariableAddCommand : ICommand
    {
        public WorkspaceViewModel WorksapceVM_
        {
            get;
            set;
        }

        public MatrixVariableAddCommand(WorkspaceViewModel worksapceVM)
        {
            WorksapceVM_ = worksapceVM;
        }


        #region CanExecuted
        //-------------------------------------
        // CanExecute
        //-------------------------------------
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // The command is never disabled, so RequerySuggested never changes its state.
            return true;
        }
        //-------------------------------------
        // CanExecuteChanged
        //-------------------------------------
        /// <summary>
        /// CanExecuteChanged
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute whenever
            // it suggests a requery.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        #endregion CanExecuted

        //-------------------------------------
        // Execute
        //-------------------------------------
        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            try
            {


                // With both absolute flags left as Type.Missing, Excel's default absolute form is
                // returned, e.g. "$A$1:$B$3", and shown in the view's address box.
                Microsoft.Office.Interop.Excel.Range range = Globals.ThisAddIn.Application.ActiveWindow.RangeSelection;
                var address = range.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1);



                MatrixVariableAddViewModel vm = new MatrixVariableAddViewModel();
                var view = vm.view() as MatrixVariableAddView;

                // Names of every variable in the current workspace; the view uses them to flag
                // duplicates, and they also seed the default name.
                var existNames = ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.VariableItems_.Select(nm => nm.MetaData_.Name_).ToList();
                view.ExistNames_ = existNames;

                string orgName = "newMatrixVar";
                // The proposed name is derived from "newMatrixVar" and the existing names.
                string newName = NameDuplicationCheck.NewName(existNames, orgName);

                view.nameTb_.Text = newName;
                // Selecting the whole proposal means typing replaces it instead of appending.
                view.nameTb_.SelectAll();
                view.addrresTb_.Text = address;

                // These counts become both the stored shape and the dimensions used to convert and
                // summarize Value2.
                int nRow = range.EntireRow.Count;
                int nColumn = range.EntireColumn.Count;

                // Continues only on true, which the view's OK or Overwrite button sets; Cancel or
                // any other result skips the add.
                if (ControlWindowHostingHelper.Center("New Variable", view, true) == true)
                {
                    MetaKeyManager.MetaData metadata = new MetaKeyManager.MetaData();
                    try
                    {
                        byte[] data = DataUtil.DoubleToByte(range.Value2, nRow, nColumn);
                     

                        //MetaData
                        metadata.Shapes_ = "(" + nRow.ToString() + "," + nColumn.ToString() + ")"; //variable の シェイプを InteropReference range から 取得する
                        // The name is read back after the dialog, so it may be an existing name
                        // the user chose to overwrite.
                        metadata.Name_ = view.nameTb_.Text;
                        metadata.Description_ = DescriptionHelper.default_description(null);

                        metadata.SummaryData_ = MakeSymmaryData.MakeSummaryDataForDouble(range.Value2, nRow, nColumn);

                        metadata.Type_ = VariableItem._Type.Matrix;
                        // Ties the variable to the workspace it is added to.
                        metadata.WorkspaceKey_ = ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.MetaData_.Key_;


                        //variable add
                        ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.add_variable(metadata, data);


                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "New Matrix Variable", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                        // Rethrowing after the message box lets the outer handler also write the
                        // failure to the log.
                        throw e;
                    }
                }
            }
            catch (Exception e)
            {
                // Catching here keeps Execute from throwing back into WPF; the failure only
                // appears in the log.
                ThisAddIn.LogViewModel_.addOutput("matrix variable add fail : " + e.Message);
            }
        }
    }
}
