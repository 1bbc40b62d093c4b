/*
 * Represents a standard module stored as a .bas file, keeping only its code lines. Parsing strips
 * Attribute lines and trailing line breaks, then counts lines with a Visual Basic syntax tree.
 */
using System;
using System.IO;
using System.Text;
using MxExcelAddInUI;
using Microsoft.Office.Interop.Excel;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows.Controls;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using Microsoft.CodeAnalysis.VisualBasic.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace VbaHelper
{
    public class ModuleItem : ComponentItem
    {
        public ModuleItem(string name, SourceItem souceItem) : base(name, souceItem)
        {
            image_ = DataUtil.BitmapConvert(MxExcelAddInUI.Properties.Resources.module_16x);
        }

        /// <summary>
        /// Lines beginning with "Attribute " (case-sensitive, including the space) are dropped, and
        /// the rest are rejoined with Environment.NewLine. For example, "Attribute X = 1\r\nSub
        /// A()\r\nEnd Sub\r\n" becomes "Sub A()\r\nEnd Sub".
        /// </summary>
        public override void parsing_code(string code)
        {
            // remove "Attribute ..."
            var stringReader = new StringReader(code.TrimEnd(new char[] { '\r', '\n' }));
            var builder = new StringBuilder();
            var line = stringReader.ReadLine();
            while (line != null)
            {
                if (!line.StartsWith("Attribute "))
                {
                    builder.AppendLine(line);
                }
                line = stringReader.ReadLine();
            }

            // The second trim removes the line break AppendLine left after the last kept line, so
            // CodeContext_ never ends in a line break.
            CodeContext_ = builder.ToString().TrimEnd(new char[] { '\r', '\n' });

            var tree = VisualBasicSyntaxTree.ParseText(CodeContext_);
            // Get the root CompilationUnitSyntax.
            var compilationUnitSyntax = tree.GetCompilationUnitRoot();
            // Get the functions and procedures
            foreach (var statement in compilationUnitSyntax.Members)
            {
                System.Console.WriteLine($"\t{statement.GetText()}");
            }

            // The end line index plus one gives 2 for the example above.
            Line_ = tree.GetLineSpan(tree.GetRoot().Span).EndLinePosition.Line + 1;
        }

        /// <summary>
        /// Function行数
        /// </summary>
        public int FunctionNum_ { get; set; }

        /// <summary>
        /// Sub行数
        /// </summary>
        public int SubProcedureNum_ { get; set; }

        /// <summary>
        /// グローバル変数行数
        /// </summary>
        public int GlobalVariables_ { get; set; }

        public override string FileName_
        {
            get
            {
                return Name_ + ".bas";
            }
        }

        public override string Type_
        {
            get
            {
                return "Module";
            }
        }

        /// <summary>
        /// Reparsing code that is already stripped leaves it unchanged, so the copy's CodeContext_
        /// equals this one's.
        /// </summary>
        public override ComponentItem Clone()
        {
            var ret = new ModuleItem(Name_, SourceItem_);
            ret.parsing_code(CodeContext_);
            return ret;
        }

        public class Statement
        {
            public Statement()
            {
            }
        }

        public class Function : Statement
        {
            public Function()
            {
            }
        }
    }
}
