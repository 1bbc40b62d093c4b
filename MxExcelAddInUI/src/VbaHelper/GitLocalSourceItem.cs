/*
 * Binds a local Git working folder to the add-in. load opens or creates the repository, builds
 * BranchItem and CommitItem lists with HEAD flags, and reads the components folder into
 * ComponentItems_. Component actions keep that list and the .bas and .cls files under
 * ComponentPath_ in step. Commit, checkout and pull go through GitHelper.RepoHelper first, and
 * only then are the flags and current items updated to match. pull_from_remote clears the branch
 * list and current items before calling load again, because load only appends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MxExcelAddInUI;
using System.Windows.Controls;

namespace VbaHelper
{
    /// <summary>
    /// for localhost
    /// </summary>
    public class GitLocalSourceItem : SourceItem
    {
        #region Repository management

        /// <summary>
        /// Null until load runs; after that it holds the checked-out commit or a "(no commit)"
        /// placeholder. Both current-item setters notify only when a different object is assigned.
        /// </summary>
        CommitItem currentCommitItem_ = null;
        /// <summary>CurrentCommitItem property</summary>
        public CommitItem CurrentCommitItem_
        {
            get
            {
                return this.currentCommitItem_;
            }

            set
            {
                if (value != this.currentCommitItem_)
                {
                    this.currentCommitItem_ = value;
                    RaisePropertyChanged("CurrentCommitItem_");
                }
            }
        }

        BranchItem currentBranchItem_ = null;
        /// <summary>CurrentBranchItem property</summary>
        public BranchItem CurrentBranchItem_
        {
            get
            {
                return this.currentBranchItem_;
            }

            set
            {
                if (value != this.currentBranchItem_)
                {
                    this.currentBranchItem_ = value;
                    RaisePropertyChanged("CurrentBranchItem_");
                }
            }
        }


        /// <summary>
        /// Only stores the folder path; nothing on disk is touched until load is called.
        /// </summary>
        public GitLocalSourceItem(string path)
        {
            Path_ = path;
        }

        /// <summary>
        /// Every exception inside, including the one raised for a missing folder, is caught at the
        /// end and logged. So load never throws to its caller, and it can leave the lists partly
        /// filled.
        /// </summary>
        public override void load()
        {
            ThisAddIn.LogViewModel_.addOutput("repository try to load -> " + Path_ );

            try
            {
                if (System.IO.Directory.Exists(Path_) == false)
                {
                    var error = "repository does not exist - " + Path_;
                    System.Windows.MessageBox.Show(error);
                    ThisAddIn.LogViewModel_.addOutput(error);
                    // The message box and log come first. This throw only skips the rest of load,
                    // and the catch below logs it a second time.
                    throw new Exception(error);
                }

                // second step - if repository is not exist , then auto make it
                if(GitHelper.RepoHelper.is_init(Path_) == false)
                {
                    // A failed init is logged inside repository_init and not rethrown, so load
                    // goes on to read the branch.
                    repository_init(Path_);
                }

                // OK. repository exist , so load all information
                var current_branch = GitHelper.RepoHelper.current_branch(Path_);
                var current_commit = GitHelper.RepoHelper.current_commit(Path_);

                // if current branch is "no brach" -> do check out -> then make it.
                if ( current_branch == "(no branch)" )
                {
                    GitHelper.RepoHelper.check_out_to_branch(Path_, "master");
                    current_branch = GitHelper.RepoHelper.current_branch(Path_);
                    current_commit = GitHelper.RepoHelper.current_commit(Path_);
                }

                // Branches are appended to BranchItems_ without clearing it first, so a second
                // load without clearing lists each branch twice.
                foreach (var branch in GitHelper.RepoHelper.branch_list(Path_))
                {
                    var branchItem = new BranchItem(branch);

                    var commitLogItem = GitHelper.RepoHelper.commitlog_list(Path_, branch);
                    foreach (var commitLog in commitLogItem)
                    {
                        var commitID = commitLog.id;
                        var commitMsg = commitLog.message;
                        var commitTime = commitLog.commit_time;
                        var commitItem = new CommitItem(branchItem, commitID, commitMsg, commitTime);
                        branchItem.CommitItems_.Add(commitItem);

                        // Only the commit whose ID matches on the current branch gets the flags.
                        // The same ID in another branch's log stays unflagged.
                        if (current_branch == branch && current_commit == commitID)
                        {
                            commitItem.IsHEAD_ = true;
                            branchItem.IsHEAD_ = true;
                            CurrentBranchItem_ = branchItem;
                            CurrentCommitItem_ = commitItem;
                        }


                    }

                    BranchItems_.Add(branchItem);
                }


                // No commit matched, so a placeholder branch and commit become current. They are
                // not added to BranchItems_.
                if(CurrentBranchItem_ == null)
                {
                    CurrentBranchItem_ = new BranchItem( "(no branch)" );
                    CurrentCommitItem_ = new CommitItem( CurrentBranchItem_ , "(no commit)", "", System.DateTime.Now );
                }

                // load all components - only now branch !!
                components_load();

                ThisAddIn.LogViewModel_.addOutput("repository load complete...");

            }
            catch (Exception e)
            {
                ThisAddIn.LogViewModel_.addOutput("repository load error -> " + e.Message );
            }

        }

        #endregion Repository management

        #region Component management

        /// <summary>
        /// Rebuilds ComponentItems_ from the files in the components folder, creating the folder if
        /// it is absent.
        /// </summary>
        public void components_load()
        {
            ThisAddIn.LogViewModel_.addOutput("components in repository load...");


            ComponentItems_.Clear();
            var componentsDir = System.IO.Path.Combine(Path_, COMPONENTS_DIR);
            if(System.IO.Directory.Exists(componentsDir) == false)
            {
                System.IO.Directory.CreateDirectory(componentsDir);
            }

            var dir = new DirectoryInfo(componentsDir);
            // Files are read in name order, and only the exact extensions ".bas" and ".cls" are
            // taken. For example, "Util.BAS" and "notes.txt" are skipped, and "Module1.bas"
            // becomes a ModuleItem named Module1.
            foreach (var file in dir.GetFiles().OrderBy(x=>x.Name) )
            {
                ThisAddIn.LogViewModel_.addOutput(file.FullName);
                var text = System.IO.File.ReadAllText( file.FullName );
                var moduleName = System.IO.Path.GetFileNameWithoutExtension( file.Name );
                if( file.Extension == ".bas" )
                {
                    var module = new ModuleItem( moduleName, this );
                    module.parsing_code(text);
                    ComponentItems_.Add(module);
                }
                else if( file.Extension == ".cls" )
                {
                    var classModule = new ClassModuleItem( moduleName, this );
                    classModule.parsing_code(text);
                    ComponentItems_.Add(classModule);
                }
            }

            ThisAddIn.LogViewModel_.addOutput("components in repository load complete...");

        }



        /// <summary>
        /// Add and Overwrite return the item now held in the list. Remove returns null after
        /// removing, and Append or any other value returns null without changing anything.
        /// </summary>
        public override ComponentItem action_to_component(ComponentItem componentItem, ActionComponent actionComponent)
        {
            try
            {
                switch (actionComponent)
                {
                    case ActionComponent.Add:
                        return add_component(componentItem);
                    case ActionComponent.Overwrite:
                        return overwrite_component(componentItem);
                    case ActionComponent.Remove:
                        remove_component(componentItem);
                        break;
                    default:{ return null; } 
                }

                return null;
            }
            catch(System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Throws when the name is already listed. Otherwise it stores a clone, not the caller's
        /// object, and writes that clone's file.
        /// </summary>
        ComponentItem add_component(ComponentItem componentItem)
        {
            try
            {

                // 重複チェック
                var exist = ComponentItems_.FirstOrDefault( x => x.Name_ == componentItem.Name_ );
                if( exist != null )
                {
                    throw new System.Exception("Module Name is duplicated");
                }

                // ローカルはそのまま
                var clone = componentItem.Clone(); 
                ComponentItems_.Add(clone);

                if( System.IO.Directory.Exists(ComponentPath_) == false )
                {
                    System.IO.Directory.CreateDirectory(ComponentPath_);
                }

                // One newline is added when the code lacks one. Module code is stored with its
                // trailing line breaks trimmed, so a module file ends with exactly one.
                var endNewLine = "";
                if(clone.CodeContext_.EndsWith(Environment.NewLine) == false)
                {
                    endNewLine = Environment.NewLine;
                }

                File.WriteAllText(System.IO.Path.Combine(ComponentPath_, clone.FileName_), clone.CodeContext_ + endNewLine);

                // The name lookup finds the clone added above, so callers get the stored copy.
                var result = ComponentItems_.FirstOrDefault( x => x.Name_ == componentItem.Name_ );
                return result;


            }
            catch (System.Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// コンポーネントを上書きし
        ///     コンポーネントがリストにある場合はそのコードを上書き
        ///     コンポーネントがない場合は、対象のコードリストに追加
        /// </summary>
        /// <param name="componentItem"></param>
        /// <returns></returns>
        ComponentItem overwrite_component(ComponentItem componentItem)
        {
            try
            {
                var exist = ComponentItems_.FirstOrDefault( x => x.Name_ == componentItem.Name_ );
                // The clone supplies reparsed code. An existing entry keeps its object identity
                // and only takes over that code.
                var item = componentItem.Clone();
                if ( exist != null  )
                {
                    exist.parsing_code(item.CodeContext_);
                }
                else
                {
                    ComponentItems_.Add(item);
                }

                if( System.IO.Directory.Exists(ComponentPath_) == false )
                {
                    System.IO.Directory.CreateDirectory(ComponentPath_);
                }

                var endNewLine = "";
                if(item.CodeContext_.EndsWith(Environment.NewLine) == false)
                {
                    endNewLine = Environment.NewLine;
                }

                // The file is rewritten in full under the clone's file name, for example
                // Module1.bas for a ModuleItem named Module1.
                File.WriteAllText(System.IO.Path.Combine(ComponentPath_, item.FileName_), item.CodeContext_ + endNewLine);

                var result = ComponentItems_.FirstOrDefault( x => x.Name_ == componentItem.Name_ );
                return result;

            }
            catch (System.Exception e)
            {
                throw e;
            }           
        }


        /// <summary>
        /// コンポーネントの削除
        /// </summary>
        /// <param name="componentItem"></param>
        public void remove_component(ComponentItem componentItem)
        {
            try
            {
                // Lookup is by name only, so the removed entry and the deleted file name come from
                // the list, not from the object passed in.
                var exist = ComponentItems_.FirstOrDefault( x => x.Name_ == componentItem.Name_ );
                if (exist == null)
                {
                    throw new System.Exception("Module does not exist - " + componentItem.Name_);
                }
                ComponentItems_.Remove(exist);


                // File.Delete raises no error if the file is already missing.
                File.Delete(System.IO.Path.Combine(ComponentPath_, exist.FileName_));
                                
            }
            catch (System.Exception e)
            {
                throw e;
            }           

        }

        #endregion Component management



        #region Git Procedure

        /// <summary>
        /// The remote repositories list; its chosen item is the one pull_from_remote pulls from.
        /// </summary>
        public RemoteSourceViewModel RemoteSourceViewModel_ { get; } = new RemoteSourceViewModel();

        /// <summary>
        /// pull (fetch) the update from remote repository chosen in RemoteSourceViewModel_ into the
        /// current branch, then reload branches, commits and components
        /// </summary>
        public void pull_from_remote()
        {
            // The pull runs first; if it throws, the branches and current items are left as they
            // were.
            var remote = RemoteSourceViewModel_.CurrentRemoteSourceItem_;
            if (remote == null)
            {
                throw new Exception("no remote repository is chosen");
            }
            ThisAddIn.LogViewModel_.addOutput("pull -> " + remote.URL_);
            GitHelper.RepoHelper.pull(Path_, remote.URL_);

            // Clearing the list and both current items lets load rebuild from empty and fall back
            // to the placeholder if no commit matches.
            BranchItems_.Clear();
            CurrentBranchItem_ = null;
            CurrentCommitItem_ = null;
            load();
        }


        /// <summary>
        /// is there your update of component after last commit
        /// </summary>
        /// <returns></returns>
        public bool is_noting_to_commit()
        {
            // Delegates the working-folder status check to GitHelper.RepoHelper.
            return GitHelper.RepoHelper.is_noting_to_commit(Path_);
        }

        /// <summary>
        /// commit
        /// </summary>
        /// <param name="message">コミットメッセージ - default is empty</param>
        public CommitItem commit(string message = "")
        {
            var latestCommitItem = GitHelper.RepoHelper.commit(Path_, message);
            CommitItem commitItem = new CommitItem(CurrentBranchItem_ , latestCommitItem.id, latestCommitItem.message, latestCommitItem.commit_time);
            // Inserted at index 0, so the new commit heads the current branch's list.
            CurrentBranchItem_.CommitItems_.Insert(0, commitItem);
            CurrentCommitItem_ = commitItem;
            // The reset also clears the new commit's flag, so it must run before the two flags are
            // set again. It touches only the current branch.
            CurrentBranchItem_.reset_commit_isHEAD();
            CurrentBranchItem_.IsHEAD_ = true;
            CurrentCommitItem_.IsHEAD_ = true;
            return commitItem;
        }
        
        public override void check_out(BranchItem branchItem, CommitItem commitItem)
        {
            try
            {
                // Flags are set only after the checkout returns: the earlier HEAD flags of every
                // branch are cleared, and the checked-out branch becomes the current one. An
                // exception leaves this state unchanged and goes on to the caller.
                GitHelper.RepoHelper.check_out_to_commit(Path_, branchItem.Name_, commitItem.ID_ );
                foreach (var item in BranchItems_)
                {
                    item.reset_commit_isHEAD();
                }
                branchItem.IsHEAD_ = true;
                commitItem.IsHEAD_ = true;
                CurrentBranchItem_ = branchItem;
                CurrentCommitItem_ = commitItem;

            }
            catch(Exception )
            {
                throw;
            }

        }

        #endregion Git Procedure


        #region help method
        /// <summary>
        /// Creates the repository, seeds the components folder with Class1.cls and Module1.bas from
        /// resources, then makes the first commit. Any failure is logged and not rethrown.
        /// </summary>
        public void repository_init(string path)
        {
            try
            {
                ThisAddIn.LogViewModel_.addOutput("git init -> " + path);
                GitHelper.RepoHelper.init(path);

                // make components directory
                var componentsDir = System.IO.Path.Combine(path, COMPONENTS_DIR);
                if(System.IO.Directory.Exists(componentsDir) == false)
                {
                    System.IO.Directory.CreateDirectory(componentsDir);
                }
                File.WriteAllText(System.IO.Path.Combine(componentsDir, "Class1.cls"), MxExcelAddInUI.Properties.Resources.Class1_cls);
                File.WriteAllText(System.IO.Path.Combine(componentsDir, "Module1.bas"), MxExcelAddInUI.Properties.Resources.Module1_bas );

                // first commit
                GitHelper.RepoHelper.commit(path, "first commit");

            }
            catch(Exception e)
            {
                ThisAddIn.LogViewModel_.addOutput("git init fail - " + e.Message );
            }
        }

        #endregion help method
    }
}
