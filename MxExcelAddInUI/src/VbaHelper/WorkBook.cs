using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Vbe.Interop;
using MxExcelAddInUI;

namespace VbaHelper
{
    /// <summary>
    /// The active workbook's VBA project as a SourceItem, the way GitLocalSourceItem is the git
    /// repository's: its standard and class modules, each parsed from its code.
    /// </summary>
    public class WorkBook : SourceItem
    {
        VBProject Project_
        {
            get { return Globals.ThisAddIn.Application.ActiveWorkbook.VBProject; }
        }

        public WorkBook()
        {
            Name_ = "WorkBook";
        }

        /// <summary>Lists the project's standard modules and class modules.</summary>
        public override void load()
        {
            ComponentItems_.Clear();
            foreach (VBComponent component in Project_.VBComponents)
            {
                ComponentItem item = new_item(component);
                if (item != null)
                {
                    ComponentItems_.Add(item);
                }
            }
        }

        /// <summary>
        /// Adds a component of that type ("class" a class module, anything else a standard module)
        /// with that code to the project and to ComponentItems_.
        /// </summary>
        public ComponentItem add_component_from_code(string name, string type, string code)
        {
            var component = Project_.VBComponents.Add(type == ComponentInfo.CLASS_TYPE_STR
                ? vbext_ComponentType.vbext_ct_ClassModule : vbext_ComponentType.vbext_ct_StdModule);
            component.Name = name;
            write_code(component, code);
            var item = new_item(component);
            ComponentItems_.Add(item);
            return item;
        }

        /// <summary>Removes the component of that name from the project, when it holds one.</summary>
        public void remove_component(string name)
        {
            var component = find_component(name);
            if (component != null)
            {
                Project_.VBComponents.Remove(component);
            }
            var item = ComponentItems_.FirstOrDefault(x => x.Name_ == name);
            if (item != null)
            {
                ComponentItems_.Remove(item);
            }
        }

        /// <summary>
        /// Add (a taken name throws) and Overwrite (adds when missing) return the workbook's item;
        /// Remove and any other action return null.
        /// </summary>
        public override ComponentItem action_to_component(ComponentItem componentItem, ActionComponent actionComponent)
        {
            var type = componentItem is ClassModuleItem ? ComponentInfo.CLASS_TYPE_STR : ComponentInfo.MODULE_TYPE_STR;
            switch (actionComponent)
            {
                case ActionComponent.Add:
                    if (find_component(componentItem.Name_) != null)
                    {
                        throw new Exception("Module Name is duplicated");
                    }
                    return add_component_from_code(componentItem.Name_, type, componentItem.CodeContext_);
                case ActionComponent.Overwrite:
                    var component = find_component(componentItem.Name_);
                    if (component == null)
                    {
                        // drops an item whose component is gone from the project
                        remove_component(componentItem.Name_);
                        return add_component_from_code(componentItem.Name_, type, componentItem.CodeContext_);
                    }
                    write_code(component, componentItem.CodeContext_);
                    var exist = ComponentItems_.FirstOrDefault(x => x.Name_ == componentItem.Name_);
                    if (exist == null)
                    {
                        exist = new_item(component);
                        ComponentItems_.Add(exist);
                    }
                    else
                    {
                        exist.parsing_code(code_of(component));
                    }
                    return exist;
                case ActionComponent.Remove:
                    remove_component(componentItem.Name_);
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>A workbook has no branches or commits: nothing to check out.</summary>
        public override void check_out(BranchItem branchItem, CommitItem commitItem)
        {
        }

        VBComponent find_component(string name)
        {
            return Project_.VBComponents.Cast<VBComponent>().FirstOrDefault(c => c.Name == name);
        }

        /// <summary>A ModuleItem or ClassModuleItem parsed from the component's code; null for other components.</summary>
        ComponentItem new_item(VBComponent component)
        {
            ComponentItem item;
            if (component.Type == vbext_ComponentType.vbext_ct_StdModule)
                item = new ModuleItem(component.Name, this);
            else if (component.Type == vbext_ComponentType.vbext_ct_ClassModule)
                item = new ClassModuleItem(component.Name, this);
            else
                return null;
            item.parsing_code(code_of(component));
            return item;
        }

        static string code_of(VBComponent component)
        {
            var codeModule = component.CodeModule;
            return codeModule.CountOfLines == 0 ? "" : codeModule.get_Lines(1, codeModule.CountOfLines);
        }

        /// <summary>
        /// Replaces the component's code. The header of an exported file (the VERSION ... END block
        /// of a class and the Attribute lines) is left out, since a code module does not hold it.
        /// </summary>
        static void write_code(VBComponent component, string code)
        {
            var codeModule = component.CodeModule;
            if (codeModule.CountOfLines > 0)
            {
                codeModule.DeleteLines(1, codeModule.CountOfLines);
            }
            var body = new StringBuilder();
            var reader = new StringReader(code);
            var inHeader = code.StartsWith("VERSION ");
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                if (inHeader)
                {
                    inHeader = line != "END";
                }
                else if (!line.StartsWith("Attribute "))
                {
                    body.AppendLine(line);
                }
            }
            codeModule.AddFromString(body.ToString());
        }
    }
}
