/*
 * Code-behind for the new-project view, which Prism can navigate to. It is built either bare or
 * with an injected incarnator that becomes its DataContext. When the control initializes, it
 * defers a step that focuses the project-name text box and selects its text, so the user can type
 * a name at once.
 */
using System.Windows.Threading;

namespace Sollemex.LegacyModule.Project.View
{
    using Microsoft.Practices.Prism.Regions;
    using Core.Interfaces.ViewModelCreator;
    using Selsatia.Sollemex.Models;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LegacyModule.Project.ViewModel;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Interfaces;
    using System;
    using log4net;
    using Sollemex.LegacyModule.Common;

    /// <summary>
    /// Interaction logic for CreateNewProject.xaml.
    /// </summary>
    public partial class CreateNewProject : INavigationAware
    {
        public CreateNewProject()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The injected IViewModelIncarnator object itself becomes the DataContext, so XAML
        /// bindings resolve against that object.
        /// </summary>
        public CreateNewProject(IViewModelIncarnator<CreateNewProjectViewModel> createNewProjectViewModel) : this()
        {
            DataContext = createNewProjectViewModel;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning false means Prism never reuses an existing instance of this view for a
        /// navigation request, so each navigation gets a new view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void UserControlCreateNewProjectInitialized(object sender, EventArgs e)
        {
            // Queued at Background priority so focus is set only after higher-priority dispatcher
            // work, such as layout and rendering, has run, when the text box can accept focus.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(SetFocusInTextbox));
        }

        private void SetFocusInTextbox()
        {
            textBoxNewProjectName.Focus();
            textBoxNewProjectName.SelectAll();
        }
    }
}
