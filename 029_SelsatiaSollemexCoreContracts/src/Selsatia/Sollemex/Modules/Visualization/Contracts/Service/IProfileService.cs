using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Service
{
    /// <summary>
    /// The visualization profiles of a project and their functions (implemented by the visualization module's ProfileService).
    /// </summary>
    public interface IProfileService
    {
        IEnumerable<IProfileModel> GetProfiles();

        IObservableCollection<IFunctionModel> GetChannelviewAssociations(IProfileModel profileModel);

        bool IsAssociated(IProfileModel profileModel, IFunctionModel functionModel);

        void CreateAssociation(IRepository repository, IProfileModel profileModel, IFunctionModel functionModel, string sortIndexChannelView);

        void DeleteAssociation(IRepository repository, IProfileModel profileModel, IFunctionModel functionModel);
    }
}
