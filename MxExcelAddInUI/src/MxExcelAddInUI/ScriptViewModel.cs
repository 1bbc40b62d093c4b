/*
 * Runs the Python script panel. The constructor builds an interpreter from the Python directory in
 * the general settings, creates the log and the load, save, run, stop and install commands, gives
 * the log to the interpreter's execute manager, and initializes the interpreter before building
 * the editor-open command on that manager. Bindings reach every command through an ICommand
 * property that creates a RelayCommand on first read and forwards to the matching command object.
 * initialize checks for the mxdex library, generates source from the current workspaces, writes it
 * to a .py file and prepares the editor launch with that file's path. The remaining methods add,
 * fill and remove VBA modules in VbaModules_.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MxExcelAddInUI
{
    public class ScriptViewModel : IView, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public PythonInterpreter Interpreter_ { get; set; }
        public string Source_ { get; set; }

        /// <summary>
        /// The library name that header imports and that initialize looks up in the interpreter.
        /// </summary>
        public readonly string LibName_ = "mxdex";

        private FileInfo sourceFile_;
        public FileInfo SourceFile_
        {
            get
            {
                return sourceFile_;
            }
            set
            {
                // FileInfo is compared by reference, so a new FileInfo for the same path still
                // raises PropertyChanged.
                if (sourceFile_ != value)
                {
                    sourceFile_ = value;
                    RaisePropertyChanged("SourceFile_");
                }
            }
        }

        public RunExecuteInfo EditorRunExecuteInfo_ { get; set; }

        public ScriptLogViewModel LogViewModel_ { get; set; }
        /// <summary>
        /// A plain auto-property: setting it raises no PropertyChanged, so bound controls see a new
        /// value only when they read it again.
        /// </summary>
        public bool IsRunnable_ { get; set; }


        public ObservableCollection<VbaModule> VbaModules_ { get; set; }

        #region VbaCommand

        public LoadScriptCommand LoadScriptCommand_ { get; set; }
        public RelayCommand _loadScriptCommand;
        public ICommand LoadScriptCommand
        {
            get
            {
                // Like the other command properties below, the RelayCommand is created on first
                // read and reused afterwards. It always calls whatever LoadScriptCommand_ holds at
                // the time it runs.
                if(_loadScriptCommand==null)
                {
                    _loadScriptCommand = new RelayCommand(param => LoadScriptCommand_.Execute(param),
                        param => LoadScriptCommand_.CanExecute(param));
                }
                return _loadScriptCommand;
            }
        }

        public SaveScriptCommand SaveScriptCommand_ { get; set; }
        public RelayCommand _saveScriptCommand;
        public ICommand SaveScriptCommand
        {
            get
            {
                if (_saveScriptCommand == null)
                {
                    _saveScriptCommand = new RelayCommand(param => SaveScriptCommand_.Execute(param),
                        param => SaveScriptCommand_.CanExecute(param));
                }
                return _saveScriptCommand;
            }
        }

        public RunScriptCommand RunScriptCommand_ { get; set; }
        public RelayCommand _runScriptCommand;
        public ICommand RunScriptCommand
        {
            get
            {
                if (_runScriptCommand == null)
                {
                    _runScriptCommand = new RelayCommand(param => RunScriptCommand_.Execute(param),
                        param => RunScriptCommand_.CanExecute(param));
                }
                return _runScriptCommand;
            }
        }

        public StopScriptCommand StopScriptCommand_ { get; set; }
        public RelayCommand _stopScriptCommand;
        public ICommand StopScriptCommand
        {
            get
            {
                if (_stopScriptCommand == null)
                {
                    _stopScriptCommand = new RelayCommand(param => StopScriptCommand_.Execute(param),
                        param => StopScriptCommand_.CanExecute(param));
                }
                return _stopScriptCommand;
            }
        }


        public InstallPythonLibCommand InstallPythonLibCommand_ { get; set; }
        public RelayCommand _installPythonLibCommand;
        public ICommand InstallPythonLibCommand
        {
            get
            {
                if (_installPythonLibCommand == null)
                {
                    _installPythonLibCommand = new RelayCommand(param => InstallPythonLibCommand_.Execute(param),
                        param => InstallPythonLibCommand_.CanExecute(param));
                }
                return _installPythonLibCommand;
            }
        }

        #endregion

        public RunExecuteCommand EditorOpenCommand_ { get; set; }
        public RelayCommand _editorOpenCommand;
        public ICommand EditorOpenCommand
        {
            get
            {
                if (_editorOpenCommand == null)
                {
                    _editorOpenCommand = new RelayCommand(param => EditorOpenCommand_.Execute(param),
                        param => EditorOpenCommand_.CanExecute(param));
                }
                return _editorOpenCommand;
            }
        }

        public ScriptViewModel()
        {
            // Reads ThisAddIn.MxSettingViewModel_, so the settings must exist before a
            // ScriptViewModel is created.
            Interpreter_ = new PythonInterpreter(ThisAddIn.MxSettingViewModel_.GeneralOptionCategory_.PythonDirectory_);
            VbaModules_ = new ObservableCollection<VbaModule>();

            // command
            LogViewModel_ = new ScriptLogViewModel();
            LoadScriptCommand_ = new LoadScriptCommand(this);
            SaveScriptCommand_ = new SaveScriptCommand(this);
            RunScriptCommand_ = new RunScriptCommand(this);
            StopScriptCommand_ = new StopScriptCommand(this);
            // The install command works on the interpreter itself, unlike the four commands above,
            // which receive this view model.
            InstallPythonLibCommand_ = new InstallPythonLibCommand(Interpreter_);

            // The log is handed over before initialize, so the execute manager already has it when
            // the interpreter starts.
            Interpreter_.ExecuteManager_.LogViewModel_ = LogViewModel_;

            Interpreter_.initialize();

            // Built after initialize, on the execute manager as it stands by then.
            EditorOpenCommand_ = new RunExecuteCommand(Interpreter_.ExecuteManager_);
        }

        public string header()
        {
            StringBuilder sb = new StringBuilder();
            // The result is two lines: the coding declaration and "import mxdex".
            sb.AppendLine("# -*- coding: utf-8 -*-");
            sb.AppendLine("import " + LibName_);
            return sb.ToString();
        }

        public string result_to_sheet()
        {
            // Returns fixed template text; nothing in this method reads the workspaces.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("res1 = var1");
            sb.AppendLine("res2 = var2");
            sb.AppendLine("res_list = [var1, var2]");
            sb.AppendLine("target_cells = [$a$1, $b$2]");
            sb.AppendLine("mxdex.sheet_print(res_list)");
            return sb.ToString();
        }

        public string result_to_ws()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("res1 = var1");
            sb.AppendLine("res2 = var2");
            sb.AppendLine("res_list = [var1, var2]");
            sb.AppendLine("mxdex.add_variables(res_list)");
            return sb.ToString();
        }

        /// <summary>
        /// python 스크립트를 생성한다.
        /// </summary>
        public void generate_source(bool isDataHardcoding)
        {
            LogViewModel_.addOutput("workspaces : " + ThisAddIn.MxVariableViewModel_.WorkspaceVMList_.Count.ToString());

            StringBuilder sb = new StringBuilder();
            // header already ends in a newline, so AppendLine adds a blank line after it.
            sb.AppendLine(header());

            // Each workspace adds a comment line with its name, its constructor line, one line per
            // variable, and then a blank line.
            foreach (var ws in ThisAddIn.MxVariableViewModel_.WorkspaceVMList_)
            {
                sb.AppendLine("# " + ws.MetaData_.Name_);
                // The workspace's Key_ names the Python object, as each variable line reaches it by
                // its WorkspaceKey_; the name goes inside single quotes. Example: key "ws1" and
                // name "sales" give ws1 = mxdex.Workspace('sales') # followed by its description.
                sb.AppendLine(ws.MetaData_.Key_ + " = mxdex.Workspace(" +
                    "'" + ws.MetaData_.Name_ + "') " + 
                    "# " + ws.MetaData_.Description_);

                foreach (var vi in ws.VariableItems_)
                {
                    sb.AppendLine(get_variable_source(vi, isDataHardcoding));
                }
                sb.AppendLine();
            }

            // Source_ is replaced whole on every call, not appended to.
            Source_ = sb.ToString();
            LogViewModel_.addOutput("source generated.");
        }

        /// <summary>
        /// python 스크립트의 variable_item 소스를 생성한다.
        /// </summary>
        private string get_variable_source(VariableItem vi, bool isDataHardcoding)
        {
            // An image variable becomes only a placeholder comment line.
            if(vi.MetaData_.Type_ == VariableItem._Type.Image)
            {
                return "# this is image";
            }

            var mi = vi.MetaData_;

            // For example, WorkspaceKey_ "ws1" and Name_ "x" give print(type(ws1.x)), followed by
            // the shapes, summary and description as comments.
            string var_str = "print(type(" + mi.WorkspaceKey_ + "." + mi.Name_ + "))";

            var_str += " # " + mi.Shapes_ + " # " + mi.SummaryData_ + " # " + mi.Description_;

            return var_str;
        }


        public Control view()
        {
            ScriptView scriptView = new ScriptView();
            scriptView.setViewModel(this);

            return scriptView;
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void initialize()
        {
            // mxdex 라이브러리가 설치되었는지 체크한다.
            IsRunnable_ = Interpreter_.IsInstalled_ & (Interpreter_.get_library(LibName_) != null);

            // false is passed as isDataHardcoding when the source is first generated.
            generate_source(false);

            // *.py 파일을 생성한다. 
            var temp_path = Path.Combine(ThisAddIn.MxSettingViewModel_.GeneralOptionCategory_.SourceDirectory_, FileUtil.GetTempFileNameWithPath(Path.Combine(SystemVariables.ApplicationDirectory_, "source", "py"), "py"));

            // SourceFile_ is set before the write. WriteAllText creates the file, or overwrites it
            // if it exists, with the generated source.
            SourceFile_ = new FileInfo(temp_path);
            File.WriteAllText(temp_path, Source_);

            // The editor receives the path of the file just written as its argument, quoted.
            EditorRunExecuteInfo_ = new RunExecuteInfo() {
                ProgramFilePath_ = ThisAddIn.MxSettingViewModel_.GeneralOptionCategory_.PythonEditorFile_,
                Args_ = "\"" + temp_path + "\""
            };

            // Whether the editor command can run is decided once, here. A later change to the
            // editor setting has no effect until initialize runs again.
            EditorOpenCommand_.IsExecutable_ = EditorRunExecuteInfo_.isRunnable();
        }

        /// <summary>
        /// module 을 추가한다.
        /// </summary>
        public void addModule()
        {
            // 같은 이름이 있는지 체크
            var moduleNames = VbaModules_.Select(nm => nm.Name_);
            // NewName builds a name from "MxModule" that the current module names should not
            // already use.
            var name = NameDuplicationCheck.NewName(moduleNames, "MxModule");
            
            var newModule = new VbaModule { Name_ = name };
            // Adding to the observable collection notifies any list bound to VbaModules_.
            VbaModules_.Add(newModule);
        }

        /// <summary>
        /// module 에 script 을 저장한다.
        /// </summary>
        /// <param name="module"></param>
        /// <param name="script"></param>
        public void saveToModule(VbaModule module, string script)
        {
            // The module stores the script itself; this method only passes it on.
            module.set_pyscript(script);
        }

        /// <summary>
        /// module 을 삭제한다.
        /// </summary>
        public void removeModule(VbaModule module)
        {
            // The module removes itself first. If that throws, it is never taken out of
            // VbaModules_ and stays listed.
            module.remove_this_module();

            // VbaModules_ 에서 삭제한다.
            VbaModules_.Remove(module);
        }
    }
}
