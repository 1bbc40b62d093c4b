/*
 * Drives RepoHelper's git operations on a fresh temporary repository in each test: init, commit,
 * status, branches, log, checkout, reset, clone, remotes and pull. Each test gets its own folder
 * from the constructor, which Dispose removes. Any _clone or _local sibling is deleted in a
 * finally block. Failures surface as plain Exceptions whose messages name the missing branch, the
 * missing commit or the conflicting remote.
 */
using System;
using System.IO;
using System.Linq;
using GitHelper;
using Xunit;

namespace Tests
{
    public class RepoHelperTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps repeated or parallel runs from sharing a folder.
        /// </summary>
        readonly string dir_ = Path.Combine(Path.GetTempPath(), "repo_" + Guid.NewGuid().ToString("N"));

        public RepoHelperTests() { Directory.CreateDirectory(dir_); }
        public void Dispose() { TestUtil.DeleteDirectory(dir_); }

        void Write(string name, string text) { File.WriteAllText(Path.Combine(dir_, name), text); }

        [Fact]
        public void LocalRepository_InitCommitStatusAndLog()
        {
            Assert.False(RepoHelper.is_init(dir_));
            RepoHelper.init(dir_);
            Assert.True(RepoHelper.is_init(dir_));
            // A repository with no commit yet reports "(no commit)".
            Assert.Equal("(no commit)", RepoHelper.current_commit(dir_));

            Write("a.bas", "first");
            Assert.False(RepoHelper.is_noting_to_commit(dir_));
            // Status entries read "path : state : ", and an untracked file shows as NewInWorkdir.
            Assert.Contains("a.bas : NewInWorkdir : ", RepoHelper.status_list(dir_));
            var first = RepoHelper.commit(dir_, "one\n");
            // commit returns the full 40-character id, the message unchanged and a local commit
            // time.
            Assert.Equal(40, first.id.Length);
            Assert.Equal("one\n", first.message);
            Assert.True((DateTime.Now - first.commit_time).TotalMinutes < 5);
            Assert.True(RepoHelper.is_noting_to_commit(dir_));

            Write("a.bas", "second");
            // Once tracked, the changed file shows as ModifiedInWorkdir and is the only entry.
            Assert.Equal(new[] { "a.bas : ModifiedInWorkdir : " }, RepoHelper.status_list(dir_));
            var second = RepoHelper.commit(dir_, "two\n");

            var branch = RepoHelper.current_branch(dir_);
            // The branch is read back rather than named, and it is the only branch.
            Assert.Equal(new[] { branch }, RepoHelper.branch_list(dir_));
            Assert.Equal(second.id, RepoHelper.current_commit(dir_));
            // The log lists the newest commit first; an unknown branch gives an empty log instead
            // of throwing.
            Assert.Equal(new[] { second.id, first.id }, RepoHelper.commitlog_list(dir_, branch).Select(c => c.id));
            Assert.Empty(RepoHelper.commitlog_list(dir_, "no-such-branch"));
        }

