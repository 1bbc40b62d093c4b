/*
 * Runs Git work on a local repository, identified by its folder path, through LibGit2Sharp. Each
 * method opens its own Repository and disposes it before returning, so no state is kept between
 * calls, and each call sees the repository as it is on disk at that moment. When a branch, commit
 * or HEAD that the code checks for is missing, or a merge conflicts, a plain Exception is thrown
 * whose message names the value. Commits and merges are signed with the current Windows account
 * name and a fixed email string.
 */
using LibGit2Sharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;

namespace GitHelper
{
    /// <summary>
    /// 该类帮助快捷的完成git仓库操作
    /// </summary>
    public class RepoHelper
    {
        /// <summary>
        /// 判断文件夹中是不是git仓库
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool is_init(String path)
        {
            // Only looks for a .git folder directly under path, so a subfolder of a repository, or
            // a .git file instead of a folder, returns false.
            return Directory.Exists(Path.Combine(path, ".git"));
        }


        /// <summary>
        /// 在文件夹下初始化一个新的仓库，返回仓库路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static String init(String path)
        {
            return Repository.Init(path);
        }

        /// <summary>
        /// True when the status has no dirty entries; a caller can use it before commit, since
        /// LibGit2Sharp by default rejects a commit that changes nothing.
        /// </summary>
        public static bool is_noting_to_commit(String path)
        {
            bool isNoting = false;
            using (var repo = new Repository(path))
            {
                var status = repo.RetrieveStatus(new StatusOptions());

                isNoting = !status.IsDirty;

            }

            return isNoting;
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="path"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static CommitItem commit(String path, String message)
        {
            CommitItem commitItem = null;
            using (var repo = new Repository(path))
            {


                // Staging everything that matches * makes the commit capture the working-tree
                // changes, not only what was staged earlier.
                Commands.Stage(repo, "*"); // 暂存所有更改

                Signature author = new Signature(WindowsIdentity.GetCurrent().Name, "@excel", DateTime.Now); // 设置作者
                Signature committer = author; // 设置提交者

                CommitOptions commitOptions = new CommitOptions();
                Commit commit = repo.Commit(message, author, committer, commitOptions);

                // DateTimeOffset.DateTime drops the offset, so commit_time is the clock time
                // recorded in the commit.
                commitItem = new CommitItem(commit.Sha, commit.Message, commit.Committer.When.DateTime);

            }

            return commitItem;

        }

        /// <summary>
        /// 从远程仓库clone
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        public static void clone(String url, string path)
        {
            // LibGit2Sharp needs path to be empty or absent, and it checks out the remote's
            // default branch.
            Repository.Clone(url, path);
        }
        /// <summary>
        /// branch 检出到 某分支
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="branchName">分支名称</param>
        public static void check_out_to_branch(String path, String branchName)
        {
            using (var repo = new Repository(path))
            {


                Branch branch = repo.Branches[branchName];

                if (branch == null)
                {
                    throw new Exception("branch does not exist - " + branchName);
                }

                // Force overwrites uncommitted working-tree changes instead of refusing the
                // checkout; is_noting_to_commit can be used first to see whether there are any.
                Commands.Checkout(repo, branch, new CheckoutOptions { CheckoutModifiers = CheckoutModifiers.Force });
            }
        }
        /// <summary>
        /// 检出到 某个分支的某次提交
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="branchName">分支名称</param>
        /// <param name="commit_id">提交的SHA值</param>
        public static void check_out_to_commit(String path, String branchName, string commit_id)
        {
            using (var repo = new Repository(path))
            {


                Branch branch = repo.Branches[branchName];

                if (branch == null)
                {
                    throw new Exception("branch does not exist - "+branchName);
                }


                // Only commits reachable from the branch tip are searched, one by one, and the id
                // must be the full SHA because it is compared with ==.
                Commit commit = branch.Commits.FirstOrDefault(x => x.Sha == commit_id);
                if (commit == null)
                {
                    throw new Exception("commit does not exist - "+commit_id);
                }

                // Checking out a commit instead of a branch leaves HEAD detached at that commit;
                // Force discards local changes, as in check_out_to_branch.
                Commands.Checkout(repo, commit, new CheckoutOptions { CheckoutModifiers = CheckoutModifiers.Force });
            }
        }


        /// <summary>
        /// 获取当前提交
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string current_commit(String path)
        {
            String commit_id = "";
            using (var repo = new Repository(path))
            {

                Branch branch = repo.Head;
                if (branch == null)
                {
                    throw new Exception("branch does not exist");
                }

                // Tip is null in a newly initialized repository before its first commit, so the
                // placeholder "(no commit)" is returned instead of a SHA.
                if (branch.Tip != null)
                {
                    commit_id = branch.Tip.Sha;
                }
                else
                {
                    commit_id = "(no commit)";
                }
            }

            return commit_id;

        }

        /// <summary>
        /// 获取当前分支
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string current_branch(String path)
        {
            String branchName = "";
            using (var repo = new Repository(path))
            {

                Branch branch = repo.Head;
                if (branch == null)
                {
                    throw new Exception("branch does not exist");
                }


                branchName = branch.FriendlyName;
            }

            return branchName;

        }
        /// <summary>
        /// 获取分支上修改过的文件列表
        /// </summary>
        /// <param name="path"></param>
        public static List<String> status_list(String path)
        {
            List<string> files = new List<string>();
            using (var repo = new Repository(path))
            {
                var status = repo.RetrieveStatus(new StatusOptions());
                // Each entry becomes "path : State : ", followed by the old path when a rename is
                // detected in the index. For example, b.txt renamed from a.txt gives "b.txt :
                // RenamedInIndex : a.txt", while a modified file gives "c.txt : ModifiedInWorkdir
                // : " with a trailing separator.
                foreach (var item in status)
                {
                    String state = item.State.ToString() + " : ";

                    if (item.HeadToIndexRenameDetails != null)
                    {
                        state += item.HeadToIndexRenameDetails.OldFilePath;
                    }

                    files.Add(item.FilePath + " : " + state);

                }
            }
            return files;
        }
        /// <summary>
        /// 获取所有分支名称
        /// </summary>
        /// <param name="path"></param>
        public static List<string> branch_list(String path)
        {

            List<string> branch_names = new List<string>();
            using (var repo = new Repository(path))
            {
                // repo.Branches also holds remote-tracking branches, so names such as origin/main
                // can appear next to local ones.
                foreach (var item in repo.Branches)
                {
                    branch_names.Add(item.FriendlyName);

                }
            }
            return branch_names;
        }


        /// <summary>
        /// Snapshot of a commit's SHA, full message and committer time that does not depend on the
        /// Repository, so it stays usable after the repository is disposed.
        /// </summary>
        public class CommitItem
        {
            public string id;
            public string message;
            public DateTime commit_time;

            public CommitItem(string id, string message, DateTime commit_time)
            {
                this.id = id;
                this.message = message;
                this.commit_time = commit_time;
            }
        }


        public static List<CommitItem> commitlog_list(String path, String branch_name)
        {
            List<CommitItem> commits = new List<CommitItem>();
            using (var repo = new Repository(path))
            {
                // An unknown branch gives an empty list instead of an exception, unlike the
                // checkout methods.
                var branch = repo.Branches[branch_name];

                if(branch == null)
                {
                    return commits;
                }
                // Walks back from the tip through every reachable commit, so a long history yields
                // a long list.
                foreach (Commit commit in branch.Commits)
                {
                    commits.Add(new CommitItem(commit.Sha, commit.Message, commit.Committer.When.DateTime));
                }
            }
            return commits;
        }

        /// <summary>
        /// 设置远程地址
        /// </summary>
        /// <param name="path"></param>
        /// <param name="remote_url"></param>
        public static void set_remote(String path, string remote_url)
        {
            // The remote name origin is fixed, and LibGit2Sharp refuses to add a name that already
            // exists, so this succeeds only while the repository has no origin.
            using (var repo = new Repository(path))
            {
                // 添加一个新的远程仓库
                repo.Network.Remotes.Add("origin", remote_url);
            }
        }

        /// <summary>
        /// 从远程仓库拉取当前分支
        /// Fetches the remote repository's branch of the current branch's name and merges it into
        /// the current branch; a conflicting merge throws and leaves the conflicts in the index.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="remote_url">URL or path of the remote repository</param>
        public static void pull(String path, string remote_url)
        {
            using (var repo = new Repository(path))
            {
                String branchName = repo.Head.FriendlyName;
                // Temporary local ref that receives the fetched tip; for example, on branch main
                // the remote's refs/heads/main is copied to refs/pull/main.
                String fetchedRef = "refs/pull/" + branchName;
                // Fetch takes a remote's name, so the URL stands as a remote only for this fetch.
                repo.Network.Remotes.Add("pull", remote_url);
                // The finally removes the temporary remote even when the fetch throws, so no
                // remote named pull stays configured; adding it fails if a remote with that name
                // already exists.
                try
                {
                    // The leading + forces the ref update even when it is not a fast-forward; null
                    // options means default fetch options, so no credentials are supplied.
                    Commands.Fetch(repo, "pull", new[] { "+refs/heads/" + branchName + ":" + fetchedRef }, null, "pull");
                }
                finally
                {
                    repo.Network.Remotes.Remove("pull");
                }

                // Lookup gives null when the fetch created no ref, that is, when the remote has no
                // branch with the current branch's name.
                Commit fetched = repo.Lookup<Commit>(fetchedRef);
                if (fetched == null)
                {
                    throw new Exception("branch does not exist - " + branchName);
                }
                // The temporary ref can be deleted before merging because the Commit object has
                // already been resolved.
                repo.Refs.Remove(fetchedRef);

                Signature signer = new Signature(WindowsIdentity.GetCurrent().Name, "@excel", DateTime.Now);
                // Default MergeOptions fast-forward when possible and otherwise create a merge
                // commit signed by the Windows account; only the Conflicts status is turned into
                // an exception, and up-to-date or fast-forward results return normally.
                MergeResult result = repo.Merge(fetched, signer, new MergeOptions());
                if (result.Status == MergeStatus.Conflicts)
                {
                    throw new Exception("merge conflict - " + remote_url);
                }
            }
        }

        /// <summary>
        /// 回滚到某次提交
        /// </summary>
        /// <param name="path"></param>
        /// <param name="id"></param>
        /// <param name="ishard"></param>
        public static void reset(String path, String id, bool ishard = false)
        {
            // With ishard true, the index and working folder are also overwritten to match the
            // target commit, so uncommitted work is lost.
            using (var repo = new Repository(path))
            {
                // 使用提交 SHA 查找对应的提交对象
                Commit commit = repo.Commits.FirstOrDefault(x => x.Sha == id);


                // repo.Commits walks only the history reachable from HEAD, so a SHA that exists
                // only on another branch is not found and this throws.
                if (commit == null)
                {
                    throw new Exception("commit does not exist - "+ id);
                }

                // 重置当前分支到目标提交；默认使用 Soft 重置模式，表示将当前分支指向目标提交，并且保留已经暂存的更改
                repo.Reset(ishard ? ResetMode.Hard : ResetMode.Soft, commit);
            }

        }
    }
}
