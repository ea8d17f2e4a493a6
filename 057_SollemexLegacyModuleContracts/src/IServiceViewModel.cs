/*
 * Describes a disposable view model for one discovered service, exposing its Uri, entry point,
 * project collection, a project delete command and Reset.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal;
using Sollemex.LegacyModule.Contracts.Project;

namespace Sollemex.LegacyModule.Contracts
{
    public interface IServiceViewModel : IDisposable
    {
        Uri Uri { get; }

        IDiscoveredServiceModel DiscoveredServiceModel { get; }

        IServiceEntryPoint ServiceEntryPoint { get; }

        IDynamicViewModelCollection<IProjectViewModel> Projects { get; }

        RelayCommand DeleteProjectCommand { get; }

        /// <summary>
        /// ToString is redeclared with new, so it hides object.ToString when called through this
        /// interface.
        /// </summary>
        new string ToString();

        void Reset();
    }
}
