using System;
using System.Windows.Input;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Shows a alarm component and its name as a tile in a location for operational use.
    /// </summary>
    public interface IAlarmComponentViewModelBase<out TModel,  out TChannelModel> : IWeakEventListenerHost, IAsyncConstructor
    {
        /// <summary>
        /// Edited by the user and saved through SaveHardwareIdCommand.
        /// </summary>
        string HardwareId { get; set; }
        /// <summary>
        /// Stable id of the shown model.
        /// </summary>
        IIdObject Id { get; }
        TModel Model { get; }
        TChannelModel ChannelModel { get; }
        string Name { get; set; }
        IAlarmComponentService AlarmComponentService { get; }
        ICommand SaveHardwareIdCommand { get; }
        /// <summary>
        /// Returns an error text for an invalid hardware id.
        /// </summary>
        Func<string, string> IsHardewareIdValid { get; }
    }
}
