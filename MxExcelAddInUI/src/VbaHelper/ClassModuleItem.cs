/*
 * Represents a class component stored as a .cls file. It keeps the code unchanged and derives the
 * line count from a Visual Basic syntax tree.
 */
using MxExcelAddInUI;
using Microsoft.CodeAnalysis.VisualBasic;

namespace VbaHelper
{
    public class ClassModuleItem : ComponentItem
    {
        public ClassModuleItem(string name, SourceItem souceItem) : base(name, souceItem)
        {
            image_ = DataUtil.BitmapConvert(MxExcelAddInUI.Properties.Resources.classmod_16x);
        }

        public override string Type_
        {
            get
            {
                return "Class";
            }
        }

        public override string FileName_
        {
            get
            {
                return Name_ + ".cls";
            }
        }

        /// <summary>
        /// Line_ is the zero-based end line of the tree plus one, so three lines with no trailing
        /// newline give 3. Attribute lines are kept here.
        /// </summary>
        public override void parsing_code(string code)
        {
            CodeContext_ = code;
            var tree = VisualBasicSyntaxTree.ParseText(code);

            Line_ = tree.GetLineSpan(tree.GetRoot().Span).EndLinePosition.Line + 1;

            PackageInfo_ = new PackageInfo() { Name_ = "local", Version_ = new System.Version("0.0.1") };
            ComponentInfo_ = new ComponentInfo(Name_, ComponentInfo.CLASS_TYPE_STR, PackageInfo_) { Name_ = Name_  };

        }
        /// <summary>
        /// The copy is built by reparsing the stored code, so it gets its own package and component
        /// info.
        /// </summary>
        public override ComponentItem Clone()
        {
            var ret = new ClassModuleItem(Name_, SourceItem_);
            ret.parsing_code(CodeContext_);
            return ret;
        }

    }
}
