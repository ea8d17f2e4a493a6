/*
 * Public model of one component that can be configured during commissioning. It exposes details, a
 * result, a device commissioning state and a settable Configure choice. It reports progress
 * through IProgress with change notifications, and offers calls to update, reset or initialize its
 * configuring progress.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.ComponentModel;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{

    public interface IConfigurableCommissioningComponent : IProgress, INotifyPropertyChanged
    {
        IComponentModel Details { get; }
        bool NeedsConfiguration { get; }
        IResult Result { get; }
        bool Configure { get; set; }
        string Name { get; }
        IDeviceCommissioningState DeviceCommissioningState { get; }
        bool Error { get; set; }
        string PackageId { get; }
        string GetUrn();
        void UpdateProgress(double value);
        void ResetProgress();
        void SetInitialConfiguringProgress();
        IComponentConfigurationState GetConfigurationState();
    }
}
