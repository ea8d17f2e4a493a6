using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
	/// <summary>
	/// Disconnects a component and its child channels from channel connectors.
	/// </summary>
	public class AdditionalDisconnectComponentOperation : IAdditionalDisconnectConnectionOperation
	{
		private readonly IChannelConnectorOperationsService channelConnectorOperationsService;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdditionalDisconnectComponentOperation"/> class.
		/// </summary>
		/// <param name="channelConnectorOperationsService">
		/// Channel connector operation service.
		/// </param>
		public AdditionalDisconnectComponentOperation(IChannelConnectorOperationsService channelConnectorOperationsService)
		{
			this.channelConnectorOperationsService = channelConnectorOperationsService;
		}

		/// <summary>
		/// Determines whether a channel of the specified component has an associated channel connector or not.
		/// </summary>
		/// <param name="sourceModel">
		/// The component to disconnect.
		/// </param>
		/// <param name="destinationModel">
		/// The destination device of the connection.
		/// </param>
		/// <param name="repository">
		/// The repository with all changes.
		/// </param>
		/// <param name="optionalValidation">
		/// Optional validation method to use.
		/// </param>
		public bool CanExecute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
		{
			// Only components are inspected; any other source type reports that there is nothing
			// to disconnect.
			if (sourceModel is IComponentModelBase slotConnectable)
			{
				// The channels are child items of the component, so they are read through the
				// child collection rather than through associations.
				var allChannels = repository.GetChildCollection<IChannelModel>(slotConnectable, QualifiedName.Channels)?.ToArray();
				if (allChannels != null)
				{
					foreach (var channel in allChannels)
					{
						var allChannelConnectors = repository.GetAssociatedEntities<IChannelConnector>(channel, QualifiedName.ChannelConnectors);
						// The first channel with any connector is enough to allow the disconnect;
						// the remaining channels are not examined.
						if (allChannelConnectors.Any())
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Disconnects the channels of the specified component from their channel connectors.
		/// </summary>
		/// <param name="sourceModel">
		/// The component to disconnect.
		/// </param>
		/// <param name="destinationModel">
		/// The destination device of the connection.
		/// </param>
		/// <param name="repository">
		/// The repository with all changes.
		/// </param>
		/// <param name="optionalValidation">
		/// Optional validation method to use.
		/// </param>
		public void Execute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
		{
			if (sourceModel is IComponentModelBase slotConnectable)
			{
				// Materialized before the loop because disconnecting changes the repository that
				// the enumeration reads from.
				var allChannels = repository.GetChildCollection<IChannelModel>(slotConnectable, QualifiedName.Channels)?.ToArray();

				if (allChannels != null)
				{
					foreach (var channel in allChannels)
					{
						// The connectors are copied to an array first so that Disconnect can
						// remove associations without changing the sequence being iterated.
						var allChannelConnectors = repository.GetAssociatedEntities<IChannelConnector>(channel, QualifiedName.ChannelConnectors)?.ToArray();
						if (allChannelConnectors != null)
						{
							foreach (var channelConnector in allChannelConnectors)
							{
								this.channelConnectorOperationsService.Disconnect(repository, channelConnector, channel);
							}
						}
					}
				}
			}
			else
			{
				// Execute is expected to run only after CanExecute returned true, which already
				// limits the source to components, so any other source type is treated as a caller
				// error.
				throw new NotImplementedException($"'{nameof(AdditionalDisconnectComponentOperation)}' does not support source type '{sourceModel.GetType().Name}'.");
			}
		}
	}
}
