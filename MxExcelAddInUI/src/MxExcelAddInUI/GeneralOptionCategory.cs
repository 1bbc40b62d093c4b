/*
 * Holds the general settings: the repository, log, export and source directories, the Python
 * directory and editor file, and a startup flag. The constructor fills in defaults. The repository
 * goes under the user's roaming application data folder, the export, log and source directories go
 * under the application directory, and both Python entries are set to the literal "None". The
 * directory browser command is offered to bindings through a RelayCommand built on first use.
 * JsonIgnore keeps the command members out of Newtonsoft.Json serialization.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace MxExcelAddInUI
{
    /// <summary>
    /// 일반 설정.
    /// </summary>
    public class GeneralOptionCategory : OptionCategory
    {
        public string RepositoryDirectory_ { get; set; }     // 기본 저장 경로
        public string LogDirectory_ { get; set; }   // 기본 로그 경로
        public string ExportDirectory_ { get; set; }   // 기본 Export 경로
        public string SourceDirectory_ { get; set; }

        public string PythonDirectory_ { get; set; }

        public string PythonEditorFile_ { get; set; }   // Edit Button 에서 불러오기 

        /// <summary>
        /// The attribute is on the backing field. The public property below has none, so
        /// Newtonsoft.Json still serializes the flag through it.
        /// </summary>
        [JsonIgnore]
        private bool isWsLoadIntializeStartup_;        // excel response excution

        public bool IsWsLoadIntializeStartup_
        {
            get
            {
                return isWsLoadIntializeStartup_;
            }
            set
            {
                // PropertyChanged is raised only when the flag really changes.
                if (isWsLoadIntializeStartup_ != value)
                {
                    isWsLoadIntializeStartup_ = value;
                    RaisePropertyChanged("IsWsLoadIntializeStartup_");
                }
            }
        }

        [JsonIgnore]
        public RelayCommand _directoryBrowserCommand;

        [JsonIgnore]
        public DirectoryBrowserCommand DirectoryBrowserCommand_ { get; set; }
        [JsonIgnore]
        public ICommand DirectoryBrowserCommand
        {
            get
            {
                // Built once on first read and reused afterwards. Each run forwards to whatever
                // DirectoryBrowserCommand_ holds at that moment, so replacing that property later
                // still takes effect.
                if (_directoryBrowserCommand == null)
                {
                    _directoryBrowserCommand = new RelayCommand(param => DirectoryBrowserCommand_.Execute(param),
                        param => DirectoryBrowserCommand_.CanExecute(param));
                }
                return _directoryBrowserCommand;
            }
        }


        public GeneralOptionCategory()
        {
            Name_ = "General";

            // Setting the field directly raises no notification during construction.
            isWsLoadIntializeStartup_ = false;

            // Path.Combine gives ApplicationData\CompanyName_\AppName_\Repository, using the
            // values of SystemVariables.
            RepositoryDirectory_ = System.IO.Path.Combine(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                SystemVariables.CompanyName_, SystemVariables.AppName_, "Repository");

            ExportDirectory_ = SystemVariables.ApplicationDirectory_ + @"\export";
            LogDirectory_ = SystemVariables.ApplicationDirectory_ + @"\logs";
            SourceDirectory_ = SystemVariables.ApplicationDirectory_ + @"\source";

            // "None" is a real string, not null. ScriptViewModel passes PythonDirectory_ to its
            // interpreter and uses PythonEditorFile_ as the program to launch the editor.
            PythonDirectory_ = "None";
            PythonEditorFile_ = "None";
            
            DirectoryBrowserCommand_ = new DirectoryBrowserCommand();
        }

        public override System.Windows.Controls.Control view()
        {
            GeneralOptionCategoryView view = new GeneralOptionCategoryView();
            view.setViewModel(this);

            return view;
        }

        public override void save()
        { }

        public override void load()
        { }

        /// <summary>
        /// The directory and file properties are plain auto-properties that never notify. Callers
        /// use this to raise PropertyChanged after changing one of them.
        /// </summary>
        public void raise_event(string name)
        {
            RaisePropertyChanged(name);
        }
    }
}
