/*
 * Reports whether the chosen SystemType can still be changed: IsChangeAble is false once any
 * physical device from the provider has that system type. The constructor registers an observer on
 * the device collection, so each change to it raises PropertyChanged for IsChangeAble and bindings
 * read it again.
 */
using System.ComponentModel;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Device
{
    public class ObvobexSystemObserver : NotifyBindableBase, IObvobexSystemObserver, INotifyPropertyChanged
    {
        public ObvobexSystemObserver(IDevicesCollectionProvider allDevicesCollectionProvider, ICollectionObserverFactory collectionOberserFactory)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            collectionOberserFactory.Observe(allDevicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(_ => OnPropertyChanged(() => IsChangeAble))
                .Register(this);
        }

        public bool IsChangeAble
        {
            get
            {
                // The value is recomputed on every get from the current devices; the field only
                // keeps the latest result.
                if (allDevicesCollectionProvider.GetAllPhysicalDevices().Any(d => d.SystemType.Equals(SystemType)))
                {
                    isChangeAble = false;    
                }
                else
                {
                    isChangeAble = true;
                }
                return isChangeAble;
            }
        }

        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

        /// <summary>
        /// An auto-property raises no notification, so IsChangeAble bindings refresh only when the
        /// device collection changes.
        /// </summary>
        public SystemTypeEnum SystemType { get; set; }

        private bool isChangeAble;
    }
}
