/*
 * Serves the slot workflow on a host that is a slot host, a parameter-set host and a service
 * object at once. It lists the host's slots and their channels, reads and changes the selected
 * operation per slot, and connects or disconnects consumers for that operation. It also creates,
 * deletes or renames the matching visualization. Most writing methods take an optional repository
 * that defaults to null.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.AssociationModels;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
	public interface ISlotConnectionService
	{
      /// <summary>
      /// The generic constraint requires one host instance to carry slot definitions, parameter
      /// sets and service-object identity together, and the same constraint repeats on most methods
      /// below.
      /// </summary>
      IEnumerable<ISlotModelBase> GetSlotsFromHost<TSlotHost>(TSlotHost slotHostModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      IEnumerable<ISlotChannelModel> GetChannelsForSlot<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      string GetSelectedOperationId<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      /// <summary>
      /// Needs the slot's current display name as well as the new operation's id and its display
      /// name.
      /// </summary>
      void UpdateSelectedOperationId<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel, string currentSlotDisplayName, string selectedOperationId, string selectedOperationName, IRepository repository = null) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      void ResetSlotConfiguration<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModel, string currentSlotDisplayName, IRepository repository = null) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      /// <summary>
      /// Besides the collection, it returns a predicate named ignore through an out parameter, so
      /// callers must supply a variable for it; ensureChannelIsActive defaults to true.
      /// </summary>
      IObservableCollection<ISlotConnectableChannel> GetConnectableConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, out System.Predicate<ISlotConnectableChannel> ignore, IRepository repository = null, bool ensureChannelIsActive = true) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      void ConnectConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, ISlotConnectableChannel consumer, IRepository repository = null) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      void DisconnectConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, ISlotConnectableChannel consumer, IRepository repository = null) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      void DisconnectConsumers<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, IRepository repository = null) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      /// <summary>
      /// Same shape as GetConnectableConsumer, but without the ensureChannelIsActive switch.
      /// </summary>
      IObservableCollection<ISlotConnectableChannel> GetConnectedConsumer<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, out System.Predicate<ISlotConnectableChannel> ignore, IRepository repository = null) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
      /// <summary>
      /// Unlike the other generic methods here, it requires only the slot host and service-object
      /// constraints, not the parameter-set one.
      /// </summary>
      IChannelModel GetChannelOfSelectedId<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, IRepository repository = null) where TSlotHost : ISlotHostModel, IServiceObject;
      /// <summary>
      /// The visualization methods take a plain ISlotHostModel rather than a constrained generic,
      /// and UpdateVisualizationName takes no repository at all.
      /// </summary>
      void CreateVisualization(ISlotHostModel slotHostModel, ISlotModelBase slotModel, string selectedOperationId, IRepository repository = null);
      void DeleteVisualization(ISlotHostModel slotHostModel, string operationId, IRepository repository = null);
      void UpdateVisualizationName(ISlotHostModel slotHostModel, string operationId, string newName);
      /// <summary>
      /// A consumer's connection state is available both as an observer for changes and as a
      /// one-off check through IsConnected.
      /// </summary>
      IAssociationObserver<bool> CreateConnectionObserver(ISlotConnectableChannel consumer);
      bool IsConnected(ISlotConnectableChannel consumer);
   }
}
