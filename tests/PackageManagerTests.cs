/*
 * Tests how package items are built and compared. RemotePackageItem.CreateFrom turns fetched
 * package-info JSON into a PackageInfo with a parsed version, a parsed date and ordered
 * components. compare_with_remote marks an installed package and its matching components as
 * updatable. DefaultPackageItem offers components whose code comes built in. Only the first test
 * fetches from the host, but the whole class joins the "package host" collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GitHelper;
using VbaHelper;
using Xunit;

namespace Tests
{
    [Collection("package host")]
    public class PackageManagerTests
    {
        /// <summary>
        /// Takes the fixture only so that the host is running; the URLs it needs are constants.
        /// </summary>
        public PackageManagerTests(PackageHost host) { }

        [Fact]
        public async Task CreateFrom_FetchedPackageInfo_KeepsComponentsInOrderAndDownloadsTheirCode()
        {
            var json = await PackageHelper.package_info_jsonCls(PackageHost.StrUtilUrl);
            // Version "1.2.0" becomes a Version and update_date becomes a DateTime, and the
            // components keep the JSON order, StrUtil then Stack.
            var item = RemotePackageItem.CreateFrom("StrUtil", json);

            Assert.True(item.IsInstallable_);
            Assert.Equal(new Version(1, 2, 0), item.PackageInfo_.Version_);
            Assert.Equal(new DateTime(2024, 3, 5), item.PackageInfo_.UpdateDate_);
            Assert.Equal(new[] { "StrUtil:module", "Stack:class" },
                item.PackageInfo_.ComponentInfos_.Select(c => c.Name_ + ":" + c.Type_));
            // Building the item fetches no code, so every CodeContext_ still reads "not
            // downloaded".
            Assert.All(item.PackageInfo_.ComponentInfos_, c => Assert.Equal("not downloaded", c.CodeContext_));
            // download_code on the class component fetches its file from the host.
            Assert.StartsWith("VERSION 1.0 CLASS", await item.PackageInfo_.ComponentInfos_[1].download_code());
        }

        /// <summary>
        /// Builds a package info with no components; the arguments let a test spoil one field at a
        /// time.
        /// </summary>
        static PackageHelper.PackageInfojson Json(string version = "1.0", string date = "2024-01-31")
        {
            return new PackageHelper.PackageInfojson
            {
                version = version,
                update_date = date,
                components = new Dictionary<string, PackageHelper.PackageInfojson.Component>(),
            };
        }

        [Fact]
        public void CreateFrom_WithoutComponentsIsNotInstallable_BadVersionOrDateThrows()
        {
            // With no components there is nothing to install.
            Assert.False(RemotePackageItem.CreateFrom("Empty", Json()).IsInstallable_);
            // Version rejects "1" with ArgumentException because it needs at least a major and a
            // minor part.
            Assert.Throws<ArgumentException>(() => RemotePackageItem.CreateFrom("P", Json(version: "1")));
            // The day-first "31/01/2024" fails the date parse with FormatException, while
            // "2024-01-31" parses.
            Assert.Throws<FormatException>(() => RemotePackageItem.CreateFrom("P", Json(date: "31/01/2024")));
        }

        /// <summary>
        /// Builds a PackageInfo made only of modules, each linked back to that info.
        /// </summary>
        static PackageInfo Package(string version, params string[] modules)
        {
            var info = new PackageInfo { Name_ = "P", Version_ = new Version(version) };
            foreach (var m in modules)
                info.ComponentInfos_.Add(new ComponentInfo(m, ComponentInfo.MODULE_TYPE_STR, info));
            return info;
        }

        [Fact]
        public void CompareWithRemote_MarksNewerPackageAndItsModulesUpdatable()
        {
            var installed = new InstalledPackageItem { PackageInfo_ = Package("1.0", "A", "B") };
            var remote = new RemotePackageItem { PackageInfo_ = Package("1.1", "A", "C") };
            // Remote 1.1 is newer than 1.0, so the package is updatable. Module A exists on both
            // sides and is marked updatable; B has no remote counterpart and stays not updatable.
            installed.compare_with_remote(remote);
            Assert.Same(remote.PackageInfo_, installed.RemotePackageInfo_);
            Assert.True(installed.IsUpdatable_);
            Assert.True(installed.PackageInfo_.ComponentInfos_[0].IsUpdatable_);
            Assert.False(installed.PackageInfo_.ComponentInfos_[1].IsUpdatable_);

            // A remote of the same version clears both flags that the previous comparison set.
            installed.compare_with_remote(new RemotePackageItem { PackageInfo_ = Package("1.0", "A") });
            Assert.False(installed.IsUpdatable_);
            Assert.False(installed.PackageInfo_.ComponentInfos_[0].IsUpdatable_);
        }

        [Fact]
        public async Task DefaultPackage_ModulesGiveTheirEmbeddedCode()
        {
            var item = new DefaultPackageItem();
            Assert.Equal(PackageItemStatus.NotInstalled, item.PackageInfo_.Status_);
            // Both component codes come back, in component order.
            var codes = await Task.WhenAll(item.PackageInfo_.ComponentInfos_.Select(c => c.download_code()));
            Assert.Equal(2, codes.Length);
            Assert.StartsWith("Attribute VB_Name = \"UserFunctions\"", codes[0]);
            Assert.StartsWith("Attribute VB_Name = \"Finance\"", codes[1]);
        }
    }
}
