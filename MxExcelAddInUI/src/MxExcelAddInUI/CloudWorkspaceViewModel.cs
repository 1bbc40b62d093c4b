/*
 * Declares an empty view model class whose constructor does nothing, so it holds no state yet.
 */
using System.Reactive.Linq;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WPFFolderBrowser;

namespace MxExcelAddInUI
{
    public class CloudWorkspaceViewModel
    {
        public CloudWorkspaceViewModel()
        {

        }
    }
}
