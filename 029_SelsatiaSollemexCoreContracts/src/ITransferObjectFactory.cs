/*
 * Builds drag-and-drop transfer objects for components, device packages, device functions,
 * serialized entities and serialized service objects. The overloads are told apart only by
 * parameter count and type, so two strings build a device package transfer, three build a
 * component, and four build a component with a hardware id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITransferObjectFactory
    {
        IComponentTransferObject Create(string name, string packageId, string typeUrn);

        IComponentTransferObject Create(string name, string packageId, string typeUrn, string hardwareId);

        IDevicePackageModelTransferObject Create(string id, string name);

        IDeviceFunctionTransferObject Create(string packageId, string parentFunctionTypeUrn, string channelTypeId, IIdObject physicalDeviceId);

        ISerializedEntity Create(IIdObject packageId, string parentFunctionTypeUrn);

        ISerializedServiceObject Create(IServiceObject associationOrEntiry, string className);
    }
}
