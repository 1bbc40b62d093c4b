/*
 * Creates an image variable from the Excel selection. It copies the selected picture or drawing
 * objects to the clipboard as a bitmap and reads that image back. It then shows a naming dialog
 * built by ImageVariableAddViewModel. On confirmation it stores the image as BMP bytes together
 * with its metadata. Any exception is written to the log view model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualBasic;

namespace MxExcelAddInUI {
    public class ImageVariableAddCommand : ICommand {
        public WorkspaceViewModel WorkspaceVM_ { get; set; }

        public ImageVariableAddCommand(WorkspaceViewModel worksapceVM) {
            WorkspaceVM_ = worksapceVM;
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
                ImageVariableAddViewModel ivavm = new ImageVariableAddViewModel();
                var picName = "";
                // The 1 x 1 defaults are kept for a DrawingObjects selection, since only a single
                // Picture supplies a size.
                var Width = 1;
                var Height = 1;

                // Dispatches on the type name of the COM selection object, because the selection
                // can be a picture, a drawing group or cells.
                var typeName = Information.TypeName(Globals.ThisAddIn.Application.Selection);

                if (typeName == "Picture") {
                    Picture p = Globals.ThisAddIn.Application.Selection as Picture;

                    // The clipboard read below depends on this copy; without it, stale clipboard
                    // content would be used.
                    p.CopyPicture(XlPictureAppearance.xlScreen, XlCopyPictureFormat.xlBitmap);

                    picName = p.Name;
                    // Convert.ToInt32 rounds the point size to the nearest integer, so 120.6
                    // becomes 121.
                    Width = Convert.ToInt32(p.Width);
                    Height = Convert.ToInt32(p.Height);
                }
                else if (typeName == "DrawingObjects") {
                    DrawingObjects dObjs = Globals.ThisAddIn.Application.Selection as DrawingObjects;
                    dObjs.CopyPicture(XlPictureAppearance.xlScreen, XlCopyPictureFormat.xlBitmap);

                    picName = "Pictures";
                }
                else {
                    System.Windows.Forms.MessageBox.Show("Image is not selected.");
                    return;
                }
                // Returns silently if the copy left no image on the clipboard.
                if (!System.Windows.Forms.Clipboard.ContainsImage())
                    return;
                ivavm.SelectedImage_ = System.Windows.Forms.Clipboard.GetImage();

                // view() builds the view already bound to ivavm, which lets the dialog reach the
                // clipboard image.
                var iva = ivavm.view() as ImageVariableAddView;

                List<string> existNames = (from nm in ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.VariableItems_
                                           select nm.MetaData_.Name_).ToList();
                iva.ExistNames_ = existNames;
                iva.addrresTb_.Text = Width.ToString()
                                        + " x " + Height.ToString();

                var defaultName = "newImgVar";
                var newName = NameDuplicationCheck.NewName(existNames, defaultName);
                iva.nameTb_.Text = newName;
                iva.nameTb_.SelectAll();

                // Metadata is built and the image is stored only when the dialog is confirmed.
                if (ControlWindowHostingHelper.Center("New Image Variable", iva)) {
                    MetaKeyManager.MetaData mmd = new MetaKeyManager.MetaData();

                    mmd.Shapes_ = Width.ToString()
                                        + " x " + Height.ToString();
                    mmd.Name_ = iva.nameTb_.Text;
                    mmd.Description_ = DescriptionHelper.default_description();
                    mmd.SummaryData_ = picName;
                    mmd.Type_ = VariableItem._Type.Image;
                    mmd.RequestJsonStr_ = "{ }";
                    mmd.WorkspaceKey_ = ThisAddIn.MxVariableViewModel_.CurrentWorkspace_.MetaData_.Key_;

                    using (var stream = new MemoryStream()) {
                        ivavm.SelectedImage_.Save(stream, ImageFormat.Bmp);

                        // The bytes go to this command's WorkspaceVM_, while the workspace key
                        // above is read from CurrentWorkspace_.
                        WorkspaceVM_.add_variable(mmd, stream.ToArray());
                    }
                }

            } catch (System.Exception e) {
                ThisAddIn.LogViewModel_.addOutput("image variable add fail : " + e.Message);
            }
        }
    }
}
