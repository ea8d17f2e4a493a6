/*
 * Specializes the generic incarnator to build opened-project view models from project models. It
 * passes the factory and the object cache to the base class unchanged.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Universal;
using Prism.Regions;
using System;

namespace Selsatia.Sollemex.Core.Ui
{
    public class OpenedProjectViewModelIncarnator : ViewModelIncarnator<IOpenedProjectViewModel, IProjectModel>
    {
        public OpenedProjectViewModelIncarnator(Func<IProjectModel, IOpenedProjectViewModel> createViewModel, IObjectCacheFacade objectCache)
            : base(createViewModel, objectCache)
        {
        }

        /// <summary>
        /// Only delegates to the base class. Prism's navigation context passes through untouched.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
        }
    }
}
