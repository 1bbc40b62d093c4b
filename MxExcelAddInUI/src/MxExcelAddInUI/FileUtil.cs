using System;
using System.IO;

namespace MxExcelAddInUI
{
    public static class FileUtil
    {
        /// <summary>A new, unused file name with that extension in the folder, which is created when missing.</summary>
        public static string GetTempFileNameWithPath(string dir, string ext)
        {
            Directory.CreateDirectory(dir);
            string path;
            do
            {
                path = Path.Combine(dir, "script_" + Guid.NewGuid().ToString("N").Substring(0, 8) + "." + ext);
            } while (File.Exists(path));
            return path;
        }
    }
}