        [Fact]
        public void MovingHead_CheckOutAndReset()
        {
            RepoHelper.init(dir_);
            Write("a.bas", "first");
            var first = RepoHelper.commit(dir_, "one");
            var branch = RepoHelper.current_branch(dir_);
            Write("a.bas", "second");
            var second = RepoHelper.commit(dir_, "two");

            // Checking out a commit moves HEAD and restores that commit's content;
            // check_out_to_branch then returns to the branch tip.
            RepoHelper.check_out_to_commit(dir_, branch, first.id);
            Assert.Equal(first.id, RepoHelper.current_commit(dir_));
            Assert.Equal("first", File.ReadAllText(Path.Combine(dir_, "a.bas")));
            RepoHelper.check_out_to_branch(dir_, branch);
            Assert.Equal(second.id, RepoHelper.current_commit(dir_));

            Assert.Equal("branch does not exist - nope", Assert.Throws<Exception>(() => RepoHelper.check_out_to_branch(dir_, "nope")).Message);
            Assert.Equal("branch does not exist - nope", Assert.Throws<Exception>(() => RepoHelper.check_out_to_commit(dir_, "nope", first.id)).Message);
            // Ids must be given in full: a seven-character prefix of a real id is reported as a
            // missing commit.
            Assert.Equal("commit does not exist - " + first.id.Substring(0, 7),
                Assert.Throws<Exception>(() => RepoHelper.check_out_to_commit(dir_, branch, first.id.Substring(0, 7))).Message);

            // soft: the branch moves back, the work tree keeps the later content as a change
            RepoHelper.reset(dir_, first.id);
            Assert.Equal(first.id, RepoHelper.current_commit(dir_));
            // The work tree still holds "second", which differs from the new HEAD, so there is
            // something to commit.
            Assert.False(RepoHelper.is_noting_to_commit(dir_));
            Assert.Equal("second", File.ReadAllText(Path.Combine(dir_, "a.bas")));

            // hard: the work tree follows
            var third = RepoHelper.commit(dir_, "three");
            RepoHelper.reset(dir_, first.id, true);
            Assert.Equal("first", File.ReadAllText(Path.Combine(dir_, "a.bas")));
            Assert.True(RepoHelper.is_noting_to_commit(dir_));
            // reset reports an unknown id in the same way as checkout does.
            Assert.Equal("commit does not exist - x", Assert.Throws<Exception>(() => RepoHelper.reset(dir_, "x")).Message);
        }

        [Fact]
        public void Remotes_SetRemoteTwiceFailsAndCloneOfLocalPath()
        {
            RepoHelper.init(dir_);
            Write("a.bas", "first");
            var first = RepoHelper.commit(dir_, "one");

            var clone = dir_ + "_clone";
            try
            {
                // clone accepts a local folder path as its source.
                RepoHelper.clone(dir_, clone);
                Assert.Equal(first.id, RepoHelper.current_commit(clone));
                Assert.Equal("first", File.ReadAllText(Path.Combine(clone, "a.bas")));
            }
            finally { TestUtil.DeleteDirectory(clone); }

            // The first set_remote succeeds; a second call on the same repository throws instead
            // of replacing the remote.
            RepoHelper.set_remote(dir_, "https://example.invalid/a.git");
            Assert.ThrowsAny<Exception>(() => RepoHelper.set_remote(dir_, "https://example.invalid/b.git"));
        }

        [Fact]
        public void Pull_MergesTheRemoteBranchAndRefusesAMissingBranchOrConflict()
        {
            RepoHelper.init(dir_);
            Write("a.bas", "first");
            RepoHelper.commit(dir_, "one");
            var local = dir_ + "_local";
            try
            {
                RepoHelper.clone(dir_, local);
                Write("a.bas", "second");
                var second = RepoHelper.commit(dir_, "two");

                // pull takes the remote's path, and the clone ends on the remote's own commit,
                // with no merge commit of its own.
                RepoHelper.pull(local, dir_);
                Assert.Equal(second.id, RepoHelper.current_commit(local));
                Assert.Equal("second", File.ReadAllText(Path.Combine(local, "a.bas")));

                var branch = RepoHelper.current_branch(local);
                // A second branch is created directly with LibGit2Sharp at the current tip;
                // RepoHelper is then used only to switch to it.
                using (var repo = new LibGit2Sharp.Repository(local)) repo.Branches.Add("topic", repo.Head.Tip);
                RepoHelper.check_out_to_branch(local, "topic");
                // The current branch is looked up on the remote, and "topic" exists only locally,
                // so pull fails.
                Assert.Equal("branch does not exist - topic", Assert.Throws<Exception>(() => RepoHelper.pull(local, dir_)).Message);
                RepoHelper.check_out_to_branch(local, branch);

                Write("a.bas", "third");
                RepoHelper.commit(dir_, "three");
                File.WriteAllText(Path.Combine(local, "a.bas"), "other");
                var mine = RepoHelper.commit(local, "mine");
                // Both sides changed a.bas from the same base, so the merge conflicts. The error
                // names the remote, and the local HEAD stays on its own commit.
                Assert.Equal("merge conflict - " + dir_, Assert.Throws<Exception>(() => RepoHelper.pull(local, dir_)).Message);
                Assert.Equal(mine.id, RepoHelper.current_commit(local));
            }
            finally { TestUtil.DeleteDirectory(local); }
        }
    }
}
