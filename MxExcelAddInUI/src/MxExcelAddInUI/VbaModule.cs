using System.IO;
using System.Text;
using VbaHelper;

namespace MxExcelAddInUI
{
    /// <summary>
    /// A standard module of the active workbook that carries a Python script as comment lines.
    /// The module is created in the workbook when a script is first saved into it.
    /// </summary>
    public class VbaModule
    {
        public string Name_ { get; set; }

        /// <summary>Replaces the module's code with the script, each line a VBA comment.</summary>
        public void set_pyscript(string script)
        {
            var code = new StringBuilder();
            var reader = new StringReader(script ?? "");
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                code.AppendLine("'" + line);
            }
            var workBook = new WorkBook();
            workBook.remove_component(Name_);
            workBook.add_component_from_code(Name_, ComponentInfo.MODULE_TYPE_STR, code.ToString());
        }

        /// <summary>Removes the module from the workbook, when it is there.</summary>
        public void remove_this_module()
        {
            new WorkBook().remove_component(Name_);
        }
    }
}
