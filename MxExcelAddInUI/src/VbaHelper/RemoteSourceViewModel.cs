/*
 * Keeps the remote URL list and the chosen item. It loads from and saves to the add-in settings
 * and builds its view on request.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;


namespace VbaHelper
{
    public class RemoteSourceViewModel : IView
    {
        public ObservableCollection<RemoteSourceItem> URLs_ { get; set; } = new ObservableCollection<RemoteSourceItem>();

        public RemoteSourceViewModel()
        {
        }

        public RemoteSourceItem CurrentRemoteSourceItem_ { get; set; }

        public void load()
        {
            URLs_.Clear();
            // A stored URL the Uri constructor rejects throws here, leaving only the URLs before
            // it in the list.
            foreach(var url in MxExcelAddInUI.ThisAddIn.MxSettingViewModel_.GitOptionCategory_.urls)
            {
                URLs_.Add(new RemoteSourceItem(url));
            }
        }

        public void save()
        {
            MxExcelAddInUI.ThisAddIn.MxSettingViewModel_.GitOptionCategory_.urls = URLs_.Select(x => x.URL_).ToList();
            MxExcelAddInUI.ThisAddIn.MxSettingViewModel_.save();
        }

        /// <summary>
        /// Each call builds a new view, whose setViewModel reloads URLs_ from settings.
        /// </summary>
        public System.Windows.Controls.Control view()
        {
            var remoteSourceView = new RemoteSourceView();
            remoteSourceView.setViewModel(this);
            return remoteSourceView;
        }

        public void add_url(String url)
        {
            URLs_.Add(new RemoteSourceItem(url) );
        }


    }
}
