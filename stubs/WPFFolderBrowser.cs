// Stand-in for the WPFFolderBrowser library's folder dialog (no package serves it): a small
// replacement built on Windows Forms' FolderBrowserDialog.
namespace WPFFolderBrowser
{
    public class WPFFolderBrowserDialog
    {
        public string InitialDirectory { get; set; }
        public string FileName { get; set; }

        /// <summary>True when a folder was chosen; FileName then holds it.</summary>
        public bool? ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = InitialDirectory ?? "" })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
