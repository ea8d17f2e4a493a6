/*
 * Declares service contracts for editing the building structure: checks whether subcomponents or a
 * type may be added to a component, and whether a product may be created, reordered or moved. It
 * also covers a lookup of a package function channel and asynchronous creation of products between
 * two smart indices. The using aliases bind IServiceObject and IIdObject to the configuration
 * service client contracts rather than to any other imported namespace.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using System.Collections.Generic;
using System.Threading.Tasks;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public interface IComponentHierarchyService
    {
        /// <summary>
        /// params lets callers pass zero, one or many subcomponent ids.
        /// </summary>
        bool CanAdd(string packageId, IComponentModel target, params IIdObject[] subComponentIds);

        bool CanAdd(string packageId, IComponentModel target, string typeUrn);
    }

    public interface IDragDropObserver
    {
        bool MultiselectDropInProgress { get; set; }
    }

    internal interface IPackageDeviceModelService
    {
        IPackageFunctionChannelModel GetFunctionChannel(string functionUrn, string channelTypeId);
    }

    public interface IProductFactory
    {
        /// <summary>
        /// physicalDeviceId is optional and defaults to null.
        /// </summary>
        Task<IServiceObject> Create(object product, IDictionary<string, string> properties, ISmartIndex predecessorIndex, ISmartIndex successorIndex, ILocationModel model, IIdObject physicalDeviceId = null);

        /// <summary>
        /// Batch form, in which each key is a product object paired with its property dictionary;
        /// here physicalDeviceId must be passed.
        /// </summary>
        Task<IServiceObject[]> Create(IDictionary<object, IDictionary<string, string>> packageModelsToBeCreated, ISmartIndex predecessorIndex, ISmartIndex successorIndex, ILocationModel model, IIdObject physicalDeviceId);
    }

    public interface IProductRestrictionService
    {
        bool CanCreateProduct(ITransferObject transferObject);
    }

    public interface IReOrderService
    {
        ReOrderService.Result CanReOrder(IEnumerable<IOrderedModel> existingChildren, ISmartIndex predecessor, ISmartIndex sucessor, params ISerializedServiceObject[] dragObjects);
    }

    public interface IStructuralMoveService
    {
        StructuralMoveService.Result CanMove(IIdObject selfId, params IIdObject[] items);
    }
}
