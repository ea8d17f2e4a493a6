/*
 * Wraps a channel model for binding, exposing its entity name, id and a fully qualified display
 * name. The display name is built lazily by the name factory, with sub-device and physical-device
 * levels left out of the path. When the factory reports a new name, the lazy value is swapped for
 * the resolved string and a DisplayName change notification is raised.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Collections;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class ChannelViewModel : NotifyBindableBase, IChannelViewModel
    {
        public ChannelViewModel(IChannelModel model, IFullQualifiedNameFactory fullQualifiedNameFactory)
        {
            Model = model;
            // Name levels belonging to ISubDeviceModel or IPhysicalDeviceModel are skipped.
            // Updates are routed to UpdateDisplayName, and the result is registered against this
            // instance.
            _displayName = fullQualifiedNameFactory.StartOn(Model).Skip(_ => _ is ISubDeviceModel || _ is IPhysicalDeviceModel).OnUpdateSetProperty(UpdateDisplayName).Register(this).CreateLazy();
        }

        public string Name
        {
            get => Model.EntityName;
            // Assignments are discarded, so Name always reflects Model.EntityName.
            set { }
        }

        public string DisplayName => _displayName.Value;

        private Lazy<string> _displayName;

        public IIdObject Id => Model.Id;

        public IChannelModel Model { get; }

        public override string ToString()
        {
            return Model.EntityName;
        }

        public T GetModel<T>() where T : class
        {
            // The safe cast yields null when the wrapped model is not a T.
            return Model as T;
        }

        private void UpdateDisplayName(string fullQualifiedName)
        {
            // The replacement Lazy holds the already computed name, so reading DisplayName no
            // longer goes through the factory.
            _displayName = new Lazy<string>(() => fullQualifiedName);
            this.RaisePropertyChanged(() => DisplayName, base.RaisePropertyChanged);
        }
    }
}
