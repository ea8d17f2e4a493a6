/*
 * View model for an opened project. It exposes the project's dynamic model and its id, and offers
 * a command that navigates the middle region to the project's master data, passing the model's id
 * as the navigation parameter.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class OpenedProjectViewModel : NotificationObject, IOpenedProjectViewModel
    {
        private readonly IDynamicModel model;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        public OpenedProjectViewModel(IDynamicModel model, INavigationRequestPerformer navigationRequestPerformer)
        {
            this.model = model;
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public string HelpChapter
        {
            get { return "main/Projects/ProjectMainview.htm#ProjectMainview"; }
        }

        public IDynamicModel Model
        {
            get { return this.model; }
        }

        public RelayCommand OpenProjectMasterDataCommand
        {
            // Returns a new command on every read, with no can-execute condition.
            get { return new RelayCommand(param => this.ShowProjectMasterData()); }
        }

        /// <summary>
        /// Read through Model on every access, so it always reflects the id of the wrapped model.
        /// </summary>
        public IIdObject Id
        {
            get { return this.Model.Id; }
        }

        private void ShowProjectMasterData()
        {
            this.navigationRequestPerformer
                .PerformNavigation("ProjectMasterData", "MiddleRegion", this.Model.Id);
        }
    }
}
