/*
 * Abstract base for a code component item that a workbook source holds. The name and owning
 * SourceItem are fixed at construction, and subclasses supply code parsing, cloning, type and file
 * name. Of its properties, only Line_ raises PropertyChanged.
 */
using System.ComponentModel;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;


namespace VbaHelper
{
    public abstract class ComponentItem: INotifyPropertyChanged
    {
        
        protected BitmapImage image_ = null;
        private int line_;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public ComponentInfo ComponentInfo_ { get; set; }
        public PackageInfo PackageInfo_ { get; set; }

        public ComponentItem(string name, SourceItem souceItem)
        {
            this.Name_ = name;
            this.SourceItem_ = souceItem;
        }
        

        public abstract void parsing_code(string code);
        public abstract ComponentItem Clone();
        /// <summary>
        /// Setting a different image stores it without raising PropertyChanged, so bound views do
        /// not see the change on their own.
        /// </summary>
        public BitmapImage Image_
        {
            get { return this.image_; }
            set { if(this.image_ != value) { this.image_ = value;} }
        }
        public string Name_ { get; protected set; } = null;
        public string WorkbookName_ { get; set; } = null;
        public int Line_
        {
            get { return line_; }
            // Notifies only when the value differs, so assigning the current line number again
            // raises nothing.
            set { if (value != line_) { line_ = value; RaisePropertyChanged(); } }
        }
        public string CodeContext_ { get; protected set; } = null;
        public abstract string Type_ { get;}
        public abstract string FileName_ { get;}
        /// <summary>
        /// Read-only after construction; the constructor's souceItem argument is its only source.
        /// </summary>
        public SourceItem SourceItem_ { get; }
        public int ItemNum_ { get; set; }
        public string Description_ { get; set; } = null;

    }
}
