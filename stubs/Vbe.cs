// Stand-in for the VBA project behind Excel (Microsoft.Vbe.Interop), which can't be had: a
// workbook's components held in memory, with the members the add-in calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Vbe.Interop
{
    public enum vbext_ComponentType
    {
        vbext_ct_StdModule = 1,
        vbext_ct_ClassModule = 2,
    }

    public class VBProject
    {
        public VBComponents VBComponents { get; } = new VBComponents();
    }

    public class VBComponents : IEnumerable
    {
        readonly List<VBComponent> components_ = new List<VBComponent>();

        /// <summary>A new empty component named Module1, Class1, ... after the first free number.</summary>
        public VBComponent Add(vbext_ComponentType ComponentType)
        {
            var prefix = ComponentType == vbext_ComponentType.vbext_ct_ClassModule ? "Class" : "Module";
            int n = 1;
            while (components_.Any(c => c.Name == prefix + n))
                n++;
            var component = new VBComponent(prefix + n, ComponentType);
            components_.Add(component);
            return component;
        }

        public void Remove(VBComponent VBComponent)
        {
            components_.Remove(VBComponent);
        }

        public IEnumerator GetEnumerator()
        {
            return components_.ToList().GetEnumerator();
        }
    }

    public class VBComponent
    {
        public VBComponent(string name, vbext_ComponentType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; set; }
        public vbext_ComponentType Type { get; }
        public CodeModule CodeModule { get; } = new CodeModule();
    }

    /// <summary>A component's code as lines; line numbers are 1-based.</summary>
    public class CodeModule
    {
        readonly List<string> lines_ = new List<string>();

        public int CountOfLines { get { return lines_.Count; } }

        /// <summary>Adds the text's lines after the module's last line.</summary>
        public void AddFromString(string String)
        {
            var text = String.Replace("\r\n", "\n").TrimEnd('\n');
            if (text.Length > 0)
                lines_.AddRange(text.Split('\n'));
        }

        public string get_Lines(int StartLine, int Count)
        {
            return string.Join("\r\n", lines_.Skip(StartLine - 1).Take(Count));
        }

        public void DeleteLines(int StartLine, int Count = 1)
        {
            lines_.RemoveRange(StartLine - 1, Count);
        }
    }
}
