/*
 * Holds all settings and keeps them in settings.json under the application's settings folder.
 * initialize loads the file and then lists the General and Data categories for the dialog. view
 * builds an MxSettingView around this instance. save serializes this instance, so only the fields
 * not marked JsonIgnore are written: the three category objects. load deserializes a temporary
 * instance and adopts its categories. Failures in load or save are written to
 * ThisAddIn.LogViewModel_ rather than thrown.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Controls;

namespace MxExcelAddInUI
{
    public class MxSettingViewModel : IView, INotifyPropertyChanged
    {
        #region class SettingJson

        /// <summary>
        /// Keeps the last JSON text read or written so load and save share one buffer.
        /// </summary>
        public class SettingJson
        {
            public SettingJson()
            {

            }
            public String JsonStr_ { get; set; }
        }
        #endregion

        // -- reference to owner window.
        [JsonIgnore]
        public static System.Windows.Window OwnerWindow_;

        [JsonIgnore]
        public SettingJson SettingJson_ { get; set; }
        [JsonIgnore]
        public List<OptionCategory> OptionCategoryList_ { get; set; }
        [JsonIgnore]
        public String SettingJsonFileName_ = "settings.json";
        [JsonIgnore]
        public String SettingDirectory_ = Path.Combine(SystemVariables.ApplicationDirectory_, "settings");

        /// <summary>
        /// These three fields are the persisted settings, and load replaces the instances, so keep
        /// no stale references to them.
        /// </summary>
        public GeneralOptionCategory GeneralOptionCategory_ = new GeneralOptionCategory();
        public DataOptionCategory DataOptionCategory_ = new DataOptionCategory();
        public GitOptionCategory GitOptionCategory_ = new GitOptionCategory();

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if( PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public MxSettingViewModel()
        {
            SettingJson_ = new SettingJson();
            SettingJson_.JsonStr_ = "";
            OptionCategoryList_ = new List<OptionCategory>();
        }
        // -- Interface Implementation --
        public void initialize()
        {
            OptionCategoryList_.Clear();

            load();

            OptionCategoryList_.Add(GeneralOptionCategory_);
            OptionCategoryList_.Add(DataOptionCategory_);
        }

        /// <summary>
        /// initialize runs before setViewModel so the view subscribes to the freshly loaded General
        /// category.
        /// </summary>
        public Control view()
        {
            var widget = new MxSettingView();
            initialize();
            widget.setViewModel(this);
            return widget;
        }

        /// <summary>
        /// Writes settings.json; false when that fails (the error is logged).
        /// </summary>
        public bool save()
        {
            try
            {
                if (Directory.Exists(SettingDirectory_) == false)
                {
                    Directory.CreateDirectory(SettingDirectory_);
                }
                // Serializes the whole view model, and the JsonIgnore marks keep the list, paths
                // and buffer out of the file.
                SettingJson_.JsonStr_ = JsonConvert.SerializeObject(this);
                File.WriteAllText(System.IO.Path.Combine(SettingDirectory_, SettingJsonFileName_), SettingJson_.JsonStr_);
                // Raised on this view model, not on the category, so listeners of this object
                // learn that saving finished.
                RaisePropertyChanged("RepositoryDirectory_");
                return true;
            }
            catch (Exception ex)
            {
                ThisAddIn.LogViewModel_.addOutput("setting file save fail : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Without a file, the buffer keeps its previous text, so a failed parse logs the error and
        /// leaves the current categories in place.
        /// </summary>
        public void load()
        {
            try
            {
                var file = System.IO.Path.Combine(SettingDirectory_, SettingJsonFileName_);
                if (File.Exists(file))
                {
                    SettingJson_.JsonStr_ = File.ReadAllText(file);
                }
                JObject jo = JObject.Parse(SettingJson_.JsonStr_);

                // Deserializing constructs a whole new view model, whose field initializers supply
                // default categories for any that the JSON lacks.
                MxSettingViewModel vm = JsonConvert.DeserializeObject<MxSettingViewModel>(SettingJson_.JsonStr_);
                // All three categories are taken from the file, the Git category's URLs too.
                GeneralOptionCategory_ = vm.GeneralOptionCategory_;
                DataOptionCategory_ = vm.DataOptionCategory_;
                GitOptionCategory_ = vm.GitOptionCategory_;
            }
            catch(Exception)
            {
                ThisAddIn.LogViewModel_.addOutput("settings.json file load error.");
            }
        }
    }
}
