/*
 * Builds a device view-model collection from a service collection of models and links it to an
 * observer that tracks that source. Both objects are resolved through the generic factory with
 * Autofac typed parameters, which match constructor parameters by their declared type.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    public class DeviceViewModelCollectionFactory : IDeviceViewModelCollectionFactory
    {
        private readonly IGenericFactory context;

        public DeviceViewModelCollectionFactory(IGenericFactory context)
        {
            this.context = context;
        }

        public IDeviceViewModelCollection Create(IServiceObjectReadOnlyCollection deviceModelCollection)
        {
            // Only the items that are IPhysicalDeviceModel are passed on; the source collection's
            // Id goes along so the result reports which collection it mirrors.
            var deviceViewModels = this.context.Create<IDeviceViewModelCollection>(new TypedParameter(typeof(IEnumerable<IPhysicalDeviceModel>), deviceModelCollection.OfType<IPhysicalDeviceModel>()), new TypedParameter(typeof(IIdObject), deviceModelCollection.Id));
            // The observer gets the source as INotifyCollectionChanged and the new view-model
            // collection as its target, and SetObserver attaches it before the collection is
            // returned.
            var collectionObserver = this.context.Create<ICollectionObserver<IPhysicalDeviceModel, IDeviceViewModel>>(new TypedParameter(typeof(INotifyCollectionChanged), deviceModelCollection), new TypedParameter(typeof(ICollection<IDeviceViewModel>), deviceViewModels));

            deviceViewModels.SetObserver(collectionObserver);
            return deviceViewModels;
        }

        /// <summary>
        /// Forwards to Create; the models are the repository's collection.
        /// </summary>
        IViewModelCollection<IDeviceViewModel> IViewModelCollectionFactory<IPhysicalDeviceModel, IDeviceViewModel>.Create(IObservableCollection<IPhysicalDeviceModel> models)
        {
            // The cast throws InvalidCastException when the models are not an
            // IServiceObjectReadOnlyCollection.
            return Create((IServiceObjectReadOnlyCollection)models);
        }
    }
}
