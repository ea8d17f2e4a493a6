/*
 * Exposes IsFinished, which is true while at least one physical device exists. The value is
 * checked once at construction and again on every change to the device collection, through an
 * observer registered on this object.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Linq;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
    public class DataPointTileModel : NotifyBindableBase, IDataPointTileModel
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        public bool IsFinished
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public DataPointTileModel(IDevicesCollectionProvider allDevicesCollectionProvider)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;

            // The initial check is needed because the observer fires only on later changes, not
            // for the current contents.
            CheckIfFinished();
            new CollectionObserverFactory()
                .Observe(allDevicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(a => CheckIfFinished())
                .Register(this);
        }

        private void CheckIfFinished()
        {
            IsFinished = allDevicesCollectionProvider.GetAllPhysicalDevices().Any();
        }
    }
}
