/*
 * Builds a built-in package that needs no network. DefaultPackageInfo fills fixed metadata and two
 * modules whose code comes from the add-in's embedded resources. DefaultModuleInfo returns that
 * stored code instead of downloading it, and DefaultPackageItem wraps the package as an
 * installable remote item that is never offered as an update.
 */
using System;
using System.Threading.Tasks;
namespace VbaHelper
{
    public class DefaultModuleInfo: ComponentInfo
    {
        public DefaultModuleInfo(string name, PackageInfo packageInfo)
            :base(name, MODULE_TYPE_STR, packageInfo)
        {
            this.Description_ = name + " test description";
        }

        public override Task<string> download_code()
        {
            // Overrides the network fetch in ComponentInfo: the task just hands back CodeContext_,
            // so install_package treats resource code like downloaded code.
            return Task.Run(() => { return this.CodeContext_; });
        }
    }
    public class DefaultPackageInfo: PackageInfo
    {
        public DefaultPackageInfo()
        {
            this.Name_ = "Default";
            this.Auth_ = "renterio";
            this.Version_ = new Version("0.0.1");
            this.License_ = "MIT";
            this.ProjectUrl_ = "https://github.com/renterio/vbalib";
            this.Dependencies_.Add("package9");
            this.Dependencies_.Add("package10");
            this.UpdateDate_ = new DateTime(2021,5,26);
            this.Description_ = "this is test description";

            var module = new DefaultModuleInfo("UserFunctions", this);
            module.CodeContext_ = MxExcelAddInUI.Properties.Resources.UserFunctions;
            this.ComponentInfos_.Add(module);

            var module2 = new DefaultModuleInfo("Finance", this);
            module2.CodeContext_ = MxExcelAddInUI.Properties.Resources.Finance;
            this.ComponentInfos_.Add(module2);
        }
    }

    public class DefaultPackageItem: RemotePackageItem
    {
        public DefaultPackageItem()
        {
            this.PackageInfo_ = new DefaultPackageInfo();
            this.IsInstallable_ = true;
            this.IsUpdatable_ = false;

            this.PackageInfo_.Status_ = PackageItemStatus.NotInstalled;
        }
        
    }

    public class DefaultPackageFactory
    {
        public static DefaultPackageItem RangeHelper()
        {
            var defaultPackageItem = new DefaultPackageItem();
            // Replaces the constructor's package info with a fresh DefaultPackageInfo renamed
            // RangeHelper; it still carries the same two modules, and its status starts
            // NotInstalled from the PackageInfo constructor.
            defaultPackageItem.PackageInfo_ = new DefaultPackageInfo
            {
                Name_ = "RangeHelper",
            };
            return defaultPackageItem;
        }
    }


    
}
