using System.Collections.Generic;
using MxExcelAddInUI;

namespace MxCheckDataComparisonTool
{
    /// <summary>
    /// Reads the parts of a numpy header, such as
    /// {'descr': [('id', '&lt;i4'), ('vec', '&lt;f8', (2, 3))], 'fortran_order': False, 'shape': (2,), }.
    /// </summary>
    public static class UserFunctions
    {
        /// <summary>
        /// Splits at the commas outside brackets and takes the quotes off each part:
        /// "'vec', '&lt;f8', (2, 3)" gives vec, &lt;f8 and (2, 3).
        /// </summary>
        public static List<string> SplitColumnHeader(string str)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= str.Length; i++)
            {
                if (i == str.Length || (str[i] == ',' && depth == 0))
                {
                    parts.Add(str.Substring(start, i - start).Trim().Trim('\''));
                    start = i + 1;
                }
                else if (str[i] == '(' || str[i] == '[')
                    depth++;
                else if (str[i] == ')' || str[i] == ']')
                    depth--;
            }
            return parts;
        }

        /// <summary>
        /// The text inside the first open bracket and the close bracket that matches it; null when
        /// there is no such pair.
        /// </summary>
        public static string GetNestedString(string str, char open, char close)
        {
            int start = str.IndexOf(open);
            if (start < 0)
                return null;
            int depth = 0;
            for (int i = start; i < str.Length; i++)
            {
                if (str[i] == open)
                    depth++;
                else if (str[i] == close && --depth == 0)
                    return str.Substring(start + 1, i - start - 1);
            }
            return null;
        }

        /// <summary>The value of the header's 'descr' key as written, such as '&lt;f8'.</summary>
        public static string GetDescrString(string str)
        {
            var value = str.Substring(str.IndexOf("'descr'") + "'descr'".Length);
            value = value.Substring(value.IndexOf(':') + 1);
            return SplitColumnHeader(value)[0];
        }

        /// <summary>The column that one field of a compound type describes, such as 'x', '&lt;f8'.</summary>
        public static NpzDataModel.NpzColumnInfo ParseSimpleDataType(string str)
        {
            var info = new NpzDataModel.NpzColumnInfo();
            info.parsing(str);
            return info;
        }
    }
}
