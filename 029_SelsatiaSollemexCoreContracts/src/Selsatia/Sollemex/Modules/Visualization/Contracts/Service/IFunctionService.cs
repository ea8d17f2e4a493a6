using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Service
{
    /// <summary>
    /// The functions of a project and their user associations (implemented by the visualization module's FunctionService).
    /// </summary>
    public interface IFunctionService
    {
        IObservableCollection<IFunctionModel> GetFunctions();

        IObservableCollection<IFunctionModel> GetFunctions(IProjectModel projectModel);

        bool IsSecurityAreaFunction(IFunctionModel function);

        void CreateAssociationToUser(IFunctionModel functionModel, IUserModel user, IRepository repository);

        void DeleteAssociationToUser(IFunctionModel functionModel, IUserModel user, IRepository repository);

        IObservableCollection<IDatapointviewModel> GetDatapointviews(IChannelviewModel functionModel);

        IDataPointModel GetAssociatedDataPoint(IDatapointviewModel datapointviewModel);

        IObservableCollection<IChannelModel> GetAssociatedChannels(IChannelviewModel channelviewModel);

        IPhysicalDeviceModel GetAssociatedDevice(IFunctionModel model);

        IFunctionModel GetHostingFunction(IDatapointviewModel datapointviewModel);

        /// <summary>
        /// Creates the function in the location, between the two neighbours, in the given repository, or in its own one,
        /// which it saves.
        /// </summary>
        IFunctionModel Create(IPackageFunctionChannelModel model, Core.Contracts.Buildings.ILocationModel locationModel, IIdObject deviceId, Universal.Interfaces.ISmartIndex predecessor, Universal.Interfaces.ISmartIndex successor, IRepository repository = null);


        IObservableCollection<Core.Contracts.Buildings.ILocationModel> GetAssociatedLocations(IFunctionModel model);

        bool IsAccessConfigurable(IFunctionModel function);


        void AssociateWithFunctionTimer(IFunctionModel function, IIdObject deviceId, IRepository repository);

        IFunctionModel CreateFunctionWithMainDependencies(IPackageFunctionChannelModel model, IIdObject deviceId, IRepository repository, IProjectModel projectModel, IEnumerable<IFunctionModel> createdFunctions, IUserModel[] users, string name = null, int? iconId = null);

        void Update(IFunctionModel model, IRepository repository);

        void Update(IFunctionModel model);

        void ChangeAssociatedDataPoint(IDatapointviewModel datapointviewModel, IDataPointModel dataPointToAssociate, string functionDataPointName);

        void ChangeAssociatedDataPointWithoutSaving(IDatapointviewModel datapointviewModel, IDataPointModel dataPointToAssociate, IRepository repository);

        IObservableCollection<IDataPointModel> GetAssociatedDataPointModelCollection(IDatapointviewModel datapointviewModel, IWeakEventListenerHost host = null);

        void RemoveDatapointAssociation(IDatapointviewModel datapointviewModel, IDataPointModel datapointModel);

        void RemoveDatapointAssociation(IDatapointviewModel datapointviewModel, IDataPointModel datapointModel, IRepository repository);

        IEnumerable<IServiceObject> GetAssociatedDataPointViews(IDataPointModel dataPointModel);

        IObservableCollection<IFunctionModel> GetDeviceFunctions(IPhysicalDeviceModel physicalDeviceModel);

        void SetUniqueLogicalName(IFunctionModel copy, IGdsObject existingGdsObject, IRepository repo);

        void SetEntityNameCopy(IFunctionModel functionModel, IRepository repository);

        void DeleteAssociationToUsers(IFunctionModel functionModel, IRepository repository);

        IObservableCollection<IUserModel> GetAssociatedUsers(IFunctionModel functionModel);

        void CreateChannelMappingIfFeaturesMatch(IFunctionModel functionModel, IChannelModel deviceChannel, IIdObject deviceId, IRepository repository);

        /// <summary>
        /// Deletes the function and its dependent links in the given repository, without saving.
        /// </summary>
        void Delete(IFunctionModel functionModel, IRepository repository, bool ignoreFunctionalChannels = false);

        /// <summary>
        /// Whether the device can take the requested number of further functions.
        /// </summary>
        bool CanAddFunctions(IPhysicalDeviceModel device, int requestedAmountOfFunctions = 0);

        /// <summary>
        /// The channels of the given type on the device; by default the free, disabled ones.
        /// </summary>
        IEnumerable<IChannelModel> GetChannels(IIdObject deviceId, IRepository repository, string channelTypeUrn, bool enabled = false);

        void UpdateChannelAssignment(IChannelviewModel model, IChannelModel channelModel);

        ISerializedServiceObject CreateTransferObject(IFunctionModel model);

        /// <summary>
        /// The functions associated with the entity (a device's functions).
        /// </summary>
        IObservableCollection<IFunctionModel> GetAssociatedFunctions(IServiceObject serviceObject);

        /// <summary>
        /// Creates the channel mapping of a function and a device channel when their features match and no connection exists.
        /// </summary>
        void CreateChannelMappingIfFeaturesMatchesAndConnnectionDoesNotExist(IFunctionModel functionModel, IChannelModel deviceChannel, IIdObject deviceId, IRepository repository);

        /// <summary>
        /// Resets the function timers of the function.
        /// </summary>
        void ResetFunctionTimer(IRepository repository, IChannelviewModel channelviewModel);
    }
}
