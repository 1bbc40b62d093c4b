using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MxExcelAddInUI
{
    /// <summary>
    /// Name rules for variables, modules and connections. Names are compared case-sensitively,
    /// as Python does.
    /// </summary>
    public static class NameDuplicationCheck
    {
        /// <summary>baseName when it is free, else the first free baseName1, baseName2, ...</summary>
        public static string NewName(IEnumerable<string> names, string baseName)
        {
            var taken = new HashSet<string>(names);
            if (!taken.Contains(baseName))
                return baseName;
            int i = 1;
            while (taken.Contains(baseName + i))
                i++;
            return baseName + i;
        }

        public static bool NameContain(IEnumerable<string> names, string name)
        {
            return names.Contains(name);
        }

        /// <summary>
        /// A name the generated Python can use as an attribute: a letter or underscore, then
        /// letters, digits or underscores.
        /// </summary>
        public static bool NameValid(string name)
        {
            return Regex.IsMatch(name, @"\A[A-Za-z_][A-Za-z0-9_]*\z");
        }
    }
}
