/*
 * Tests how PackageHelper maps repository URLs to raw-file URLs, and how it fetches package lists,
 * package info, component code and requirements from the local package host. The host's folders
 * sit under github.com/... paths on 127.0.0.1. Each fetch has a raw-string form and a parsed form,
 * and the last test shows that the two can differ in outcome.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GitHelper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares one PackageHost with the other classes in the "package host" collection, so the
    /// servers start only once.
    /// </summary>
    [Collection("package host")]
    public class PackageHelperTests
    {
        readonly PackageHost host_;
        /// <summary>
        /// xUnit injects the shared fixture; its ArrayPort_ reaches the second server.
        /// </summary>
        public PackageHelperTests(PackageHost host) { host_ = host; }

        [Fact]
        public void GetPackageUrl_GitHubGitLabAndOtherHosts()
        {
            // For GitHub the owner and repository are lowercased, the trailing slash is dropped
            // and the main branch's raw path is used. GitLab keeps the case and inserts
            // -/raw/main.
            Assert.Equal("https://raw.githubusercontent.com/owner/repo/main/components/a.bas",
                PackageHelper.get_package_url("https://github.com/Owner/Repo/", "components/a.bas"));
            Assert.Equal("https://gitlab.com/Owner/Repo/-/raw/main/package_info.json",
                PackageHelper.get_package_url("https://gitlab.com/Owner/Repo", "package_info.json"));
            // Any other host throws a plain Exception whose message ends with the URL.
            Assert.Equal("unknown source - https://example.com/a",
                Assert.Throws<Exception>(() => PackageHelper.get_package_url("https://example.com/a", "x")).Message);
        }

        [Fact]
        public async Task PackageSource_FetchesListsInfoAndCode()
        {
            Assert.Contains("\"StrUtil\"", await PackageHelper.package_list_all_jsonStr(PackageHost.SampleSourceUrl));
            var list = await PackageHelper.package_list_all_jsonObj(PackageHost.SampleSourceUrl);
            // Keys come back in the order of the served list: StrUtil first, then MathUtil.
            Assert.Equal(new[] { "StrUtil", "MathUtil" }, list.Keys);
            Assert.Equal(PackageHost.StrUtilUrl, list["StrUtil"].project_url);

            Assert.Contains("\"Stack\"", await PackageHelper.package_info_jsonStr(PackageHost.StrUtilUrl));
            var info = await PackageHelper.package_info_jsonCls(PackageHost.StrUtilUrl);
            Assert.Equal("1.2.0", info.version);
            Assert.Equal("2024-03-05", info.update_date);
            Assert.Equal("class", info.components["Stack"].comp_type);
            // For this package, references comes back null.
            Assert.Null(info.references);

            // component_code picks the file by component type. The module file starts with its
            // VB_Name attribute, and the class file starts with the VERSION header.
            Assert.StartsWith("Attribute VB_Name = \"StrUtil\"", await PackageHelper.component_code(PackageHost.StrUtilUrl, "StrUtil", "module"));
            Assert.StartsWith("VERSION 1.0 CLASS", await PackageHelper.component_code(PackageHost.StrUtilUrl, "Stack", "class"));
            Assert.Contains("mathutil>=0.3", await PackageHelper.requirements(PackageHost.StrUtilUrl));
            Assert.Contains("\"MathUtil\"", await PackageHelper.sample_packageInfo_list_all(PackageHost.SampleSourceUrl));
        }

        [Fact]
        public async Task PackageSource_MissingFileAndArrayListFail()
        {
            // a class asked for as a module: no such .bas file
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => PackageHelper.component_code(PackageHost.StrUtilUrl, "Stack", "module"));
            // The second server, on a free port, serves a list whose top level holds entries in a
            // form the dictionary mapping does not accept.
            var arraySource = "http://127.0.0.1:" + host_.ArrayPort_ + "/github.com/bad/list";
            Assert.Contains("project_url", await PackageHelper.package_list_all_jsonStr(arraySource));
            // The raw string still comes back, but parsing it into the name-keyed list throws
            // JsonSerializationException.
            await Assert.ThrowsAsync<Newtonsoft.Json.JsonSerializationException>(() => PackageHelper.package_list_all_jsonObj(arraySource));
        }
    }
}
