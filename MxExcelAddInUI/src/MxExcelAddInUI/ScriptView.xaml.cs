using System.Windows;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    /// <summary>
    /// The script pane: the source, the six commands, the VBA modules that keep scripts, and the log.
    /// </summary>
    public partial class ScriptView : UserControl, ISetViewModel<ScriptViewModel>, IWindowHosting
    {
        public double width() { return 900; }
        public double height() { return 650; }
        public ResizeMode resizeModel() { return ResizeMode.CanResizeWithGrip; }

        public ScriptViewModel ViewModel_ { get; set; }

        public ScriptView()
        {
            InitializeComponent();
        }

        public void setViewModel(ScriptViewModel vm)
        {
            ViewModel_ = vm;
            mainGrid_.DataContext = ViewModel_;
            // LibName_ is a field, which a binding cannot reach.
            installBtn_.CommandParameter = vm.LibName_;
            // Source_ raises no change of its own; a loaded script changes SourceFile_ after it.
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "SourceFile_")
                    sourceTb_.Text = vm.Source_;
            };
        }

        private void AddModuleButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel_.addModule();
        }

        private void SaveModuleButton_Click(object sender, RoutedEventArgs e)
        {
            var module = modulesLb_.SelectedItem as VbaModule;
            if (module != null)
                ViewModel_.saveToModule(module, ViewModel_.Source_);
        }

        private void RemoveModuleButton_Click(object sender, RoutedEventArgs e)
        {
            var module = modulesLb_.SelectedItem as VbaModule;
            if (module != null)
                ViewModel_.removeModule(module);
        }
    }
}
