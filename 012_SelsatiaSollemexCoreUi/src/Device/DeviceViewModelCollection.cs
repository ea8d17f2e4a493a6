/*
 * A view-model collection for physical device models that also carries the Id of the service
 * collection it was built from. The base class receives the models and the view model creator;
 * this class only stores the Id, set in the constructor and exposed read-only.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    public class DeviceViewModelCollection : Contracts.ViewModelCollection<IPhysicalDeviceModel, IDeviceViewModel>, IDeviceViewModelCollection
    {
        private IIdObject id;

        public DeviceViewModelCollection(IEnumerable<IPhysicalDeviceModel> models, IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel> viewModelCreator, IIdObject id)
            : base(models, viewModelCreator)
        {
            this.id = id;
        }

        public IIdObject Id
        {
            get
            {
                return this.id;
            }
        }
    }
}
