/*
 * Internal, writable side of a configurable commissioning operation for one physical device model.
 * On top of the public operation, it lets collaborators set the configuring status, status and
 * progress, add results, and asynchronously fetch the configuration result once configuration is
 * done. The Gds value-changed event handlers receive it as their target.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Universal.Collections;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfigurableCommissioningItemInternal : IConfigurableCommissioningOperation, INotifyPropertyChanged, IConfigurationOperationResult
    {
        IPhysicalDeviceModel Model { get; }
        void SetConfiguringStatus(Models.ConfigurationStatesEnum configurationState);
        void AddResultItem(IResult result);
        void SetStatus(IResult result);
        Task GetConfigurationResultAfterConfigurationDone(Models.ConfigurationStatesEnum configuringStatus);
        void SetProgress(double progress);

    }
}
