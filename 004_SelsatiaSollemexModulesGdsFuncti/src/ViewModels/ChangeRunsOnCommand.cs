/*
 * Moves a channel model to another physical device through a functional channel service.
 * CanExecute asks a service whether the device carried by the command parameter has a free channel
 * of TChannelType. Execute creates a service with a move message and three names, then moves the
 * channel. It does nothing when the parameter is not a device view model or is the current parent.
 * Each call creates its own service and disposes it when the call ends.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Helper;

using GdsProperties = Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    /// <summary>
    ///     Command to move the given channel to a different running device.
    /// </summary>
    /// <typeparam name="TChannelType">type of channel to be moved.</typeparam>
    public class ChangeRunsOnCommand<TChannelType> : IChangeRunsOnCommand<TChannelType>
        where TChannelType : class, IChannelModel
    {
        /// <summary>
        /// Kept as a delegate so that each call reads the channel's current parent device.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel> currentDevice;
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        private readonly TChannelType model;

        public ChangeRunsOnCommand(IFunctionalChannelServiceFactory serviceFactory, TChannelType model, Func<IPhysicalDeviceModel> currentParentDevice)
        {
            currentDevice = currentParentDevice;
            this.serviceFactory = serviceFactory;
            this.model = model;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            using (var service = serviceFactory.Create())
            {
                // The parameter is cast directly, unlike in Execute, so CanExecute expects a
                // FunctionalItemDeviceViewModel with a model.
                return service.HasFreeChannel<TChannelType>(((FunctionalItemDeviceViewModel) parameter).Model);
            }
        }

        public void Execute(object parameter)
        {
            // This is a reference comparison, so choosing the device the channel already runs on
            // does nothing.
            if (parameter is FunctionalItemDeviceViewModel newDevice && newDevice.Model != currentDevice())
            {
                // The message is passed by its resource property name, not its text, followed by
                // the channel name, the old device name and the new device name.
                using (var service = serviceFactory.Create(PropertyNameResolver.GetPropertyName(() => GdsProperties.GdsObjectMovedToDevice), model.EntityName, currentDevice().EntityName, newDevice.Name))
                {
                    service.MoveChannel(model, newDevice.Model);
                }
            }
        }
    }

}
