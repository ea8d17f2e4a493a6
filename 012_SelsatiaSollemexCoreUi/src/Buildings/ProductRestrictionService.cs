/*
 * Decides whether a dragged transfer object may create a product. A package drop is refused when
 * its package is not in the available collection. A component drop is refused unless its type URN
 * names an alarm component, a standalone component or a sub-component of that package. Whatever
 * passes is accepted only if it is a device function, package or component transfer, so any other
 * kind returns false.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class ProductRestrictionService : IProductRestrictionService
    {
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        public ProductRestrictionService(IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        public bool CanCreateProduct(ITransferObject transferObject)
        {
            if (transferObject is IDevicePackageModelTransferObject dragPackageItem && availableDevicePackageCollection[dragPackageItem.DevicePackageId] == null)
            {
                return false;
            }

            if (transferObject is IComponentTransferObject dragItem)
            {
                string dragPackageId = dragItem.DevicePackageId;
                string componentUrn = dragItem.ComponentUrn;
                // As with the package check above, a missing package refuses the drop before
                // SubDevices is read.
                var deviceModel = availableDevicePackageCollection[dragPackageId];
                if (deviceModel == null)
                {
                    return false;
                }
                // Each lookup takes the first match by type URN across all sub-devices.
                var alarmComponent = deviceModel.SubDevices.SelectMany(sd => sd.AlarmComponents).FirstOrDefault(c => c.TypeUrn == componentUrn);
                var component = deviceModel.SubDevices.SelectMany(sd => sd.Components).FirstOrDefault(c => c.TypeUrn == componentUrn);
                var subComponent = GetPackageSubComponent(deviceModel, componentUrn);
                // Refused when neither an alarm component nor a sub-component matches and the
                // component either fails IsNulll or is not standalone. A standalone component
                // match alone is enough to pass.
                if (alarmComponent.IsNulll() && (component.IsNulll() || component != null && !component.Standalone) && subComponent.IsNulll())
                {
                    return false;
                }
            }

            return transferObject is IDeviceFunctionTransferObject
                   || transferObject is IDevicePackageModelTransferObject
                   || transferObject is IComponentTransferObject;
        }

        /// <summary>
        /// Walks sub-devices, then their components, then their sub-components, and returns the
        /// first whose type URN equals the given one by ordinal comparison. Returns null if none
        /// matches.
        /// </summary>
        private IPackageSubComponentModel GetPackageSubComponent(IPackageDeviceModel devicePackageModel, string componentUrn)
        {
            foreach (var subDevice in devicePackageModel.SubDevices)
            {
                foreach (var component in subDevice.Components)
                {
                    foreach (var subComponent in component.SubComponents)
                    {
                        if (subComponent.TypeUrn.Equals(componentUrn))
                        {
                            return subComponent;
                        }
                    }
                }
            }

            return null;
        }
    }
}
