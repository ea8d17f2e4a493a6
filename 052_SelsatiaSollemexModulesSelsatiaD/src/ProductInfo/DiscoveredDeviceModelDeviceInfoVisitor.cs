/*
 * Wraps another device info visitor and calls it first. If it finds nothing and the instance is an
 * IDiscoveredDeviceModel, it stores product info built from "en-GB", the discovered ModelName and
 * an empty number, and reports success. Otherwise the wrapped visitor's result is returned
 * unchanged.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ProductInfo
{
	using ProductInfo = Selsatia.Sollemex.Core.Contracts.Device.ProductInfo;

    public class DiscoveredDeviceModelDeviceInfoVisitor : IDeviceInfoVisitor
    {
        private readonly IDeviceInfoVisitor decorated;

        public DiscoveredDeviceModelDeviceInfoVisitor(IDeviceInfoVisitor decorated)
        {
            this.decorated = decorated;
        }

        public bool FetchProductInformation(IDeviceInfo instance)
        {
            var hasValue = decorated.FetchProductInformation(instance);

            if (!hasValue)
            {
                var discovered = instance as IDiscoveredDeviceModel;
                if (discovered != null)
                {
                    // This overwrites any placeholder the wrapped visitor set when it failed.
                    instance.ProductInformation = new ProductInfo(
                        "en-GB",
                        discovered.ModelName,
                        string.Empty);
                    hasValue = true;
                }
            }

            return hasValue;
        }
    }
}
