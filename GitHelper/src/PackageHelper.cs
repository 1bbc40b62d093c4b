/*
 * Builds raw-file download URLs for package repositories hosted on GitHub or GitLab, then fetches
 * those files as text through one shared HttpClient. Every download method first passes a
 * repository URL and a relative file path through get_package_url, then calls GetStringAsync. The
 * Obj and Cls variants also deserialize the text into the nested JSON model classes. A project_url
 * read from packages_list.json is the kind of URL the per-package methods take to reach
 * package_info.json, requirements.txt and the component files.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GitHelper
{
    public class PackageHelper
    {

        #region Package List Json Model
        /// <summary>
        /// Deserialization target for packages_list.json: each top-level key maps to a PackageItem,
        /// and Newtonsoft ignores any fields in an entry other than project_url.
        /// </summary>
        public class PackageDictjson : System.Collections.Generic.Dictionary<String, PackageItem>
        {
        }

        public class PackageItem
        {
            /// <summary>
            /// Repository URL of one package; the methods below that take package_project_url
            /// expect this kind of URL.
            /// </summary>
            public String project_url { get; set; }

        }

        #endregion 

        #region Package Info Json Model
        /// <summary>
        /// Deserialization target for package_info.json; property names mirror the JSON keys, and a
        /// key missing from the file leaves its property null.
        /// </summary>
        public class PackageInfojson
        {

            /// <summary>
            /// Maps each key to its comp_type and description; component_code turns a name and a
            /// type into a components/ file path.
            /// </summary>
            public System.Collections.Generic.Dictionary<String, Component> components { get; set; }
            public System.Collections.Generic.Dictionary<String, Reference> references { get; set; }
            public System.Collections.Generic.Dictionary<String, Requirement> requirements { get; set; }
            public String auth { get; set; }
            public String email { get; set; }
            public String version { get; set; }
            public String license { get; set; }
            public String update_date { get; set; }
            public String project_url { get; set; }
            public String description { get; set; }

            public class Component
            {
                public String comp_type { get; set; }
                public String description { get; set; }
            }
            public class Reference
            {
                public String version { get; set; }
            }
            public class Requirement
            {
                public String version { get; set; }
            }
        }
        #endregion


        /// <summary>
        /// One client is shared by every download so connections are reused; a request still
        /// running after five seconds is cancelled, and GetStringAsync throws instead of returning.
        /// </summary>
        private static readonly HttpClient client = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(5) // 设置超时时间为5秒
        };


        public static String get_package_url(String package_src_url, String relative_path)
        {
            if (package_src_url.ToLower().Contains("gitlab.com"))
            {
                return package_src_url.TrimEnd('/') + "/-/raw/main/" + relative_path;
            }
            else if (package_src_url.ToLower().Contains("github.com"))
            {
                return package_src_url.ToLower().Replace("github.com", "raw.githubusercontent.com").TrimEnd('/') + "/main/" + relative_path;
            }
            else
            {
                throw new Exception("unknown source - " + package_src_url);
            }
        }




        public static async Task<String> package_list_all_jsonStr(String package_src_url)
        {
            var url = get_package_url(package_src_url, "packages_list.json");

            // GetStringAsync throws on a non-success HTTP status, so a missing file surfaces as an
            // exception, not as an empty string.
            return await client.GetStringAsync(url);
        }

        public static async Task<PackageDictjson> package_list_all_jsonObj(String package_src_url)
        {
            var url = get_package_url(package_src_url, "packages_list.json");

            String jsonStr = await client.GetStringAsync(url);

            //传入数组json会报错，一定是最外层为{}json
            return JsonConvert.DeserializeObject<PackageDictjson>(jsonStr);
        }


        public static async Task<String> package_info_jsonStr(String package_project_url)
        {
            var url = get_package_url(package_project_url, "package_info.json");

            return await client.GetStringAsync(url);
        }


        public static async Task<PackageInfojson> package_info_jsonCls(String package_project_url)
        {
            var url = get_package_url(package_project_url, "package_info.json");

            String jsonStr = await client.GetStringAsync(url);

            //传入数组json会报错，一定是最外层为{}json
            return JsonConvert.DeserializeObject<PackageInfojson>(jsonStr);
        }



        public static async Task<String> requirements(String package_project_url)
        {
            var url = get_package_url(package_project_url, "requirements.txt");

            return await client.GetStringAsync(url);
        }


        public static async Task<String> component_code(String package_project_url, String component_name, String component_type)
        {
            // Any component_type other than exactly "class" (the comparison is case-sensitive, and
            // null also counts) gets the .bas extension.
            var fileType = "bas";
            if (component_type == "class")
            {
                fileType = "cls";
            }


            // For example, name Foo with type class fetches components/Foo.cls from the main
            // branch.
            var url = PackageHelper.get_package_url(package_project_url, "components/" + component_name + "." + fileType);

            return await client.GetStringAsync(url);
        }



        /// <summary>
        /// Reads packages_list.json as a raw file from the master branch, whereas get_package_url
        /// always uses main.
        /// </summary>
        public static async Task<String> sample_packageInfo_list_all(String url)
        {
            // The Replace changes the URL only when it ends in /main/packages_list.json, which
            // both URL forms from get_package_url do; for example, .../u/r/main/packages_list.json
            // becomes .../u/r/master/packages_list.json.
            url = get_package_url(url, "packages_list.json").Replace("/main/packages_list.json", "/master/packages_list.json");
            return await client.GetStringAsync(url);

        }
    }
}
