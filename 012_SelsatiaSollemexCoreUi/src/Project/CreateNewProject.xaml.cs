/*
 * Lets the user name a new project. The injected constructor makes its argument the data context
 * before InitializeComponent runs, so bindings resolve against it. Once the window is initialized,
 * the name text box gets focus with its text selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Prism.Regions;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public partial class CreateNewProject : SelsatiaWindow, INavigationAware
    {
        public CreateNewProject()
        {
            InitializeComponent();
        }

        public CreateNewProject(IViewModelIncarnator<CreateNewProjectViewModel> createNewProjectViewModel)
        {
            DataContext = createNewProjectViewModel;
            InitializeComponent();
        }

        #region INavigationAware

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false tells Prism not to reuse this instance for a navigation request, so
            // a new view is created instead.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion INavigationAware

        private void UserControlCreateNewProjectInitialized(object sender, System.EventArgs e)
        {
            // Focusing runs later at Background priority, after higher-priority work such as
            // layout and rendering, when the text box can take focus.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)SetFocusInTextbox);
        }

        private void SetFocusInTextbox()
        {
            TextBoxNewProjectName.Focus();
            TextBoxNewProjectName.SelectAll();
        }
    }
}
