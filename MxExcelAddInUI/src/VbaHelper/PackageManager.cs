/*
 * Models packages of code components for the package manager. PackageInfo holds a package's
 * metadata, status and ComponentInfo list, and each ComponentInfo points back at its PackageInfo,
 * takes its version from it and can fetch its own code. PackageItem wraps a PackageInfo with
 * install, update and filter flags for list views. Its subclasses cover remote packages built from
 * parsed JSON, failed loads, and installed packages that compare themselves against a remote copy.
 * Status, installed and filter changes raise PropertyChanged so that bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Excel;


using GitHelper;
using Point = System.Windows.Point;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace VbaHelper
{
    public class ComponentInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Type strings passed to ComponentInfo and on to PackageHelper.component_code;
        /// DefaultModuleInfo uses the module one.
        /// </summary>
        public static readonly string MODULE_TYPE_STR = "module";
        public static readonly string CLASS_TYPE_STR = "class";

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PackageInfo PackageInfo_ { get; set; }
        public string Name_ { get; set; }
        public string Type_ { get; set; }
        public Version Version_
        {
            get
            {
                // Has no version of its own: every component reports its package's version, and a
                // null PackageInfo_ throws here.
                return this.PackageInfo_.Version_;
            }
        }

        private bool isInstalled_;
        public bool IsInstalled_
        {
            get { return isInstalled_; }
            set
            {
                if (value != isInstalled_)
                {
                    isInstalled_ = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsUpdatable_ { get; set; } = false;
        public string Description_ { get; set; }
        public string CodeContext_ { get; set; }

        public virtual Task<string> download_code()
        {
            // Fetches code from the package's project URL by component name and type; install and
            // update feed the task's result to the workbook.
            return PackageHelper.component_code(this.PackageInfo_.ProjectUrl_, this.Name_, this.Type_);
        }

        public ComponentInfo(string name, string type, PackageInfo packageInfo)
        {
            this.Name_ = name;
            this.Type_ = type;
            this.PackageInfo_ = packageInfo;
        }
    }

    public class PackageInfo : INotifyPropertyChanged
    {
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;


        public string Name_ { get; set; } = null;
        public string Auth_ { get; set; } = null;
        public string Email_ { get; set; } = null;
        public Version Version_ { get; set; } = null;
        public string VersionStr_
        {
            get
            {
                if (this.Version_ == null)
                    return "";
                else
                    return this.Version_.ToString();
            }
            set
            {
                // Parsed by the Version constructor, so the text 1.2.0 sets Version_ to 1.2.0,
                // while null or malformed text throws.
                this.Version_ = new Version(value);
            }
        }
        public string License_ { get; set; } = null;
        public string ProjectUrl_ { get; set; } = null;
        /// <summary>
        /// Both lists start empty rather than null, so callers such as DefaultPackageInfo can Add
        /// to them at once.
        /// </summary>
        public List<string> Dependencies_ { get; set; } = new List<string>();
        public DateTime UpdateDate_ { get; set; } = default(DateTime);
        public string Description_ { get; set; } = null;

        private PackageItemStatus status_;
        public PackageItemStatus Status_
        {
            get { return status_; }
            set
            {
                if (value != status_)
                {
                    status_ = value;
                    RaisePropertyChanged();
                }
            }
        }

        public List<ComponentInfo> ComponentInfos_ { get; set; } = new List<ComponentInfo>();

        public PackageInfo()
        {
            this.Status_ = PackageItemStatus.NotInstalled;
        }
    }

    public abstract class PackageItem : INotifyPropertyChanged
    {
        public PackageInfo PackageInfo_ { get; set; } = null;
        public bool IsInstallable_ { get; set; } = false;
        public bool IsUpdatable_ { get; set; } = false;

        private bool isFiltered_;
        public bool IsFiltered_ { get { return isFiltered_; } set { if (value != isFiltered_) { isFiltered_ = value; RaisePropertyChanged(); } } }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PackageItem()
        {
            // Every item starts installable, updatable and visible under the filter; subclasses
            // and factories then override the first two.
            this.IsInstallable_ = true;
            this.IsUpdatable_ = true;
            this.IsFiltered_ = true;
        }

        
        public class Option
        {
            public Option() { }
        }
    }

    public class RemotePackageItem : PackageItem
    {

        /// <summary>
        /// Builds a remote item from one package's parsed JSON. The version string goes through new
        /// Version, and the date must be a four-digit year, month and day joined by hyphens in
        /// invariant culture; any other layout throws FormatException, which load_available_items
        /// turns into an error item.
        /// </summary>
        public static RemotePackageItem CreateFrom(string name, PackageHelper.PackageInfojson jsonCls)
        {
            var remotePackageItem = new RemotePackageItem();
            var packageInfo = new PackageInfo
            {
                Name_ = name,
                Auth_ = jsonCls.auth,
                Email_ = jsonCls.email,
                Version_ = new Version(jsonCls.version),
                License_ = jsonCls.license,
                ProjectUrl_ = jsonCls.project_url,
                UpdateDate_ = DateTime.ParseExact(jsonCls.update_date, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
                Description_ = jsonCls.description
            };
            foreach (string compName in jsonCls.components.Keys)
            {
                // Each component starts with placeholder code text; the real code arrives only
                // when download_code is awaited during install or update.
                string type = jsonCls.components[compName].comp_type;
                string description = jsonCls.components[compName].description;
                ComponentInfo componentInfo = new ComponentInfo(compName, type, packageInfo)
                {
                    Description_ = description,
                    CodeContext_ = "not downloaded",
                };
                packageInfo.ComponentInfos_.Add(componentInfo);
            }

            // A package that lists no components is not installable.
            remotePackageItem.IsInstallable_ = packageInfo.ComponentInfos_.Count > 0;
            remotePackageItem.PackageInfo_ = packageInfo;
            return remotePackageItem;
        }

        /// <summary>
        /// Fills only Auth_, from the auth key; jObj["auth"] returns null when the key is missing,
        /// so ToString then throws.
        /// </summary>
        public static RemotePackageItem CreateFrom(JObject jObj)
        {
            var remotePackageItem = new RemotePackageItem();
            var packageInfo = new PackageInfo
            {
                Auth_ = jObj["auth"].ToString()
            };
            remotePackageItem.PackageInfo_ = packageInfo;
            return remotePackageItem;
        }
    }

    public class ErrorPackageItem: PackageItem
    {
        public string ErrorMessage_ { get; set; } = null;
    }

    public class InstalledPackageItem: PackageItem
    {
        public PackageInfo RemotePackageInfo_ { get; set; } = null;

        /// <summary>
        /// Records the remote info and sets the update flags by version: with local 1.0.0 and
        /// remote 1.2.0 the package becomes updatable. Because ComponentInfo.Version_ is the
        /// package version, every local module matched by name gets that same flag, and remote
        /// modules with no local match change nothing.
        /// </summary>
        public void compare_with_remote(PackageItem remote_packageItem)
        {
            this.RemotePackageInfo_ = remote_packageItem.PackageInfo_;
            this.IsUpdatable_ = this.PackageInfo_.Version_ < remote_packageItem.PackageInfo_.Version_;
            foreach(var module in remote_packageItem.PackageInfo_.ComponentInfos_)
            {
                var lst = from i in this.PackageInfo_.ComponentInfos_
                          where i.Name_ == module.Name_
                          select i;
                var local_module = lst.FirstOrDefault();
                if (local_module != null)
                {
                    if (local_module.Version_ < module.Version_)
                        local_module.IsUpdatable_ = true;
                    else
                        local_module.IsUpdatable_ = false;
                }
            }
        }
    }
}
