/*
 * Shows a git repository of VBA components beside the active workbook's components and moves code
 * between the two. setViewModel must run before any button is used, since every handler reads
 * Repository_ or WorkBook_. The repository becomes the data context, while the workbook list is
 * bound straight to the workbook's components. Each button takes the selection of one list and
 * hands a single job to run, so a failing job ends in a message box and the view stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GitHelper;
using MxExcelAddInUI;

namespace VbaHelper
{
    /// <summary>
    /// The git repository of VBA components beside the workbook: branches and commits, both
    /// components lists, the remote repositories, and the buttons for their jobs.
    /// </summary>
    public partial class RepositoryView : UserControl, ISetViewModel2<GitLocalSourceItem, WorkBook>, IWindowHosting
    {
        public double width() { return 1000; }
        public double height() { return 650; }
        public ResizeMode resizeModel() { return ResizeMode.CanResizeWithGrip; }

        public GitLocalSourceItem Repository_ { get; private set; }
        public WorkBook WorkBook_ { get; private set; }

        public RepositoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calling this again swaps both sources and rebuilds the remote pane from the new
        /// repository's remote view model.
        /// </summary>
        public void setViewModel(GitLocalSourceItem repository, WorkBook workBook)
        {
            Repository_ = repository;
            WorkBook_ = workBook;
            DataContext = Repository_;
            workbookLv_.ItemsSource = WorkBook_.ComponentItems_;
            remoteCc_.Content = Repository_.RemoteSourceViewModel_.view();
        }

        /// <summary>Runs a job; its error is shown, not thrown.</summary>
        static void run(Action job)
        {
            try
            {
                job();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CheckOutButton_Click(object sender, RoutedEventArgs e)
        {
            // Anything selected in the tree other than a commit does nothing.
            var commit = branchTv_.SelectedItem as CommitItem;
            if (commit == null)
                return;
            // The branch is the first one whose commits contain the selected commit.
            var branch = Repository_.BranchItems_.First(b => b.CommitItems_.Contains(commit));
            run(() => Repository_.check_out(branch, commit));
            // This reloads the repository's components even when check_out threw, because run has
            // already swallowed the error.
            Repository_.components_load();
        }

        private void CommitButton_Click(object sender, RoutedEventArgs e)
        {
            run(() =>
            {
                if (Repository_.is_noting_to_commit())
                {
                    MessageBox.Show("Nothing to commit.");
                    return;
                }
                var vm = new CommitInfoViewModel
                {
                    CommitStatus_ = string.Join(Environment.NewLine, RepoHelper.status_list(Repository_.Path_)),
                };
                // Commits only when the dialog is confirmed, and a null message is committed as an
                // empty one.
                if (ControlWindowHostingHelper.Center("Commit", vm.view()))
                    Repository_.commit(vm.Message_ ?? "");
            });
        }

        private void PullButton_Click(object sender, RoutedEventArgs e)
        {
            run(() => Repository_.pull_from_remote());
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            var item = repositoryLv_.SelectedItem as ComponentItem;
            if (item != null)
                run(() => Repository_.action_to_component(item, SourceItem.ActionComponent.Remove));
        }

        private void ToWorkbookButton_Click(object sender, RoutedEventArgs e)
        {
            // WorkBook's Overwrite adds the component when the workbook has none of that name and
            // rewrites its code otherwise, so this also copies new components in.
            var item = repositoryLv_.SelectedItem as ComponentItem;
            if (item != null)
                run(() => WorkBook_.action_to_component(item, SourceItem.ActionComponent.Overwrite));
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // Add and Overwrite both take the workbook list's selection and differ only in the
            // action the repository is asked to perform.
            var item = workbookLv_.SelectedItem as ComponentItem;
            if (item != null)
                run(() => Repository_.action_to_component(item, SourceItem.ActionComponent.Add));
        }

        private void OverwriteButton_Click(object sender, RoutedEventArgs e)
        {
            var item = workbookLv_.SelectedItem as ComponentItem;
            if (item != null)
                run(() => Repository_.action_to_component(item, SourceItem.ActionComponent.Overwrite));
        }
    }
}
