using System;

namespace MxExcelAddInUI
{
    public static class DescriptionHelper
    {
        /// <summary>The default description of a new variable or workspace: who made it and when.</summary>
        public static string default_description(object source = null)
        {
            return "created by " + Environment.UserName + " at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
