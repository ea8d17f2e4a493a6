/*
 * Backs the about dialog: it shows the application and Telerik version strings and offers a
 * one-shot command that deletes every project on the currently selected service. The command then
 * runs the database delete operation and, if the open project could be closed, navigates the
 * middle region to the user project list.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Models;
using Selsatia.Sollemex.Universal;

namespace Sollemex.LegacyModule.Common.ViewModel
{
    public class AboutBoxViewModel : IAboutBoxViewModel
    {
        private readonly IDeleteDatabaseOperation deleteDatabaseOperation;
        private bool isDeleteDbCommandEnabled = true;
        private readonly AboutBoxModel model;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ICurrentSelectedServiceProvider currentServiceProvider;

        private RelayCommand deleteDatabase;
        
        public AboutBoxViewModel(IDeleteDatabaseOperation deleteDatabaseOperation, AboutBoxModel aboutBoxModel, INavigationRequestPerformer navigationRequestPerformer, ICurrentProjectProvider currentProjectProvider, ICurrentSelectedServiceProvider currentServiceProvider)
        {
            this.deleteDatabaseOperation = deleteDatabaseOperation;
            this.model = aboutBoxModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.currentProjectProvider = currentProjectProvider;
            this.currentServiceProvider = currentServiceProvider;
        }

        public RelayCommand DeleteDatabase
        {
            // Cached command whose CanExecute reads isDeleteDbCommandEnabled.
            get { return this.deleteDatabase ?? (this.deleteDatabase = new RelayCommand((param) => this.DeleteDb(), (param) => this.CanDeleteDb())); }
        }

        public string VersionString
        {
            get { return this.model.Version.ToString(); }
        }

        public string VersionStringTelerik
        {
            get
            {
                // A null Telerik version shows a localized error text instead of throwing.
                return this.model.VersionTelerik == null ? Properties.Resources.ErrorGettingVersionInfoFromTelerik : this.model.VersionTelerik.ToString();
            }
        }

        public string TelerikCopyrightInfo
        {
            get { return Properties.Resources.TelerikCopyrightInfo; }
        }


        private void DeleteDb()
        {
            // The static service collection must already be assigned, and First throws if it holds
            // no entry for the selected service's base Uri.
            var currentService = ServiceViewModelCollection.Services.First(s => s.Uri == this.currentServiceProvider.BaseUri);
            // The flag is cleared before the work and never set back, so the command stays
            // disabled for the lifetime of this view model even if a later step throws.
            this.isDeleteDbCommandEnabled = false;
            // Iterates a copy, so the loop is unaffected if the deletions change the Projects
            // collection.
            var allProjects = currentService.Projects.ToList();
            foreach (var project in allProjects)
            {
                // The tuple's true second item asks for deletion without the confirmation dialog,
                // matching the form ServiceViewModel.DeleteProjectCommand accepts.
                project.DeleteCommand.Execute(new System.Tuple<Contracts.Project.IProjectViewModel, bool>(project, true));
            }
            this.deleteDatabaseOperation.Execute();
            // Navigation to UserProjects happens only when CloseProject reports true.
            if (this.currentProjectProvider.CloseProject())
            {
                this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion");
            }
        }

        private bool CanDeleteDb()
        {
            return this.isDeleteDbCommandEnabled;
        }
    }
}
