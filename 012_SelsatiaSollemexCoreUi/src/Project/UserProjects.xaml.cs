using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Prism.Events;
namespace Selsatia.Sollemex.Core.Ui.Project

{
    /// <summary>
    /// Interaction logic for UserProjects.xaml
    /// </summary>
    public partial class UserProjects : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserProjects" /> class.
        /// </summary>
        /// <param name="viewModel">
        /// The view model.
        /// </param>
        /// <param name="aggregator">
        /// The aggregator.
        /// </param>
        public UserProjects(IWorkbenchViewModel viewModel, IEventAggregator aggregator)
        {
            // Hooked before InitializeComponent so the focus handler is in place before any load.
            Loaded += UserProjectsLoaded;
            DataContext = viewModel;
            InitializeComponent();

            // The subscription keeps this view reachable from the aggregator for the aggregator's
            // lifetime.
            aggregator.GetEvent<ClosingProjectEvent>().Subscribe(OnClosingProject);
        }

        /// <summary>
        /// Leaves no DataContext, no subscription and no Loaded handler; InitializeComponent is not
        /// called, so named controls stay null.
        /// </summary>
        internal UserProjects()
        {
        }

        /// <summary>
        /// Clears the search box of user projects when closing a project to not show projects by default at start (before new opened project is sorted in)
        /// </summary>
        /// <param name="obj"></param>
        private void OnClosingProject(ClosingProjectEventArgs obj)
        {
            SearchTextBoxProjects.Clear();
        }

        private void NewProjectCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((IWorkbenchViewModel)DataContext).CanShowCreateNewProject();
        }

        private void NewProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((IWorkbenchViewModel)DataContext).ShowCreateNewProject();
        }

        private void UserProjectsLoaded(object sender, RoutedEventArgs e)
        {
            // Focus is moved only when the main window is enabled; a disabled window (for example
            // while a modal dialog is shown) keeps its current focus.
            if (Application.Current?.MainWindow?.IsEnabled == true)
            {
                //set Focus on first Control for Accessibility
                ButtonNewProject.Focus();
            }
        }
    }
}
