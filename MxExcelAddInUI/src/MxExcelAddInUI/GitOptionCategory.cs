/*
 * Holds the git settings: a list of URLs and a local repository path. The constructor creates the
 * application directory and the default repository directory if either is missing, then sets
 * repo_path to the default repository directory. view returns a new GitOptionCategoryView without
 * passing this instance to it.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace MxExcelAddInUI
{
    public class GitOptionCategory : OptionCategory
    {
        public List<string> urls { get; set; } = new List<string>();

        public GitOptionCategory()
        {


            if (!Directory.Exists(SystemVariables.ApplicationDirectory_))
            {
                Directory.CreateDirectory(SystemVariables.ApplicationDirectory_);
            }

            if (!Directory.Exists(SystemVariables.DefaultGitRepoPath_))
            {
                Directory.CreateDirectory(SystemVariables.DefaultGitRepoPath_);
            }

            repo_path = SystemVariables.DefaultGitRepoPath_;
        }

        public string repo_path { get; set; }
        
        public override System.Windows.Controls.Control view()
        {
            return new GitOptionCategoryView();
        }

        public override void save()
        {
        }

        public override void load()
        {
        }
    }
}
