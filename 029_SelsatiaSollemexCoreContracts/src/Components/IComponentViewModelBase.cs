/*
 * Common surface of a component view model, generic over its model and channel model types. Both
 * are declared out, so a view model for a derived model type can stand where one for a base type
 * is expected. It is disposable and hosts weak event listeners.
 */
namespace Selsatia.Sollemex.Core.Contracts.Components
{
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using System;
    using System.Windows.Input;

    public interface IComponentViewModelBase<out TModel, out TChannelModel> : IDisposable, IWeakEventListenerHost
    {
        string HardwareId { get; set; }

        IIdObject Id { get; }

        TModel Model { get; }

        TChannelModel ChannelModel { get; }

        string Name { get; set; }

        UiTypeEnum ComponentType { get; }

        IComponentService ComponentService { get; }

        ICommand SaveHardwareIdCommand { get; }
    }
}
