/*
 * Drives the package manager panel. load reads the current workbook synchronously, then fetches
 * the package list on a pool thread. Items are appended to RemotePackageItems_ through this
 * object's Dispatcher, which belongs to the thread that created the view model. Install, update
 * and remove write component code into WorkBook_ by component name, and set_isinstalled marks
 * which listed components the workbook already holds. The filter only toggles IsFiltered_ on the
 * listed items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using GitHelper;
using MxExcelAddInUI;

namespace VbaHelper
{
    public class PackageSource
    {
        public string URL_ { get; set; }

        public PackageSource() { }
    }

    public class PackageManagerViewModel: DispatcherObject, IView
    {
        /// <summary>
        /// The index repository that load_available_items asks PackageHelper for the package list.
        /// </summary>
        public string PackageSrcUrl_ { get; set; } = "https://github.com/dallalor/vbahelper_packages";

        public ObservableCollection<PackageItem> RemotePackageItems_ { get; set; } = new ObservableCollection<PackageItem>();
        public ObservableCollection<InstalledPackageItem> InstalledPackageItems_ { get; set; } = new ObservableCollection<InstalledPackageItem>();
        public string FilterText_ { get; set; } 


        public WorkBook WorkBook_ { get; set; }

        
        public PackageManagerViewModel()
        {
            
            // ServicePointManager settings are process-wide, so creating this view model forces
            // TLS 1.2 for every later web request in the add-in, not only for package downloads.
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            
        }


        public void load()
        {
            // Each call loads a new WorkBook before the background fetch starts, so
            // set_isinstalled compares against it.
            this.WorkBook_ = new WorkBook();
            this.WorkBook_.load();
            System.Threading.Tasks.Task.Run(() => { 
                this.load_available_items();
            });
        }


        /// <summary>
        /// Matches components to workbook items by name only. It sets IsInstalled_ true but never
        /// clears it, and the package becomes Installed only when all components are installed:
        /// with components A and B and only A in the workbook, A is marked and the status stays. A
        /// package with no components also becomes Installed, since All is true on an empty list.
        /// </summary>
        private void set_isinstalled(WorkBook workBook, RemotePackageItem packageItem)
        {
            foreach(var comp in packageItem.PackageInfo_.ComponentInfos_)
            {
                var l = from i in workBook.ComponentItems_
                        where i.Name_ == comp.Name_
                        select i;
                
                if(l.FirstOrDefault() != null)
                {
                    comp.IsInstalled_ = true;
                }
            }
            if(packageItem.PackageInfo_.ComponentInfos_.All(x => x.IsInstalled_))
            {
                packageItem.PackageInfo_.Status_ = PackageItemStatus.Installed;
            }
        }

        private void load_available_items()
        {
            ThisAddIn.LogViewModel_.addOutput("remote items load...");
            // add default packageitem
            var defaultPackageItem = new DefaultPackageItem();
            set_isinstalled(this.WorkBook_, defaultPackageItem);
            // Collection changes are queued to the UI dispatcher because the list is bound to the
            // view; the Clear runs before any later Add, since BeginInvoke keeps order at equal
            // priority.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.RemotePackageItems_.Clear();
                this.RemotePackageItems_.Add(defaultPackageItem);
            }));

            string packageSrcUrl = this.PackageSrcUrl_;
            // These track the last package attempted so that the error item can name it; a failure
            // before any package is reached reports the placeholder text.
            string name = "empty";
            string url = "empty";
            try
            {
                ThisAddIn.LogViewModel_.addOutput("request package list to server -> " + packageSrcUrl);
                // .Result blocks this pool thread until each request finishes, so packages are
                // fetched one after another.
                var packageInfoDicts = PackageHelper.package_list_all_jsonObj(packageSrcUrl).Result;
                
                foreach (var packageName in packageInfoDicts.Keys)
                {
                    string packageUrl = packageInfoDicts[packageName].project_url;
                    name = packageName;
                    url = packageUrl;
                    ThisAddIn.LogViewModel_.addOutput("request package -> " + packageName + " - " + packageUrl);
                    var packageInfoJson = PackageHelper.package_info_jsonCls(packageUrl).Result;
                    var packageItem = RemotePackageItem.CreateFrom(packageName, packageInfoJson);
                    set_isinstalled(this.WorkBook_, packageItem);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.RemotePackageItems_.Add(packageItem);
                    }));
                }
                ThisAddIn.LogViewModel_.addOutput("remote items load complete...");
            }
            catch (Exception ee)
            {
                // One failure ends the loop: packages already added stay in the list, the rest are
                // skipped, and a single non-installable error item is appended.
                string msg = name + " : " + url;
                var errorPackageItem = new ErrorPackageItem();
                errorPackageItem.PackageInfo_ = new PackageInfo()
                {
                    Name_= name
                };
                errorPackageItem.IsInstallable_ = false;
                errorPackageItem.ErrorMessage_ = ee.Message + Environment.NewLine + msg;
                errorPackageItem.PackageInfo_.Status_ = PackageItemStatus.Error;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RemotePackageItems_.Add(errorPackageItem);
                }));
                ThisAddIn.LogViewModel_.addOutput("request package error -> " + msg + " - " + ee.Message);
            }
            
        }



        #region packageFiltering
        public void packageFiltering(string find_str)
        {
            foreach (var item in this.RemotePackageItems_)
            {
                if (string.IsNullOrEmpty(find_str) || string.IsNullOrWhiteSpace(find_str))
                {
                    item.IsFiltered_ = true;
                    continue;
                }

                if (item.PackageInfo_.Name_.ToUpper().Contains(find_str.ToUpper()))
                    item.IsFiltered_ = true;
                else
                    item.IsFiltered_ = false;
            }
        }


        #endregion

        /// <summary>
        /// Downloads each component in turn and either overwrites the workbook item of the same
        /// name or adds a new one. Being async void, it returns to the caller at the first await
        /// and reports failures itself. A failure partway through the loop leaves the earlier
        /// components written and the status unchanged.
        /// </summary>
        public async void install_package(RemotePackageItem remote_packageItem, PackageItem.Option option = null)
        {
            try
            {
                ThisAddIn.LogViewModel_.addOutput("install package start...");
                foreach (var module in remote_packageItem.PackageInfo_.ComponentInfos_)
                {
                    var existedComponent = (from i in this.WorkBook_.ComponentItems_
                                            where i.Name_ == module.Name_
                                            select i).FirstOrDefault();
                    var code = await module.download_code();
                    if(existedComponent != null)
                    {
                        // Existing items are re-parsed with the new code, then written back to the
                        // workbook with Overwrite.
                        existedComponent.parsing_code(code);
                        this.WorkBook_.action_to_component(existedComponent, SourceItem.ActionComponent.Overwrite);
                    }
                    else
                    {
                        this.WorkBook_.add_component_from_code(module.Name_, module.Type_, code);
                        module.IsInstalled_ = true;
                    }
                }

                remote_packageItem.PackageInfo_.Status_ = PackageItemStatus.Installed;
                ThisAddIn.LogViewModel_.addOutput("install package complete...");
                MessageBox.Show("Install Complete", "Install", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message, "Install", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Replaces the package's modules that the workbook holds with their downloaded code, as
        /// install_package does for modules already there, and marks the package Installed. When
        /// the workbook holds none of them, the status stays and the error is shown.
        /// </summary>
        public async void update_package(PackageItem packageItem, PackageItem.Option option = null)
        {
            try
            {
                ThisAddIn.LogViewModel_.addOutput("update package start...");
                bool isUpdated = false;
                foreach (var module in packageItem.PackageInfo_.ComponentInfos_)
                {
                    var existedComponent = this.WorkBook_.ComponentItems_.FirstOrDefault(i => i.Name_ == module.Name_);
                    // Components the workbook lacks are skipped, never added; this is what
                    // separates update from install.
                    if (existedComponent == null)
                        continue;
                    existedComponent.parsing_code(await module.download_code());
                    this.WorkBook_.action_to_component(existedComponent, SourceItem.ActionComponent.Overwrite);
                    isUpdated = true;
                }
                if (!isUpdated)
                    throw new Exception("no module of the package is in the workbook - " + packageItem.PackageInfo_.Name_);

                packageItem.PackageInfo_.Status_ = PackageItemStatus.Installed;
                ThisAddIn.LogViewModel_.addOutput("update package complete...");
                MessageBox.Show("Update Complete", "Update", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message, "Update", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Removes the package's modules from WorkBook_ and marks them and the package not
        /// installed.
        /// </summary>
        public void remove_package(PackageItem packageItem)
        {
            var workBook = this.WorkBook_;
            foreach (var module in packageItem.PackageInfo_.ComponentInfos_)
            {
                // Called for every component name, whether or not the workbook holds it. There is
                // no try/catch here, so a failure reaches the view's click handler and leaves the
                // package status unchanged.
                workBook.remove_component(module.Name_);
                module.IsInstalled_ = false;
            }
            packageItem.PackageInfo_.Status_ = PackageItemStatus.NotInstalled;
        }

        /// <summary>
        /// Each call builds a new view bound to this same view model.
        /// </summary>
        public Control view()
        {
            var view = new PackageManagerView();
            view.setViewModel(this);
            return view;
        }

        public void save()
        {

        }
    }
}
