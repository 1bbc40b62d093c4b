using System;
using System.IO;

namespace Tests
{
    static class TestUtil
    {
        /// <summary>The checkout's root: the first folder above the test binaries that holds stubs/.</summary>
        public static readonly string RepoRoot = FindRoot();

        static string FindRoot()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(d.FullName, "stubs"))) d = d.Parent;
            return d.FullName;
        }

        /// <summary>Deletes a folder tree, clearing git's read-only object files first.</summary>
        public static void DeleteDirectory(string dir)
        {
            if (!Directory.Exists(dir)) return;
            foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(dir, true);
        }
    }
}
