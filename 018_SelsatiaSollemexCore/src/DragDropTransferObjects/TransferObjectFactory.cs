/*
 * Creates the drag and drop transfer objects through overloads of Create chosen by parameter
 * types. The component, package and function overloads only forward to constructors. The service
 * object overload first builds a serialized entity from the object's id and class name. If the
 * object is an association model, it then wraps that entity together with the association id.
 */
namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;

    /// <summary>
    /// Factory for the drag and drop transfer objects.
    /// </summary>
    public class TransferObjectFactory : ITransferObjectFactory
    {
        /// <summary>
        /// Same as the four-argument overload, with no hardware id.
        /// </summary>
        public IComponentTransferObject Create(string name, string packageId, string typeUrn)
        {
            return new ComponentTransferObject(name, packageId, typeUrn, null);
        }

        public IComponentTransferObject Create(string name, string packageId, string typeUrn, string hardwareId)
        {
            return new ComponentTransferObject(name, packageId, typeUrn, hardwareId);
        }

        public IDevicePackageModelTransferObject Create(string id, string name)
        {
            return new DevicePackageModelTransferObject(id, name);
        }

        /// <summary>
        /// parentFunctionTypeUrn becomes the transfer object's FunctionUrn.
        /// </summary>
        public IDeviceFunctionTransferObject Create(
            string packageId,
            string parentFunctionTypeUrn,
            string channelTypeId,
            IIdObject physicalDeviceId)
        {
            return new DeviceFunctionTransferObject(packageId, parentFunctionTypeUrn, channelTypeId, physicalDeviceId);
        }

        public ISerializedEntity Create(IIdObject id, string className)
        {
            return new SerializedServiceObject(id, className);
        }

        public ISerializedServiceObject Create(IServiceObject associationOrEntity, string className)
        {
            var serializedObject = this.Create(associationOrEntity.Id, className);

            // Association models carry an AssociationId in addition to Id, so they are wrapped
            // together with it; every other service object gets the plain serialized entity.
            if (associationOrEntity is IAssociationModel association)
            {
                return new SerializedAssociationObject(serializedObject, association.AssociationId);
            }

            return serializedObject;
        }
    }
}
