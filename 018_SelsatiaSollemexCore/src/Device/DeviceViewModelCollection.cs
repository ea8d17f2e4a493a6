/*
 * A collection of device view models built from device models by the base collection and the given
 * view model creator, which also carries an id object. The id is stored once at construction and
 * only exposed read-only through Id.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Device
{
    public class DeviceViewModelCollection : ViewModelCollection<IDeviceModel, IDeviceViewModel>, 
        IDeviceViewModelCollection
    {
        private IIdObject id;

        /// <summary>
        /// Models and creator go straight to the base collection; the id is kept separately and is
        /// not used by any code here beyond the getter.
        /// </summary>
        public DeviceViewModelCollection(IEnumerable<IDeviceModel> models, IViewModelCreator<IDeviceModel, IDeviceViewModel> viewModelCreator, IIdObject id) 
            : base(models, viewModelCreator)
        {
            this.id = id;
        }

        public IIdObject Id
        {
            get
            {
                return id;
            }
        }
    }
}
