using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Devices.Application;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.Devices.Contracts.Device.Application;
using Selsatia.Sollemex.Modules.SyriTro.Extensions;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    /// <summary>
    /// Collects application models for a project from the given repository.
    /// </summary>
    internal interface IDualTecArtifactsProvider
    {
        IEnumerable<IApplicationModel> GetApplicationModels(IRepository repository, IProjectModel project);
    }
}
